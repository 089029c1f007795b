/*
 * Renders a shopping cart as an HTML fragment, sent as text/plain. The member ID and cart ID go to
 * CartDB.GetCartInfo, which returns either an error flag with a message, written back as-is, or a
 * set of tables. Suppliers drive the layout: each supplier gets a heading, then its ordinary
 * items, then its gift items, each picked from the item tables by supplier ID. Product links and
 * image paths are built from the site root and the configured html extension.
 */
using System.Linq;
using System.Web;
using System.Web.Services;
using MeltaRo.Common;
using MeltaRo.Utility;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using MeltaRo.WebUI;
using System.Data.SqlTypes;
using MeltaRo.DBUtility;
namespace MeltaRo.Manage
{
    /// <summary>
    /// Show_Cart 的摘要说明
    /// </summary>
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    public class Show_Cart : IHttpHandler
    {

        public void ProcessRequest(HttpContext context)
        {
            context.Response.ContentType = "text/plain";
            // Missing parameters fall back to these defaults: memberID becomes -1 and cartID
            // empty.
            int pageNo = Utils.ReqIntParams("pageno", 1);
            int pageSize = Utils.ReqIntParams("pagesize", 15);
            string cartID = Utils.ReqStrParams("cartID", "");
            int memberID = Utils.ReqIntParams("memberID", -1);
            int errorFlag = 0;
            string msg = string.Empty;
            DataSet ds = MeltaRo.Utility.CartDB.GetCartInfo(memberID, cartID, ref errorFlag, ref msg);
            // Only flag 1 is treated as an error; any other value goes on to read tables from ds.
            if (errorFlag == 1)
                context.Response.Write(msg);
            else
            {
                // Tables are read by position, so ds must hold at least four: 0 ordinary items, 1
                // gifts, 3 suppliers.
                DataTable dtNoneGift = ds.Tables[0];
                DataTable dtGift = ds.Tables[1];
                DataTable SROTC = ds.Tables[2];
                DataTable dtSupplier = ds.Tables[3];
                StringBuilder sbStr = new StringBuilder();
                sbStr.Append("<div id=\"CartInfo\"><div id=\"dgShoppingCart\">");
                for (int i = 0; i < dtSupplier.Rows.Count; i++)
                {
                    // Supplier ID 0 gets the fixed store heading; every other supplier gets the
                    // encoded-name heading below.
                    if (dtSupplier.Rows[i]["SupplierID"].ToString() == "0")
                    {
                        sbStr.Append("<div class=\"shoppingcart_business_dd\">");
                        sbStr.Append("<p><span id=\"shoppingcart_dd\">示例商城 </span></p></div>");
                    }

                    // The column-title row appears once, in the first supplier's block. For
                    // supplier 0 it follows the heading; for any other first supplier it comes
                    // before that supplier's heading.
                    if (i == 0)
                    {
                        sbStr.Append("<ul id=\"ui_shoppingcart_title\" class=\"shoppingcart_subject\"><li class=\"row1\">商品名称</li><li class=\"row2\">积分</li><li class=\"row3\">本店价</li><li class=\"row4\"><span title=\"在本店价基础上再优惠\">&nbsp;&nbsp;&nbsp;优惠&nbsp;&nbsp;&nbsp;</span></li><li class=\"row5\">数量</li><li class=\"row6\">操作</li></ul>");
                    }
                    if (dtSupplier.Rows[i]["SupplierID"].ToString() != "0")
                    {
                        sbStr.Append("<div class=\"shoppingcart_business_other\"><p>商家：" + HttpUtility.HtmlEncode(dtSupplier.Rows[i]["SupplierName"].ToString()) + "</p></div>");
                    }
                    string webSiteStr = Utils.webSite;
                    string shopFolder = WebUIBase.ShopFolder;
                    ConfigDetails configDetails = new ConfigDetails();
                    // Rows are matched by a filter built from the supplier ID, e.g. supplier 7
                    // selects rows where supplierid=7. A supplier with no rows adds only its
                    // heading.
                    DataRow[] drsNoneGift = dtNoneGift.Select("supplierid=" + dtSupplier.Rows[i]["SupplierID"].ToString());
                    for (int j = 0; j < drsNoneGift.Length; j++)
                    {
                        sbStr.Append("<div class=\"shoppingcart_general\"><ul class=\"shoppingcart_list clear\">");
                        // The link is the site root + "products/product-" + ProductID + "." + the
                        // html setting, e.g. product 12 with htm gives products/product-12.htm.
                        // The image path joins ImgFolder and ProductImg under upload/productimg/.
                        sbStr.Append("<li class=\"row00\"><a href='" + webSiteStr + "products/product-" + HttpUtility.HtmlEncode(drsNoneGift[j]["ProductID"].ToString()) + "." + configDetails.html + "' target=\"_blank\"><img width=\"50\" height=\"50\" src=\"" + webSiteStr + @"upload/productimg/" + HttpUtility.HtmlEncode(drsNoneGift[j]["ImgFolder"].ToString() + drsNoneGift[j]["ProductImg"].ToString()) + "\" /></a></li>");
                        // RuleName shows in parentheses only when non-empty. The remark span gets
                        // the id remark_ plus RecordID, e.g. remark_35.
                        sbStr.Append("<li class=\"row11\"><p><span class=\"name\"><a href='" + webSiteStr + "products/product-" + HttpUtility.HtmlEncode(drsNoneGift[j]["ProductID"].ToString()) + "." + configDetails.html + "' target=\"_blank\">" + HttpUtility.HtmlEncode(drsNoneGift[j]["ProductName"].ToString()) + "<span style=\"color:Red;\">" + (drsNoneGift[j]["RuleName"].ToString() != "" ? "(" + HttpUtility.HtmlEncode(drsNoneGift[j]["RuleName"].ToString()) + ")" : "") + "</span><span id=\"remark_" + HttpUtility.HtmlEncode(drsNoneGift[j]["RecordID"].ToString()) + "\" style=\"color:Red;\">" + HttpUtility.HtmlEncode(drsNoneGift[j]["remark"].ToString()) + "</span></a></span></p></li>");
                        sbStr.Append("<li class=\"row22\">" + HttpUtility.HtmlEncode(drsNoneGift[j]["Score"].ToString()) + "</li>");
                        // {0:f2} fixes two decimals, e.g. 12.5 becomes 12.50. The pmtprice and
                        // lessmoney classes mark these cells.
                        sbStr.Append("<li class=\"row33 pmtprice\">" + string.Format("{0:f2}",drsNoneGift[j]["pmtprice"]) + "</li>");
                        sbStr.Append("<li class=\"row44 lessmoney\">" + string.Format("{0:f2}", drsNoneGift[j]["LessMoney"]) + "</li>");
                        // Ordinary rows end with a cancel link of class delpdt whose href does
                        // nothing by itself.
                        sbStr.Append("<li class=\"row66\"><a class=\"delpdt\" href='javascript:void(0);'>取消此商品</a></li></ul></div>");
                    }

                    DataRow[] drsGift = dtGift.Select("supplierid=" + dtSupplier.Rows[i]["SupplierID"].ToString());
                    for (int j = 0; j < drsGift.Length; j++)
                    {
                        // Gift rows carry the extra trSelectedGifts class and a fixed score of 0.
                        // They show the gift remark in parentheses and end with a quantity cell
                        // from giftnumber instead of a cancel link.
                        sbStr.Append("<div class=\"shoppingcart_general\"><ul class=\"shoppingcart_list trSelectedGifts clear\">");
                        sbStr.Append("<li class=\"row00\"><a href='" + webSiteStr + "products/product-" + HttpUtility.HtmlEncode(drsGift[j]["ProductID"].ToString()) + "." + configDetails.html + "' target=\"_blank\"><img width=\"50\" height=\"50\" src=\"" + webSiteStr + @"upload/productimg/" + HttpUtility.HtmlEncode(drsGift[j]["ImgFolder"].ToString() + drsGift[j]["ProductImg"].ToString()) + "\" /></a></li>");
                        sbStr.Append("<li class=\"row11\"><p><span class=\"name\"><a href='" + webSiteStr + "products/product-" + HttpUtility.HtmlEncode(drsGift[j]["ProductID"].ToString()) + "." + configDetails.html + "' target=\"_blank\">" + HttpUtility.HtmlEncode(drsGift[j]["ProductName"].ToString()) + "<span style=\"color:Red;\">" + (drsGift[j]["RuleName"].ToString() != "" ? "(" + HttpUtility.HtmlEncode(drsGift[j]["RuleName"].ToString()) + ")" : "") + "</span><span style=\"color:Red;\">" + (drsGift[j]["giftremark"].ToString() != "" ? "(" + HttpUtility.HtmlEncode(drsGift[j]["giftremark"].ToString()) + ")" : "") + "</span></a></span></p></li>");
                        sbStr.Append("<li class=\"row22\">0</li>");
                        sbStr.Append("<li class=\"row33\">" + string.Format("{0:f2}",drsGift[j]["pmtprice"]) + "</li>");
                        sbStr.Append("<li class=\"row44\">" + string.Format("{0:f2}", drsGift[j]["LessMoney"]) + "</li>");
                        sbStr.Append("<li class=\"row55\" style=\"padding:0px 17px 28px !important; padding:0px 17px;\">" + HttpUtility.HtmlEncode(drsGift[j]["giftnumber"].ToString()) + "</li>");
                        sbStr.Append("</ul></div>");
                    }
                }
                context.Response.Write(sbStr.ToString());
            }
        }

        /// <summary>
        /// false tells ASP.NET not to reuse this handler instance for later requests.
        /// </summary>
        public bool IsReusable
        {
            get { return false; }
        }
    }
}
