/*
 * Builds a product feed as XML: each row from a paged stored procedure becomes a url element with
 * a product link, the request date, and a display block of product details. Page_Load reads type
 * and page from the request and sends type "0" to CreateProductXml. CreateProductXml fetches the
 * rows through GetPdtForBaiduOpen, builds the XML text in a StringBuilder, and writes it as
 * text/xml. Product names and brands pass through Escape. The site URL, store name, services text
 * and page size come from appSettings and are shared by every entry.
 */
using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.Text;
namespace MeltaRo.BaiduOpen
{
    public partial class BaiduOpen : System.Web.UI.Page
    {
        /// <summary>
        /// These four values are read from appSettings each time a page instance is created; a
        /// missing key makes ToString throw. For pageSize, Convert.ToInt32(null) gives 0.
        /// </summary>
        string companyName = ConfigurationSettings.AppSettings["companyName"].ToString();
        int pageSize = Convert.ToInt32(ConfigurationSettings.AppSettings["pageSize"]);
        string webSite = ConfigurationSettings.AppSettings["webSite"].ToString();
        string services = ConfigurationSettings.AppSettings["services"].ToString();
        protected void Page_Load(object sender, EventArgs e)
        {
            
            // Output is built only on the first request, not on postbacks; a request without a
            // type parameter writes nothing here.
            if (!Page.IsPostBack)
            {
                if (Request.QueryString["type"] != null)
                {
                    String type = Request.QueryString["type"];
                    //根据列表每一项去导出对呀的文件

                    int pageNo = MeltaRo.Common.Utils.ReqIntParams("page", 1);
                    // Type "0" writes the product feed and "1" goes to CreateListXml; any other
                    // value produces no output.
                    switch (type)
                    {
                        //产品
                        case "0":
                            CreateProductXml(pageNo, pageSize);
                            break;
                        case "1":
                            CreateListXml(pageNo, pageSize);
                            break;
                        default:
                            break;
                    }
                }

            }
        }


        //创建产品数据文件
        public void CreateProductXml(int pageNo, int pageSize)
        {
            DataTable dt = GetPdtForBaiduOpen(pageNo, pageSize);
            // Only the date is kept, and the same request date is used as lastmod for every entry.
            string timeStr = DateTime.Now.ToString("yyyy-MM-dd");
            StringBuilder sb = new StringBuilder();
            sb.Append("<?xml version=\"1.0\" encoding=\"utf-8\"?>");

            int totalNum = dt.Rows.Count;

            //本页产品个数
            int prdNum = dt.Rows.Count;


            sb.Append("<urlset>");

            //每一个产品
            for (int i = 0; i < totalNum; i++)
            {
                sb.Append("<url>");

                // The link is built from ProductID, falling back to 0, so ProductID 42 gives
                // webSite + "/products/product-42.html".
                sb.Append("<loc>" + webSite + "/products/product-" + Common.Utils.Parse<int>(dt.Rows[i]["ProductID"], 0) + ".html</loc>");
                sb.Append("<lastmod>" + timeStr + "</lastmod>");
                sb.Append("<changefreq>daily</changefreq>");
                sb.Append("<priority>1.0</priority>");
                sb.Append("<data>");
                sb.Append("<display>");
                sb.Append("<title>" + Escape(Common.Utils.Parse<string>(dt.Rows[i]["ProductName"], "")) + "</title>");
                sb.Append("<realtitle>" + Escape(Common.Utils.Parse<string>(dt.Rows[i]["ProductName"], "")) + "</realtitle>");
                // The image URL joins the image folder and file name directly, with a single space
                // as the fallback for each.
                sb.Append("<image>" + webSite + "/upload/ProductImg/" + Common.Utils.Parse<string>(dt.Rows[i]["imgfolder"], " ") + Common.Utils.Parse<string>(dt.Rows[i]["Image"], " ") + "</image>");

                sb.Append("<moreimage></moreimage>");
                sb.Append("<originprice></originprice>");
                sb.Append("<price>" + Common.Utils.Parse<decimal>(dt.Rows[i]["MemberPrice"], 0) + "</price>");
                // An empty or null brand is written as 其它 so the element is never empty; the brand
                // text goes out through Escape.
                sb.Append("<brand>" + Escape(Common.Utils.Parse<string>(dt.Rows[i]["BrandName"], "") == "" ? "其它" : Common.Utils.Parse<string>(dt.Rows[i]["BrandName"], "")) + "</brand>");
                // CategoryID is written as the raw column value; a DBNull concatenates as empty
                // text.
                sb.Append("<cid>" + dt.Rows[i]["CategoryID"] + "</cid>");
                sb.Append("<keywords>" + Escape(Common.Utils.Parse<string>(dt.Rows[i]["ProductName"], "")) + "</keywords>");
                sb.Append("<props></props>");
                // The services text and the store name come straight from appSettings and are not
                // passed through Escape.
                sb.Append("<services>" + services + "</services>");
                sb.Append("<topay>1</topay>");
                sb.Append("<Replacement>7</Replacement>");
                sb.Append("<store>" + companyName + "</store>");
                // The stock flag is inverted relative to quantity: a Storage of 5 writes 0, and a
                // Storage of 0 writes 1.
                sb.Append("<stock>" + (Common.Utils.Parse<int>(dt.Rows[i]["Storage"], 0) > 0 ? "0" : "1") + "</stock>");
                sb.Append("<post_fee>0</post_fee>");
                sb.Append("<description></description>");
                sb.Append("<city></city>");
                // A null review count is written as 0; otherwise the column value is written as
                // text.
                sb.Append("<comments>" + (dt.Rows[i]["Reviews"] is System.DBNull ? "0" : dt.Rows[i]["Reviews"]) + "</comments>");

                sb.Append("<commentsurl>" + webSite + "/Review-" + dt.Rows[i]["ProductID"] + "-1.html</commentsurl>");
                sb.Append("<commentsnote></commentsnote>");
                sb.Append("<expirationdate></expirationdate>");//过期时间
                // A null or zero rating leaves score empty; a Pingfen of 4 writes 4.
                sb.Append("<score>" + ((dt.Rows[i]["Pingfen"] is System.DBNull) || Convert.ToInt32(dt.Rows[i]["Pingfen"]) == 0 ? "" : dt.Rows[i]["Pingfen"]) + "</score>");
                sb.Append("<barcode></barcode>");
                sb.Append("<mloc></mloc>");
                sb.Append("</display>");
                sb.Append("</data>");
                sb.Append("</url>");
            }
            sb.Append("</urlset>");
            Response.ContentType = "text/xml";
            Response.Write(sb.ToString());
        }

