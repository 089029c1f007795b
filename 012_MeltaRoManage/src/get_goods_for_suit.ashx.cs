/*
 * An HTTP handler that returns an HTML fragment, sent as text/plain, listing goods for the suit
 * promotion picker. It reads paging, keyword and filter values from the request and runs
 * PdtDB.SearchGoods, and on failure it writes only the returned message. Otherwise it builds pager
 * links, then one table row per goods item, with its checkbox and add or cancel action set by
 * whether the id is in checkedpids. A selection summary and the pager follow. No state is kept
 * between requests.
 */
using System;
using System.Web;
using MeltaRo.Utility;
using MeltaRo.Common;
using MeltaRo.DBUtility;
using System.Text;
using System.Data;
using MeltaRo.Entity;

namespace MeltaRo.Manage
{
    /// <summary>
    /// 优惠套装活动商品选择
    /// </summary>
    public class get_goods_for_suit : IHttpHandler
    {
        /// <summary>
        /// 优惠套装活动商品选择
        /// </summary>
        /// <param name="context"></param>
        public void ProcessRequest(HttpContext context)
        {
            context.Response.ContentType = "text/plain";
            // The page number defaults to 1 and the page size to 15 when the parameters are
            // absent.
            int pageNo = Utils.ReqIntParams("pageno", 1);
            int pageSize = Utils.ReqIntParams("pagesize", 15);
            string keyword = Utils.ReqStrParams("keyword", "");
            // Full-width commas are turned into ASCII commas so that either separator works in
            // searchpids.
            string searchPids = Utils.ReqStrParams("searchpids", "").Replace("，", ",");
            string checkedPids = Utils.ReqStrParams("checkedpids","");
            int selectProductCount = 0;
            if (!checkedPids.Equals(""))
            {
                // The count is the number of comma-separated parts, so "3,7,9" gives 3. The list
                // is then wrapped as ",3,7,9," so an id can be matched as ",id," and 7 never
                // matches 17.
                selectProductCount = checkedPids.Split(',').Length;
                checkedPids = string.Concat(",", checkedPids, ",");
            }
            else
            {
                selectProductCount = 0;
            }
            string cidStr = Utils.ReqStrParams("cid", "0");
            string subcatStr = Utils.ReqStrParams("subcat", "0");
            string bidStr = Utils.ReqStrParams("bid", "0");
            string productNo = Utils.ReqStrParams("productno", "");
            string starttime = Utils.ReqStrParams("st", "");
            string endtime = Utils.ReqStrParams("et", "");
            decimal lp = Utils.ReqDecParams("lp", 0);
            decimal hp = Utils.ReqDecParams("hp", 0);
            int ls = Utils.ReqIntParams("ls", 0);
            int hs = Utils.ReqIntParams("hs", 0);
            int isDel = Utils.ReqIntParams("isDel", 0);
            int status = Utils.ReqIntParams("status", 1);
            int isForSale = Utils.ReqIntParams("isForSale", 1);
            int searchType = Utils.ReqIntParams("searchType", 2);//查询类型
            string sDays = "";//空

            int orderType = 0;
            int rtnCount = 0;//保存总记录数
            int pageCount = 0;//保存总页数
            int rtnResult = 0;//保存执行情况
            string rtnMsg = string.Empty;//保存错误信息
            DataTable rtnDt = PdtDB.SearchGoods(searchType, keyword, cidStr, subcatStr, bidStr, searchPids, productNo, isDel, status, isForSale, lp, hp, ls, hs, starttime, endtime, sDays, pageSize, pageNo, orderType, ref pageCount, ref rtnCount, ref rtnResult, ref rtnMsg);
            // A result of 1 marks a failed search, and only its message is returned.
            if (rtnResult == 1)
            {
                context.Response.Write(rtnMsg);
                return;
            }

            string pageHtml = "";
            bool short_hand = false;
            // Previous is a disabled span on page 1 and a link to pageNo-1 otherwise, and it is
            // omitted when there is one page. Each href holds only a page number.
            if (pageCount > 1 && pageNo == 1)
                pageHtml += "<span class=\"prev-disabled\">上一页</span>";
            else if (pageCount > 1 && pageNo != 1)
                pageHtml += "<a class=\"prev page\" href=\"" + (pageNo - 1).ToString() + "\">上一页</a>";
            // The current page is bold in brackets, the first and last pages are always linked,
            // and pages within two of the current one are linked. Every other gap collapses to a
            // single "..." that short_hand tracks. With 10 pages on page 6 the output is 1 ... 4 5
            // [6] 7 8 ... 10.
            for (int i = 1; i <= pageCount; i++)
            {

                if (i == pageNo)
                    pageHtml += "[<b>" + i + "</b>]";
                else if (i == 1 || i == pageCount)
                    pageHtml += "<a class=\"page\" href='" + i + "'>[" + i + "]</a>";

                else if (i < pageNo - 2)//如果i比当前页小,而且前面已有显示页码，而且此次为第一次不显示页码则显示…
                {
                    if (!short_hand)
                    {
                        pageHtml += "...";
                        short_hand = true;
                    }
                }

                else if (i >= pageNo - 2 && i <= pageNo + 2)//小于尾页 and 大于首页 and 不等于当前页
                {
                    pageHtml += "<a class=\"page\" href='" + i + "'>[" + i + "]</a>";
                    if (short_hand)
                        short_hand = false;//判断是否已经显示了...
                }
                else if (i < pageCount)
                {
                    if (!short_hand)
                    {
                        pageHtml += "...";
                        short_hand = true;
                    }
                }
            }
            // Next is a disabled span on the last page and a link to pageNo+1 otherwise, and it is
            // also omitted when there is one page.
            if (pageCount > 1 && pageNo == pageCount && pageCount != 1)
                pageHtml += "<span class=\"next-disabled\">下一页</span>";
            else if (pageCount > 1 && pageNo != pageCount)
                pageHtml += "<a class=\"next page\" href=\"" + (pageNo + 1).ToString() + "\">下一页</a>";
           
               string webSite = Utils.webSite;//获取网站地址
               StringBuilder json = new StringBuilder();
                json.Append(@"<table class=""pptable""><tbody><tr class=""form_blue""><th width=""6%""><input type=""checkbox"" id=""product_all"" name=""product_all""></th>");
                json.Append(@"<th width=""8%"">缩略图</th><th width=""64%"">商品名称</th><th width=""8%"">商品价格</th><th width=""14%"">操作</th></tr>");
                for (int i = 0; i < rtnDt.Rows.Count; i++)
                {
                    bool existInSearchResult = false;

                    // The ",id," form of the check avoids matching one id inside another.
                    if (checkedPids.IndexOf("," + rtnDt.Rows[i]["GoodsID"] + ",") != -1)//判断该商品是否已经参与了促销
                    {
                        existInSearchResult = true;//设置状态为已参与搜索的结果
                    }

                    json.Append("<tr id=\"row_" + rtnDt.Rows[i]["GoodsID"] + "\">");                    
                    if (existInSearchResult)
                    {
                        // In HTML, a checked attribute makes the box checked whatever its value,
                        // so checked="" pre-ticks it.
                        json.Append("<td><input type=\"checkbox\" value=\"" + rtnDt.Rows[i]["GoodsID"] + "\" id=\"check_product_" + rtnDt.Rows[i]["GoodsID"] + "\" name=\"check_product\" checked=\"\"></td>");
                    }
                    else
                    {
                        json.Append("<td><input type=\"checkbox\" value=\"" + rtnDt.Rows[i]["GoodsID"] + "\" id=\"check_product_" + rtnDt.Rows[i]["GoodsID"] + "\" name=\"check_product\"></td>");
                    }
                    // The image path is the site address, then upload/productimg/, then ImgFolder
                    // followed by ProductImg. The link points to
                    // products/product-{ProductID}.html.
                    json.Append(@"<td class=""pimg""><a href=""" + webSite + @"products/product-" + rtnDt.Rows[i]["ProductID"] + @".html"" target=""_blank""><img style=""width:50px;height: 50px"" src=""" + webSite + @"upload/productimg/" + rtnDt.Rows[i]["ImgFolder"] + rtnDt.Rows[i]["ProductImg"] + @"""></a></td>");
                    json.Append(@"<td class=""pname""><a href=""" + webSite + @"products/product-" + rtnDt.Rows[i]["ProductID"] + @".html"" target=""_blank"">" + rtnDt.Rows[i]["ProductName"] + @"</a></td>");
                    json.Append(@"<td class=""pprice"">" + rtnDt.Rows[i]["MemberPrice"] + @"</td>");
                    if (existInSearchResult)
                    {
                        json.Append(@"<td>已参与<br><span value=""" + rtnDt.Rows[i]["GoodsID"] + @""" id=""cancel_product_" + rtnDt.Rows[i]["GoodsID"] + @""" class=""cancel_product hand"">取消</span></td>");
                    }
                    else
                    {
                        json.Append(@"<td><span value=""" + rtnDt.Rows[i]["GoodsID"] + @""" id=""add_product_" + rtnDt.Rows[i]["GoodsID"] + @""" class=""add_product hand"">参加促销</span></td>");
                    }
                    // These hidden inputs carry each row's ProductID and Score, placed after the
                    // last cell of the row.
                    json.Append(@"<input type=""hidden"" value="""+rtnDt.Rows[i]["ProductID"]+@""" name=""pid"">");
                    json.Append(@"<input type=""hidden"" value="""+rtnDt.Rows[i]["Score"]+@""" name=""score"">");
                    json.Append(@"</tr>");
                }
                json.Append(@"</tbody></table>");

                json.Append(@"<div class=""pager"">");
                json.Append(@"<span style=""margin-left:10px"">共选择了<em id=""select_product_num"">" + selectProductCount + @"</em>个商品</span>");
                // The displayed page size is the literal 15, not the pagesize value used for the
                // search.
                json.Append(@"共<em id=""total_count"">" + rtnCount + @"</em>条记录 每页显示<em id=""page_size"">15</em>条 分<em id=""total_page"">" + pageCount + @"</em>页显示 当前第<em id=""page_no"">" + pageNo + @"</em>页 ");
                json.Append(pageHtml);

                context.Response.Write(json.ToString());
        }
        
        /// <summary>
        /// Returning false makes ASP.NET create a new handler instance for each request.
        /// </summary>
        public bool IsReusable {
            get {
                return false;
            }
        }
    }
}
