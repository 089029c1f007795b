/*
 * Answers a script request for a product search with an HTML fragment: a product table with
 * quantity boxes and add buttons, followed by a pager. Query parameters are read with defaults and
 * passed to PdtDB.SearchGoods, which fills the page count, record count, status and a text through
 * ref arguments. When that status is 1, only the text is returned and no table is built. The
 * handler keeps no state between requests.
 */
using System;
using System.Text;
using System.Web;
using System.Data;
using System.Data.SqlClient;
using MeltaRo.Common;
using MeltaRo.Entity;
using MeltaRo.Encrypt;
using MeltaRo.Logger;
using MeltaRo.Utility;


namespace MeltaRo.Manage
{
    public class get_product : IHttpHandler
    {
        public void ProcessRequest(HttpContext context)
        {
            // The body is HTML, although the content type is text/plain.
            context.Response.ContentType = "text/plain";

            // Defaults are page 1, 15 rows per page and an empty keyword.
            int pageIndex = Utils.ReqIntParams("pageno", 1);
            int pageSize = Utils.ReqIntParams("pagesize", 15);
            string keyword = Utils.ReqStrParams("keyword", "");

            // Full-width commas in searchpids become ASCII commas, so "1，2" and "1,2" search
            // alike.
            string searchPids = Utils.ReqStrParams("searchpids", "").Replace("，", ",");
            string checkedPids = Utils.ReqStrParams("checkedpids", "");
            int checkedCount = 0;
            if (!checkedPids.Equals(""))
            {
                checkedCount = checkedPids.Split(',').Length;
                checkedPids = "," + checkedPids + ",";
            }
            else
                checkedCount = 0;
            string categoryID = Utils.ReqStrParams("cid", "0");
            string subcat = Utils.ReqStrParams("subcat", "0");    //是否查询子类，0不查询，1查询
            string brandID = Utils.ReqStrParams("bid", "0");
            string productNo = Utils.ReqStrParams("productno", "");
            string startTime = Utils.ReqStrParams("st", "");
            string endTime = Utils.ReqStrParams("et", "");
            // Price bounds are read as decimals. Storage bounds are read as ints and widened to
            // decimal.
            decimal lowPrice = Utils.ReqDecParams("lp", 0);
            decimal highPrice = Utils.ReqDecParams("hp", 0);
            decimal lowStorage = Utils.ReqIntParams("ls", 0);
            decimal highStorage = Utils.ReqIntParams("hs", 0);
            int isDel = Utils.ReqIntParams("isDel", 0);
            // status and isForSale default to 1 and searchType defaults to 2; all are passed
            // through unchanged.
            int status = Utils.ReqIntParams("status", 1);
            int isForSale = Utils.ReqIntParams("isForSale", 1);
            int searchType = Utils.ReqIntParams("searchType", 2);

            // orderBy is empty and recCount is 0 on input. The next four variables receive outputs
            // from SearchGoods.
            string orderBy = "";
            int recCount = 0;
            int totalCount = 0;
            int totalPāge = 0;
            int serStat = 0;
            string sqlDesc = string.Empty;
            DataTable dt = PdtDB.SearchGoods(searchType, keyword, categoryID, subcat, brandID, searchPids, productNo, isDel, status, isForSale, lowPrice, highPrice, lowStorage, highStorage,
                                                     startTime, endTime, orderBy, pageSize, pageIndex, recCount, ref totalPāge, ref totalCount, ref serStat, ref sqlDesc);
            // Status 1 returns only sqlDesc, with no table or pager.
            if (serStat == 1)
                context.Response.Write(sqlDesc);
            else
            {
                //返回商品集的页数导航
                string pageLable = "";
                bool ctDot = false;
                if (totalPāge > 1)  //总页数大于1页
                {
                    // Page 1 shows a disabled previous label. Otherwise the link's href is just
                    // the previous page number.
                    if (pageIndex == 1)
                        pageLable += "<span class=\"prev-disabled\">上一页</span>";
                    else
                        pageLable += "<a class=\"prev page\" href=\"" + (pageIndex - 1) + "\">上一页</a>";
                }

                // The current page is shown bold in brackets, and the first and last pages are
                // always linked. Pages within two of the current one are linked, and each other
                // run collapses to a single "...". ctDot marks that a gap already has its dots and
                // is reset after a window link. For example, 10 pages with page 5 gives [1] ...
                // [3] [4] [5] [6] [7] ... [10].
                for (int i = 1; i <= totalPāge; i++)
                {
                    if (i == pageIndex)
                        pageLable += "[<b>" + i + "</b>]";
                    else
                    {
                        if (i == 1 || i == totalPāge)
                        {
                            pageLable += "<a class=\"page\" href='" + i + "'>[" + i + "]</a>";
                        }
                        else
                        {
                            if (i < pageIndex - 2)
                            {
                                if (!ctDot)
                                {
                                    pageLable += "...";
                                    ctDot = true;
                                }
                            }
                            else if (i >= pageIndex-2 && i <= pageIndex+2)
                            {
                                pageLable += "<a class=\"page\" href='" + i + "'>[" + i + "]</a>";
                                if (ctDot)
                                    ctDot = false;
                            }
                            else
                            {
                                if (i < totalPāge)
                                {
                                    if (!ctDot)
                                    {
                                        pageLable += "...";
                                        ctDot = true;
                                    }
                                }
                            }
                        }
                    }
                }
                if (totalPāge > 1)  //总页数大于1页
                {
                    // The last page shows a disabled next label; otherwise the href is the next
                    // page number.
                    if (pageIndex == totalPāge && totalPāge != 1)
                        pageLable += "<span class=\"next-disabled\">下一页</span>";
                    else
                        pageLable += "<a class=\"next page\" href=\"" + (pageIndex + 1) + "\">下一页</a>";
                }

                //返回商品集的HTML代码
                string webSite = Utils.webSite;//空则表示相对路径
                StringBuilder strHtml = new StringBuilder();
                strHtml.Append("<table class=\"pptable\"><tbody><tr class=\"form_blue\">");
                strHtml.Append("<th width=\"8%\">缩略图</th><th width=\"52%\">商品名称</th><th width=\"8%\">商品价格</th><th width=\"6%\">商品库存</th><th width=\"6%\">最小购买数</th><th width=\"6%\">购买数量</th><th width=\"14%\">操作</th></tr>");
                // One row per result, with element ids built from ProductID and GoodsID. The image
                // path joins ImgFolder and ProductImg directly.
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    strHtml.Append("<tr id=\"row_" + dt.Rows[i]["ProductID"] + "\">");
                    strHtml.Append("<td class=\"pimg\"><a href=\"" + webSite + "products/product-" + dt.Rows[i]["ProductID"] + ".html\" target=\"_blank\"><img style=\"width:50px;height: 50px\" src=\"" + webSite + "upload/productimg/" + dt.Rows[i]["ImgFolder"] + dt.Rows[i]["ProductImg"] + "\"></a></td>");
                    strHtml.Append("<td class=\"pname\"><a href=\"" + webSite + "products/product-" + dt.Rows[i]["ProductID"] + ".html\" target=\"_blank\">" + dt.Rows[i]["ProductName"] + "</a></td>");
                    strHtml.Append("<td class=\"pprice\">" + dt.Rows[i]["MemberPrice"] + "</td>");
                    strHtml.Append("<td class=\"pstorage\">" + dt.Rows[i]["Storage"] + "</td>");
                    strHtml.Append("<td class=\"pminibuy\">" + dt.Rows[i]["MiniBuyNum"] + "</td>");
                    // The quantity box starts at 1 and accepts up to 5 characters.
                    strHtml.Append("<td class=\"pquantity\"><input name=\"qty\" type=\"text\" style=\"text-align:center; width:30px;\" id=\"qty_" + dt.Rows[i]["GoodsID"] + "\" size=\"5\" maxlength=\"5\" value=\"1\" /></td>");
                    strHtml.Append("<td><span pid=\"" + dt.Rows[i]["ProductID"] + "\" gid=\"" + dt.Rows[i]["GoodsID"] + "\" id=\"add_product_" + dt.Rows[i]["GoodsID"] + "\" class=\"add_product hand\">加入购物车</span></td>");
                    strHtml.Append("</tr>");
                }
                strHtml.Append("</tbody></table>");

                strHtml.Append("<div class=\"pager\">");
                // The summary shows totalCount, totalPāge and pageIndex, and the page-size figure
                // is the literal 15.
                strHtml.Append("共<em id=\"total_count\">" + totalCount + "</em>条记录 每页显示<em id=\"page_size\">15</em>条 分<em id=\"total_page\">" + totalPāge + "</em>页显示 当前第<em id=\"page_no\">" + pageIndex + "</em>页 ");
                strHtml.Append(pageLable);
                context.Response.Write(strHtml.ToString());
            }
        }

        public bool IsReusable
        {
            get
            {
                // false makes ASP.NET create a new handler instance for each request.
                return false;
            }
        }
    }
}
