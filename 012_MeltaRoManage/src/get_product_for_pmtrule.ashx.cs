/*
 * HTTP handler that returns an HTML fragment for picking products into a single-item promotion
 * rule. It reads search, filter and paging values and queries PdtDB.SearchProducts for one page of
 * products. It then writes a table where each row is disabled if the product already belongs to
 * another rule, marked as joined if its ID is in checkedpids, or offered to join otherwise. A
 * pager and a count of checked products follow the table. The page links hold only the target page
 * number in href, and a failed search writes just the message text.
 */
using System;
using System.Web;
using System.Text;
using System.Data;
using MeltaRo.Common;
using MeltaRo.Utility;

namespace MeltaRo.Manage
{
    /// <summary>
    /// get_product_for_pmtrule 的摘要说明
    /// </summary>
    public class get_product_for_pmtrule : IHttpHandler
    {

        public void ProcessRequest(HttpContext context)
        {
            context.Response.ContentType = "text/plain";
            #region 接收参数
            int pageNo = Utils.ReqIntParams("pageno", 1);
            int pageSize = Utils.ReqIntParams("pagesize", 15);
            string searchKeyWord = Utils.ReqStrParams("keyword", "");
            // Full-width commas in the ID list are turned into ASCII commas before the search.
            string searchPids = Utils.ReqStrParams("searchpids", "").Replace("，", ",");
            string checkedPids = Utils.ReqStrParams("checkedpids", "");
            int checkedNum = 0;
            // checkedNum counts the pieces, e.g. "12,345" gives 2. Wrapping that as ",12,345,"
            // lets the row lookup below match whole IDs: ",34," is not found in it, but ",345,"
            // is.
            if (!checkedPids.Equals(""))
            {
                checkedNum = checkedPids.Split(',').Length;
                checkedPids = "," + checkedPids + ",";
            }
            else
            {
                checkedNum = 0;
            }
            string categoryID = Utils.ReqStrParams("cid", "-1");
            string subCatID = Utils.ReqStrParams("subcat", "-1");
            string subjectID = Utils.ReqStrParams("bid", "-1");
            string productNo = Utils.ReqStrParams("productno", "");
            string beginTime = Utils.ReqStrParams("st", "");
            string endTime = Utils.ReqStrParams("et", "");
            decimal lowPrice = Utils.ReqDecParams("lp", 0);
            decimal highPrice = Utils.ReqDecParams("hp", 0);
            int lowStock = Utils.ReqIntParams("ls", 0);
            int highStock = Utils.ReqIntParams("hs", 0);
            int status = Utils.ReqIntParams("status", 1);
            string isRec = "";
            string pbt = Utils.ReqStrParams("pbt", "");
            string pet = Utils.ReqStrParams("pet", "");
            #endregion
            #region 参数初始化
            int totalPages = 0;
            int resCount = 0;
            int state = 0;
            string message = string.Empty;
            #endregion
            // totalPages, resCount, state and message come back by reference, and a state of 1
            // means the search failed.
            DataTable dtResult = PdtDB.SearchProducts(pbt, pet, searchKeyWord, categoryID, subCatID, subjectID,
                searchPids, productNo, status, lowPrice, highPrice, lowStock, highStock, beginTime,
                endTime, isRec, pageSize, pageNo, 0, ref totalPages, ref resCount, ref state, ref message);
            if (state == 1)
            {
                context.Response.Write(message);
            }
            else
            {
                #region 初始化分页
                string pagelink = "";
                bool showSplitGag = false;
                // A previous link appears only when there is more than one page, and it is
                // disabled on the first page.
                if (totalPages > 1)
                {
                    if (pageNo == 1)
                    {
                        pagelink += "<span class=\"prev-disabled\">上一页</span>";
                    }
                    else
                    {
                        pagelink += "<a class=\"prev page\" href=\"" + (pageNo - 1).ToString() + "\">上一页</a>";
                    }
                }
                // The current page is shown bold with no link, and the first and last pages are
                // always linked. Pages within two of the current one are linked, and each other
                // run collapses into one "...". For example, 10 pages on page 5 gives [1] ...
                // [3][4][5][6][7] ... [10].
                for (int p = 1; p <= totalPages; p++)
                {
                    if (p == pageNo)
                    {
                        pagelink += "[<b>" + p.ToString() + "</b>]";
                    }
                    else
                    {
                        if (p == 1 || p == totalPages)
                        {
                            pagelink += "<a class=\"page\" href='" + p.ToString() + "'>[" + p.ToString() + "]</a>";
                        }
                        else
                        {
                            // For pages before the window, showSplitGag lets only the first one
                            // emit "..." and silences the rest.
                            if (p < pageNo - 2)
                            {
                                if (!showSplitGag)
                                {
                                    pagelink += "...";
                                    showSplitGag = true;
                                }
                            }
                            else if (p >= pageNo - 2 && p <= pageNo + 2)
                            {
                                pagelink += "<a class=\"page\" href='" + p.ToString() + "'>[" + p.ToString() + "]</a>";
                                // The flag is reset after the window so the gap that follows can
                                // print its own "...".
                                if (showSplitGag) showSplitGag = false;
                            }
                            else
                            {
                                if (p < totalPages)
                                {
                                    if (!showSplitGag)
                                    {
                                        pagelink += "...";
                                        showSplitGag = true;
                                    }
                                }
                            }
                        }
                    }
                }
                if (totalPages > 1)
                {
                    // On the last page the next link is disabled; the outer check already ensures
                    // there is more than one page.
                    if (pageNo == totalPages && totalPages != 1)
                    {
                        pagelink += "<span class=\"next-disabled\">下一页</span>";
                    }
                    else
                    {
                        pagelink += "<a class=\"next page\" href=\"" + (pageNo + 1).ToString() + "\">下一页</a>";
                    }
                }
                #endregion
                string webRootPath = Utils.webSite;
                StringBuilder sbHtml = new StringBuilder();
                sbHtml.Append("<table class=\"pptable\"><tbody><tr class=\"form_blue\"><th width=\"6%\"><input type=\"checkbox\" id=\"product_all\" name=\"product_all\"></th>");
                sbHtml.Append("<th width=\"8%\">缩略图</th><th width=\"64%\">商品名称</th><th width=\"8%\">商品价格</th><th width=\"14%\">操作</th></tr>");
                for (int i = 0; i < dtResult.Rows.Count; i++)
                {
                    bool isChecked = false;
                    bool isOr = false;
                    // A row counts as checked only when its exact ID appears in the comma-wrapped
                    // list.
                    if (!(checkedPids.IndexOf("," + dtResult.Rows[i]["ProductID"] + ",") == -1))
                    {
                        isChecked = true;
                    }
                    // A RuleID above 0 means the product is already in another promotion during
                    // this period; the value is read with 0 as the fallback.
                    if (Utils.Parse<int>(dtResult.Rows[i]["RuleID"], 0) > 0)
                    {
                        isOr = true;
                    }
                    sbHtml.Append("<tr id=\"row_" + dtResult.Rows[i]["ProductID"] + "\">");
                    // A disabled box takes priority over a checked one, so a product held by
                    // another rule cannot be chosen even when its ID is in checkedpids.
                    if (isOr)
                    {
                        sbHtml.Append("<td><input type=\"checkbox\" value=\"" + dtResult.Rows[i]["ProductID"]
                                    + "\" id=\"check_product_" + dtResult.Rows[i]["ProductID"] + "\" name=\"check_product\" disabled></td>");
                    }
                    else if (isChecked)
                    {
                        sbHtml.Append("<td><input type=\"checkbox\" value=\"" + dtResult.Rows[i]["ProductID"]
                                    + "\" id=\"check_product_" + dtResult.Rows[i]["ProductID"] + "\" name=\"check_product\" checked=\"\"></td>");
                    }
                    else
                    {
                        sbHtml.Append("<td><input type=\"checkbox\" value=\"" + dtResult.Rows[i]["ProductID"]
                                    + "\" id=\"check_product_" + dtResult.Rows[i]["ProductID"] + "\" name=\"check_product\"></td>");
                    }
                    // The image URL joins the site root, upload/productimg/, ImgFolder and
                    // ProductImg with no separator added between the last two.
                    sbHtml.Append("<td class=\"pimg\"><a href=\"" + webRootPath + "products/product-" + dtResult.Rows[i]["ProductID"] + ".html\" target=\"_blank\"><img style=\"width:50px;height: 50px\" src=\""
                                + webRootPath + "upload/productimg/" + dtResult.Rows[i]["ImgFolder"] + dtResult.Rows[i]["ProductImg"] + "\"></a></td>");
                    sbHtml.Append("<td class=\"pname\"><a href=\"" + webRootPath + "products/product-" + dtResult.Rows[i]["ProductID"] + ".html\" target=\"_blank\">"
                                + dtResult.Rows[i]["ProductName"] + "</a></td>");
                    sbHtml.Append("<td class=\"pprice\">" + dtResult.Rows[i]["MemberPrice"] + "</td>");
                    // The action column follows the checkbox state: a red note with the other
                    // rule's name, a cancel link, or a join link, each carrying the product ID in
                    // its value attribute.
                    if (isOr)
                    {
                        sbHtml.Append("<td><font color=\"red\">该活动时间内已参与其他单品促销活动（" + dtResult.Rows[i]["RuleName"] + "）</font></td>");
                    }
                    else if (isChecked)
                    {
                        sbHtml.Append("<td>已参与<br><span value=\"" + dtResult.Rows[i]["ProductID"] + "\" id=\"cancel_product_"
                                    + dtResult.Rows[i]["ProductID"] + "\" class=\"cancel_product hand\">取消</span></td>");
                    }
                    else
                    {
                        sbHtml.Append("<td><span value=\"" + dtResult.Rows[i]["ProductID"] + "\" id=\"add_product_"
                                    + dtResult.Rows[i]["ProductID"] + "\" class=\"add_product hand\">参加促销</span></td>");
                    }
                    sbHtml.Append("</tr>");
                }
                sbHtml.Append("</tbody></table>");
                sbHtml.Append("<div class=\"pager\">");
                // checkedNum counts every ID in checkedpids, not just those on this page.
                sbHtml.Append("<span style=\"margin-left:10px\">共选择了<em id=\"select_product_num\">" + checkedNum + "</em>个商品</span>");
                sbHtml.Append("共<em id=\"total_count\">" + resCount + "</em>条记录 每页显示<em id=\"page_size\">15</em>条 分<em id=\"total_page\">" + totalPages
                            + "</em>页显示 当前第<em id=\"page_no\">" + pageNo + "</em>页 ");
                sbHtml.Append(pagelink);
                context.Response.Write(sbHtml.ToString());
            }
        }

        /// <summary>
        /// Returning false makes ASP.NET create a new handler instance for each request.
        /// </summary>
        public bool IsReusable
        {
            get
            {
                return false;
            }
        }
    }
}
