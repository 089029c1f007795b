/*
 * Writes an XML list of leaf categories. On the first request, Page_Load calls CreateXml, which
 * runs one query through GetData. CreateXml then writes one cat element per returned row and sends
 * the result as text/xml.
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
    public partial class BaiduOpenCat : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                CreateXml();
            }
        }
        public void CreateXml() {
            StringBuilder sb = new StringBuilder();
            sb.Append("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
            sb.Append("<cats>");
            // Keeps only categories that no other category names as parent; a category numbered 5
            // is dropped if any row has parentno 5.
            string sql = "select categoryid, categoryno ,parentno,name,depth from category c1 where not exists(select c2.categoryno from category c2 where c2.parentno=c1.categoryno)";
            DataTable dt = GetData(sql);
            if (dt.Rows.Count > 0)
            {
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    sb.Append("<cat>");
                    sb.Append("<cid>" + dt.Rows[i]["categoryid"].ToString() + "</cid>");
                    // Names are escaped, so an ampersand or angle bracket in a name is written
                    // as an XML entity.
                    sb.Append("<name>" + System.Security.SecurityElement.Escape(dt.Rows[i]["name"].ToString()) + "</name>");
                    // Every leaf is written with pid 0 and number 0, so the list comes out flat.
                    sb.Append("<pid>0</pid>");
                    sb.Append("<number>0</number>");
                    sb.Append("</cat>");
                }
            }
            sb.Append("</cats>");
            Response.ContentType = "text/xml";
            Response.Write(sb.ToString());
            
        }

        /// <summary>
        /// Runs the given SQL text as it stands, using the SQLConnString appSetting. Fill opens and
        /// closes the connection itself.
        /// </summary>
        public DataTable GetData(string sql) { 
            SqlConnection sqlConnection=new SqlConnection();
            sqlConnection.ConnectionString=ConfigurationSettings.AppSettings["SQLConnString"].ToString();
            SqlDataAdapter adapter = new SqlDataAdapter(sql, sqlConnection);
            DataTable dt = new DataTable();
            adapter.Fill(dt);
            return dt;
        }
        
    }
}
