/*
 * Answers a product search request with an HTML fragment: a table of matching goods, each row with
 * a checkbox and an add or cancel action, followed by a pager bar. ProcessRequest reads paging,
 * keyword and filter values from the request and passes them to PdtDB.SearchGoods. Rows whose
 * GoodsID is in the checkedpids list are marked as already chosen. Pager links hold only a page
 * number in their href. When SearchGoods reports errorCode 1, only its errorMsg text is written.
 */
using System;
using System.Linq;
using System.Web;
using System.Text;
using System.Data;
using MeltaRo.Utility;
using MeltaRo.Common;
using MeltaRo.Entity;
using MeltaRo.Encrypt;

namespace MeltaRo.Supplier
{
    public class get_goods_for_floor : IHttpHandler 
    {
        /// <summary>
        /// 请求事件
        /// </summary>
        /// <param name="context"></param>
        public void ProcessRequest(HttpContext context)
        {
            context.Response.ContentType = "text/plain";
            // Page number and page size default to 1 and 15 when absent.
            int pageNo = Utils.ReqIntParams("pageno", 1);
            int pageSize = Utils.ReqIntParams("pagesize", 15);
            string keyWord = Utils.ReqStrParams("keyword", "");
            //查询开始：搜索的pids
            string searchpids = Utils.ReqStrParams("searchpids", "").Replace("，", ",");
            //查询开始：已经选择的pids
            string checkedpids = Utils.ReqStrParams("checkedpids", "");

            //查询开始：已经选择了几个商品
            int select_product_num = 0;
            // An empty list gives a count of 0. Otherwise the count is the number of
            // comma-separated items, and the list is wrapped in commas for whole-ID matching. For
            // example, "3,12" gives a count of 2 and becomes ",3,12,", so a lookup for ",1," does
            // not match inside 12.
            if (!checkedpids.Equals(""))
            {
                select_product_num = checkedpids.Split(',').Length;
                checkedpids = "," + checkedpids + ",";
            }
            else 
            {
                select_product_num = 0;
            }


            // Filter values default to "0", empty or 0 when absent and are passed unchanged to
            // PdtDB.SearchGoods.
            string cid = Utils.ReqStrParams("cid", "0");
            string subcat = Utils.ReqStrParams("subcat", "0");
            string bid = Utils.ReqStrParams("bid", "0");
            string productno = Utils.ReqStrParams("productno", "");
            string st = Utils.ReqStrParams("st", "");
            string et = Utils.ReqStrParams("et", "");
            decimal lp = Utils.ReqDecParams("lp", 0);
            decimal hp = Utils.ReqDecParams("hp", 0);
            int ls = Utils.ReqIntParams("ls", 0);
            int hs = Utils.ReqIntParams("hs", 0);
            int isdelete = Utils.ReqIntParams("isDel", 0);
            // When absent, status and isForSale default to 1 and searchType defaults to 2.
            int status = Utils.ReqIntParams("status", 1);
            int isforsale = Utils.ReqIntParams("isForSale", 1);
            int searchType = Utils.ReqIntParams("searchType", 2);

            // Always passed as an empty string.
            string rewriteUrl = "";
            int sid = Utils.ReqIntParams("sid", 0);
            int totalCount = 0;
            int totalPage = 0;
            int errorCode = 0;
            string errorMsg = string.Empty;

            // SearchGoods returns the page of rows and fills totalPage, totalCount, errorCode and
            // errorMsg through the ref arguments.
            DataTable dt = PdtDB.SearchGoods(
                searchType,
                keyWord,
                cid, subcat, bid, searchpids,
                productno,
                isdelete,
                status,
                isforsale,
                lp,
                hp,
                ls,
                hs,
                st,
                et,
                rewriteUrl,
                pageSize,
                pageNo,
                sid,
                ref totalPage,
                ref totalCount,
                ref errorCode,
                ref errorMsg);

            // Only errorCode 1 is treated as an error; any other code goes on to render dt.
            if (errorCode == 1)
            {
                //出现错误
                context.Response.Write(errorMsg);
            }
            else
            {
                string str_pager = "";
                bool ellipsisShown = false;

                // A previous control appears only when there is more than one page, and it is a
                // disabled span on page 1.
                if (totalPage > 1)
                {
                    if (pageNo == 1)
                        str_pager = str_pager + "<span class=\"prev-disabled\">上一页</span>";
                    else
                        str_pager = str_pager + "<a class=\"prev page\" href=\"" + (pageNo - 1) + "\">上一页</a>";
                }

                // The current page is shown in bold brackets, and the first and last pages and
                // pages within two of the current one are links. Each other run of pages collapses
                // to one ellipsis. With 10 pages on page 5, this gives [1] ... [3][4][5][6][7] ...
                // [10].
                for (int i = 1; i <= totalPage; i++)
                {
                    if (i == pageNo)
                        str_pager = str_pager + "[<b>" + i + "</b>]";
                    else if ((i == 1) || (i == totalPage))
                        str_pager = str_pager + "<a class=\"page\" href='" + i + "'>[" + i + "]</a>";
                    else if (i < (pageNo - 2))
                    {
                        // The flag allows one ellipsis per gap rather than one per skipped page.
                        if (ellipsisShown == false)
                        {
                            str_pager = str_pager + "...";
                            ellipsisShown = true;
                        }
                    }
                    else if ((i >= (pageNo - 2)) && (i <= (pageNo + 2)))
                    {
                        str_pager = str_pager + "<a class=\"page\" href='" + i + "'>[" + i + "]</a>";
                        // Clearing the flag inside the window lets the gap after it get its own
                        // ellipsis.
                        if (ellipsisShown == true)
                            ellipsisShown = false;
                    }
                    else if (i < totalPage)
                    {
                        if (ellipsisShown == false)
                        {
                            str_pager = str_pager + "...";
                            ellipsisShown = true;
                        }
                    }
                }

                // A next control appears only when there is more than one page, and it is a
                // disabled span on the last page.
                if (totalPage > 1)
                {
                    if (pageNo == totalPage)
                        str_pager = str_pager + "<span class=\"next-disabled\">下一页</span>";
                    else
                        str_pager = str_pager + "<a class=\"next page\" href=\"" + (pageNo + 1) + "\">下一页</a>";
                }

                string siteUrl = Utils.webSite;

                
                StringBuilder sb = new StringBuilder();
                sb.Append("<table class=\"pptable\"><tbody><tr class=\"form_blue\"><th width=\"6%\"><input type=\"checkbox\" id=\"product_all\" name=\"product_all\"></th>");
                sb.Append("<th width=\"8%\">缩略图</th><th width=\"64%\">商品名称</th><th width=\"8%\">商品价格</th><th width=\"14%\">操作</th></tr>");
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    bool flag_has_add = false;
                    //该记录是否已经被选中
                    if (checkedpids.IndexOf("," + dt.Rows[i]["GoodsID"] + ",") != -1) {
                        flag_has_add = true;
                    }
                    sb.Append("<tr id=\"row_" + dt.Rows[i]["GoodsID"] + "\">");
                    if (flag_has_add)
                    {
                        sb.Append("<td><input type=\"checkbox\" value=\"" + dt.Rows[i]["GoodsID"] + "\" id=\"check_product_" + dt.Rows[i]["GoodsID"] + "\" name=\"check_product\" checked=\"\"></td>");
                    }
                    else
                    {
                        sb.Append("<td><input type=\"checkbox\" value=\"" + dt.Rows[i]["GoodsID"] + "\" id=\"check_product_" + dt.Rows[i]["GoodsID"] + "\" name=\"check_product\"></td>");
                    }

                    // ImgFolder and ProductImg are joined with no separator between them.
                    sb.Append("<td class=\"pimg\"><a href=\"" + siteUrl + "products/product-" + dt.Rows[i]["ProductID"] + ".html\" target=\"_blank\"><img style=\"width:50px;height: 50px\" src=\"" + siteUrl + "upload/productimg/" + dt.Rows[i]["ImgFolder"] + dt.Rows[i]["ProductImg"] + "\"></a></td>");
                    sb.Append("<td class=\"pname\"><a href=\"" + siteUrl + "products/product-" + dt.Rows[i]["ProductID"] + ".html\" target=\"_blank\">" + dt.Rows[i]["ProductName"] + "</a></td>");
                    sb.Append("<td class=\"pprice\">" + dt.Rows[i]["MemberPrice"] + "</td>");
                    if (flag_has_add) {
                        // Chosen rows get a cancel span and the others an add span; both carry the
                        // GoodsID in their value and id.
                        sb.Append("<td>已参与<br><span value=\"" + dt.Rows[i]["GoodsID"] + "\" id=\"cancel_product_" + dt.Rows[i]["GoodsID"] + "\" class=\"cancel_product hand\">取消</span></td>");
                    }else{
                        sb.Append("<td><span value=\"" + dt.Rows[i]["GoodsID"] + "\" id=\"add_product_" + dt.Rows[i]["GoodsID"] + "\" class=\"add_product hand\">参加促销</span></td>");
                    }
                    
                    // The hidden pid and score inputs are written inside the row after its last
                    // cell.
                    sb.Append("<input type=\"hidden\" value=\"" + dt.Rows[i]["ProductID"] + "\" name=\"pid\">");
                    sb.Append("<input type=\"hidden\" value=\"" + dt.Rows[i]["Score"] + "\" name=\"score\">"); //积分
                    sb.Append("</tr>");
                }
                sb.Append("</tbody></table>");
                //分页
                sb.Append("<div class=\"pager\">");
                // The count comes from the checkedpids list, not from the rows on this page.
                sb.Append("<span style=\"margin-left:10px\">共选择了<em id=\"select_product_num\">" + select_product_num + "</em>个商品</span>");
                // totalCount and totalPage are the values SearchGoods returned through its ref
                // arguments.
                sb.Append("共<em id=\"total_count\">" + totalCount + "</em>条记录 每页显示<em id=\"page_size\">15</em>条 分<em id=\"total_page\">" + totalPage + "</em>页显示 当前第<em id=\"page_no\">" + pageNo + "</em>页 ");
                sb.Append(str_pager);
                context.Response.Write(sb.ToString());
            }
        }

  
        /// <summary>
        /// Returning false tells ASP.NET not to reuse this handler instance for other requests.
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
