/*
 * Writes a sitemap index with one entry per page of sellable products. CreateXml gets the page
 * count from GetTotalPageForProduct and stores it in totalPage. It then emits one sitemap element
 * per page, each pointing to a feed file named by the request type and page number.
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
    public partial class Sitemap : System.Web.UI.Page
    {
        public int totalPage = 1;
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                CreateXml();
            }
        }
        public void CreateXml() {

            
            int pageSize = Convert.ToInt32(ConfigurationSettings.AppSettings["pageSize"]);
            string webSite = ConfigurationSettings.AppSettings["webSite"].ToString();
            // The type from the request, defaulting to 0, is copied into every loc.
            int type = Common.Utils.ReqIntParams("type",0);
            StringBuilder sb = new StringBuilder();
            totalPage = GetTotalPageForProduct(pageSize);

            sb.Append("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
            sb.Append("<sitemapindex>");

            // Page numbers start at 0, so 25 sellable products with pageSize 10 give pages 0, 1
            // and 2, each in its own sitemap element.
            for (int i=0;i<totalPage;i++) 
            {
            sb.Append("<sitemap>");
            // With type 0 and page 2 this gives webSite + "/BaiduOpen-0-2.XML".
            sb.Append("<loc>" + webSite + "/BaiduOpen-"+ type + "-"+ i + ".XML</loc>");
            sb.Append("<lastmod>" + DateTime.Now.ToString("yyyy-MM-dd") + "</lastmod>");
            sb.Append("</sitemap>");
            }
            sb.Append("</sitemapindex>");
            Response.ContentType = "text/xml";
            Response.Write(sb.ToString());
            
        }
        
        public static int GetTotalPageForProduct(int pageSize) 
        {
            int totalPage=0;
            // Multiplying by 1.0 keeps the division fractional, so 25 products with pageSize 10
            // give ceiling(2.5) = 3 rather than 2. Only products with isforsale=1, isdel=0 and
            // status=1 are counted.
            string sql = "select ceiling(count(*)*1.0/" + pageSize + ") from Product where isforsale=1 and isdel=0 and status=1";
            try
            {
                // Any exception, including a database error from a pageSize of 0, leaves totalPage
                // at 0, and the index then has no entries.
                totalPage = int.Parse(DBUtility.MeltaRoDB.ExecuteScalar(DBUtility.MeltaRoDB.ConnectionString, CommandType.Text, sql, null).ToString());
            }
            catch { }
            
            return totalPage;
        }
    }
}