        public static void CreateListXml(int pageNo, int pageSize)
        {

        }

        /// <summary>
        /// Passes pageSize and pageNo as inputs, together with three output parameters, to the
        /// stored procedure XpProc_PdtForBaiduOpen_Get. The returned table must have every column
        /// CreateProductXml indexes, such as ProductID, Imgfolder, Storage and Pingfen; a missing
        /// one throws when it is read.
        /// </summary>
        public static DataTable GetPdtForBaiduOpen(int pageNo, int pageSize)
        {
            SqlParameter[] arrPara ={
                                    DBUtility.MeltaRoDB.AddOutParam("@totalpage",SqlDbType.Int,4),
                                    DBUtility.MeltaRoDB.AddOutParam("@errorFlag",SqlDbType.Int,4),
                                    DBUtility.MeltaRoDB.AddOutParam("@errorMsg",SqlDbType.VarChar,200),
                                    DBUtility.MeltaRoDB.AddInParam("@pageSize",SqlDbType.Int,4,pageSize),
                                    DBUtility.MeltaRoDB.AddInParam("@pageNo",System.Data.SqlDbType.Int,4,pageNo)
                                }; ;
            DataTable dt = DBUtility.MeltaRoDB.ExecuteDataTable(CommandType.StoredProcedure, "XpProc_PdtForBaiduOpen_Get", arrPara);
            return dt;
        }
        /// <summary>
        /// Returns the input unchanged when it contains none of &amp; " ' &lt; &gt;. Otherwise it
        /// replaces ampersands and less-than signs, so "A&amp;B&lt;C" becomes
        /// "A&amp;amp;B&amp;lt;C". A null input throws on IndexOf.
        /// </summary>
        public static string Escape(string original)
        {
            if (original.IndexOf("&") == -1 && original.IndexOf("\"") == -1 && original.IndexOf("'") == -1 && original.IndexOf("<") == -1 && original.IndexOf(">") == -1)
                return original;
            // Ampersands are replaced before anything else so the &lt; produced next is not turned
            // into &amp;lt;.
            original = original.Replace("&", "&amp;");
            original = original.Replace("<", "&lt;");

            return original;
        }
    }
}
