/*
 * Searches products using filters from the request and returns an HTML fragment: a table of
 * matching products with a checkbox and an add or cancel control on each row, then a pager.
 * Parameters are read through Utils and passed to PdtDB.SearchProducts, which also fills the page
 * count, total count, a flag and a result string by ref. When the flag is 1, that result string is
 * written unchanged and no HTML is built. Rows whose ids appear in checkedpids are drawn as
 * selected, and pager links carry only the target page number in their href.
 */
using System;
using System.Web;
using MeltaRo.Common;
using System.Data;
using System.Text;
using MeltaRo.Utility;

namespace MeltaRo.Supplier
{
    public class get_product_for_floor : IHttpHandler
    {
        public void ProcessRequest(HttpContext context)
        {
            context.Response.ContentType = "text/plain";
            int pageNo = Utils.ReqIntParams("pageno", 1);//分页
            int pageSize = Utils.ReqIntParams("pagesize", 15);//每页数量
            string keyWord = Utils.ReqStrParams("keyword", "");//关键词
            // The full-width comma is replaced so that ids separated by either comma reach the
            // search as one ASCII comma-separated list.
            string searchPids = Utils.ReqStrParams("searchpids", "").Replace("，", ",");//指定商品id,以逗号分隔   1,2,3,4,5
            string checkedPids = Utils.ReqStrParams("checkedpids", "");
            int pIdsCount = 0;
            if (!checkedPids.Equals(""))
            {
                // The count is the number of split parts, so empty entries count too: "3,,12"
                // gives 3.
                pIdsCount = checkedPids.Split(',').Length;
                // Wrapping in commas lets the lookup in the row loop match whole ids only: "3,12"
                // becomes ",3,12,", so searching for ",1," does not match 12.
                checkedPids = "," + checkedPids + ",";
            }
            else
            {
                pIdsCount = 0;
            }
            string categoryId = Utils.ReqStrParams("cid", "-1");//主分类
            string subCategory = Utils.ReqStrParams("subcat", "0");//是否包括子分类
            string brandId = Utils.ReqStrParams("bid", "-1");//品牌  -1为全部
            string productNO = Utils.ReqStrParams("productno", "");//货号
            string startTime = Utils.ReqStrParams("st", "");//开始时间
            string endTime = Utils.ReqStrParams("et", "");//截止时间
            decimal lowPrice = Utils.ReqDecParams("lp", 0);//价格区间 下限
            decimal highPrice = Utils.ReqDecParams("hp", 0);//价格区间 上限
            int lowStock = Utils.ReqIntParams("ls", 0);//库存数量 下限
            int highStock = Utils.ReqIntParams("hs", 0);//库存数量 上限
            int status = Utils.ReqIntParams("status", 1);//状态   -1为全部    1为上架
            // The sort key is always empty here.
            string sortKey = "";//排序依据

            int supplierId = Utils.ReqIntParams("sid", -1);//供应商id

            int totleCount = 0, pageCount = 0, isProc = 0;
            string results = string.Empty;
            DataTable temTable = PdtDB.SearchProducts(keyWord, categoryId, subCategory, brandId, searchPids, productNO, status, lowPrice, highPrice, lowStock, highStock, startTime, endTime, sortKey, pageSize, pageNo, supplierId, ref pageCount, ref totleCount, ref isProc, ref results);
            // A flag of 1 ends the request with the search's own output. The pager and table below
            // run only for a flag other than 1.
            if (isProc == 1)
            {
                context.Response.Write(results);
                return;
            }
            string pages = "";
            bool isdot = false;
            // The previous and next links appear only when there is more than one page. On page 1
            // the previous link is a disabled span.
            if (pageCount > 1)
            {
                if (pageNo == 1)
                {
                    pages += "<span class=\"prev-disabled\">上一页</span>";
                }
                else
                {
                    pages += "<a class=\"prev page\" href=\"" + (pageNo - 1) + "\">上一页</a>";
                }
            }
            // Page 1, the last page and pages within two of the current page get links, and each
            // run of skipped pages becomes one "...". For example, with pageCount 10 and pageNo 6
            // the output is [1]...[4][5][6][7][8]...[10], with 6 in bold.
            for (int cur = 1; cur <= pageCount; cur++)
            {
                if (cur == pageNo)
                {
                    pages += "[<b>" + cur + "</b>]";
                }
                else if (cur == 1 || cur == pageCount)
                {
                    pages += "<a class=\"page\" href='" + cur + "'>[" + cur + "]</a>";
                }
                else if (cur < pageNo - 2)
                {
                    // isdot keeps a gap before the window to a single ellipsis.
                    if (!isdot)
                    {
                        pages += "...";
                        isdot = true;
                    }
                }
                else if (cur >= pageNo - 2 && cur <= pageNo + 2)
                {
                    pages += "<a class=\"page\" href='" + cur + "'>[" + cur + "]</a>";
                    if (isdot)
                    {
                        // Clearing isdot inside the window lets the gap after it print its own
                        // ellipsis.
                        isdot = false;
                    }
                }
                else if (cur < pageCount)
                {
                    if (!isdot)
                    {
                        pages += "...";
                        isdot = true;
                    }
                }
            }
            if (pageCount > 1)
            {
                // On the last page the next link is a disabled span. Otherwise it points to pageNo
                // + 1.
                if ((pageNo == pageCount) && pageCount != 1)
                {
                    pages += "<span class=\"next-disabled\">下一页</span>";
                }
                else
                {
                    pages += "<a class=\"next page\" href=\"" + (pageNo + 1) + "\">下一页</a>";
                }
            }
            
            string webSite = Utils.webSite;
            StringBuilder sBilder = new StringBuilder();
            sBilder.Append("<table class=\"pptable\"><tbody><tr class=\"form_blue\"><th width=\"6%\"><input type=\"checkbox\" id=\"product_all\" name=\"product_all\"></th>"
                + "<th width=\"8%\">缩略图</th><th width=\"64%\">商品名称</th><th width=\"8%\">商品价格</th><th width=\"14%\">操作</th></tr>");
            for (int row = 0; row < temTable.Rows.Count; row++)
            {
                bool isSelected = false;
                // The row is selected when its id, wrapped in commas, occurs in the comma-wrapped
                // checkedPids. An empty checkedPids never matches.
                if (checkedPids.IndexOf("," + temTable.Rows[row]["ProductID"] + ",") != -1)
                {
                    isSelected = true;
                }
                sBilder.Append("<tr id=\"row_" + temTable.Rows[row]["ProductID"] + "\">");
                if (isSelected)
                {
                    sBilder.Append("<td><input type=\"checkbox\" value=\"" + temTable.Rows[row]["ProductID"] + "\" id=\"check_product_" + temTable.Rows[row]["ProductID"] + "\" name=\"check_product\" checked=\"\"></td>");
                }
                else
                {
                    sBilder.Append("<td><input type=\"checkbox\" value=\"" + temTable.Rows[row]["ProductID"] + "\" id=\"check_product_" + temTable.Rows[row]["ProductID"] + "\" name=\"check_product\"></td>");
                }
                // The image path is ImgFolder followed by ProductImg, HTML-encoded and placed
                // under the site's upload folder. The thumbnail and the name both link to the
                // product page.
                sBilder.Append("<td class=\"pimg\"><a href=\"" + webSite + "products/product-" + temTable.Rows[row]["ProductID"] + ".html\" target=\"_blank\"><img style=\"width:50px;height: 50px\" src=\"" + webSite + "upload/productimg/"
                    + HttpUtility.HtmlEncode(Convert.ToString(temTable.Rows[row]["ImgFolder"]) + Convert.ToString(temTable.Rows[row]["ProductImg"])) + "\"></a></td>");
                sBilder.Append("<td class=\"pname\"><a href=\"" + webSite + "products/product-" + temTable.Rows[row]["ProductID"] + ".html\" target=\"_blank\">"
                    + HttpUtility.HtmlEncode(Convert.ToString(temTable.Rows[row]["ProductName"])) + "</a></td>");
                sBilder.Append("<td class=\"pprice\">" + temTable.Rows[row]["MemberPrice"] + "</td>");
                // Selected rows show a cancel span and unselected rows show an add span. Their
                // class and id carry the product id for page script.
                if (isSelected)
                {
                    sBilder.Append("<td>已参与<br><span value=\"" + temTable.Rows[row]["ProductID"] + "\" id=\"cancel_product_" + temTable.Rows[row]["ProductID"] + "\" class=\"cancel_product hand\">取消</span></td>");
                }
                else
                {
                    sBilder.Append("<td><span value=\"" + temTable.Rows[row]["ProductID"] + "\" id=\"add_product_" + temTable.Rows[row]["ProductID"] + "\" class=\"add_product hand\">加入厨窗</span></td>");
                }
                sBilder.Append("</tr>");
            }
            sBilder.Append("</tbody></table>");
            sBilder.Append("<div class=\"pager\">");
            // The selected count comes from checkedpids, not from the rows on this page.
            sBilder.Append("<span style=\"margin-left:10px\">共选择了<em id=\"select_product_num\">" + pIdsCount + "</em>个商品</span>");
            sBilder.Append("共<em id=\"total_count\">" + totleCount + "</em>条记录 每页显示<em id=\"page_size\">15</em>条 分<em id=\"total_page\">" + pageCount
               + "</em>页显示 当前第<em id=\"page_no\">" + pageNo + "</em>页 ");
            sBilder.Append(pages);
            sBilder.Append("</div>");
            context.Response.Write(sBilder.ToString());
        }
        /// <summary>
        /// Returning false makes ASP.NET use a separate handler instance for each request.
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
