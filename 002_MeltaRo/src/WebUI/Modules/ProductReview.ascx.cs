/*
 * Produces a table of recent reviews as an HTML string. GetReview picks one of two ReviewDB
 * queries based on productId. For each row it uses column 1 as the product ID, column 5 cut to num
 * characters as link text, and column 2 after a dashed line. Both texts are HTML-encoded. Links
 * point into the folder named by the ShopFolder app setting, to a dynamic or static product page
 * depending on config.html, so Page_Load must have loaded config first.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using MeltaRo.Utility;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;

namespace MeltaRo.WebUI.Modules
{
    /// <summary>
    /// ProductReview 的摘要说明。
    /// </summary>
    public class ProductReview : System.Web.UI.UserControl
    {
        public ConfigDetails config = new ConfigDetails();

        private void Page_Load(object sender, System.EventArgs e)
        {
            ConfigDB configDB = new ConfigDB();
            config = configDB.GetSystemConfig();
        }

        #region 调用多国语言包
        public string GetResourceString(string str)
        {
            return WebUtils.GetString(str);
        }
        #endregion

        public string GetReview(int productId,int top,int num)
        {
            ReviewDB review=new ReviewDB();            
            string TempString = "";
            // productId only chooses the query and is not passed on, so any non-zero ID gives the
            // same list from GetProductReviewss(top).
            if (productId != 0)
            {
                SqlDataReader myReader = review.GetProductReviewss(top);
                TempString = "<table width='100%' cellspacing='0' cellpadding='2'>";
                while (myReader.Read())
                {
                    // An empty config.html links to Show.aspx?PID=; otherwise a static path such
                    // as products/Product_42.htm is built, with config.html as the extension.
                    if (config.html == "")
                    {
                        // For example, num 10 and a 25-character text keep the first 10 characters
                        // plus "...". Truncation happens before encoding, so entities are never
                        // cut. A missing ShopFolder key concatenates as empty, which gives links
                        // rooted at /.
                        TempString = TempString + "<tr><td align='left' style='padding-left:10px;'><a href='/" + ConfigurationSettings.AppSettings["ShopFolder"] + "Show.aspx?PID=" + myReader[1].ToString() + "'>" + HttpUtility.HtmlEncode(myReader[5].ToString().Length > num ? myReader[5].ToString().Remove(num, myReader[5].ToString().Length - num) + "..." : myReader[5].ToString()) + "</a></td></tr>";
                        TempString = TempString + "<tr><td align='right' style='padding-right:10px;'>-----" + HttpUtility.HtmlEncode(myReader[2].ToString()) + "</td></tr>";
                    }
                    else
                    {
                        TempString = TempString + "<tr><td align='left' style='padding-left:10px;'><a href='/" + ConfigurationSettings.AppSettings["ShopFolder"] + "products/Product_" + myReader[1].ToString() + "." + config.html + "'>" + HttpUtility.HtmlEncode(myReader[5].ToString().Length > num ? myReader[5].ToString().Remove(num, myReader[5].ToString().Length - num) + "..." : myReader[5].ToString()) + "</a></td></tr>";
                        TempString = TempString + "<tr><td align='right' style='padding-right:10px;'>-----" + HttpUtility.HtmlEncode(myReader[2].ToString()) + "</td></tr>";
                    }
                }
                myReader.Close();
                TempString += "</table>";
            }
            else
            {
                // With productId 0 every link goes to Guest.aspx instead of a product page.
                SqlDataReader myReader = review.GetReviewss(top);
                TempString = "<table width='100%' cellspacing='0' cellpadding='2'>";
                while (myReader.Read())
                {
                    TempString = TempString + "<tr><td align='left' style='padding-left:10px;'><a href='/" + ConfigurationSettings.AppSettings["ShopFolder"] + "Guest.aspx'>" + HttpUtility.HtmlEncode(myReader[5].ToString().Length > num ? myReader[5].ToString().Remove(num, myReader[5].ToString().Length - num) + "..." : myReader[5].ToString()) + "</a></td></tr>";
                    TempString = TempString + "<tr><td align='right' style='padding-right:10px;'>-----" + HttpUtility.HtmlEncode(myReader[2].ToString()) + "</td></tr>";
                }
                myReader.Close();
                TempString += "</table>";
            }
            
            return TempString;
        }


        #region Web 窗体设计器生成的代码
        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            //
            InitializeComponent();
            base.OnInit(e);
        }
        
        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {    
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion
    }
}
