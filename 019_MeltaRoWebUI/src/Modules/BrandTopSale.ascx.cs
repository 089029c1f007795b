/*
 * Shows a brand's best-selling products in a user control. Nothing is bound on Page_Load, so the
 * hosting page must call BindBrandTopSale. That method reads BrandID from the query string and
 * asks OrderDB for up to topNum top-selling rows. It joins their ProductID values into a
 * comma-separated list and binds the products that ProductDB returns for that list to
 * rptBrandTopSale. CutString shortens names for display.
 */
#region Using Directives

using MeltaRo.Common;
using MeltaRo.Entity;
using MeltaRo.Utility;

using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

#endregion

namespace MeltaRo.WebUI.Modules
{
    public class BrandTopSale : UserControlBase
    {
        protected System.Web.UI.WebControls.Repeater rptBrandTopSale;

        protected void Page_Load(object sender, System.EventArgs e)
        {
        }

        override protected void OnInit(EventArgs e)
        {
            base.OnInit(e);
            InitializeComponent();
        }

        private void InitializeComponent()
        {

        }
        /// <summary>
        /// 绑定品牌销售数据
        /// </summary>
        /// <param name="topNum">显示数量</param>
        public void BindBrandTopSale(int topNum)
        {
            // A missing or empty BrandID leaves the repeater unbound.
            if (Request.QueryString["BrandID"] != null && Request.QueryString["BrandID"] != "")
            {
                string pid = "";
                OrderDB order = new OrderDB();
                DataTable dt = order.GetBrandTopSaleProduct(Request.QueryString["BrandID"], topNum);
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // For example, rows with IDs 12 and 15 build "12,15,".
                    pid += dt.Rows[i]["ProductID"].ToString() + ",";
                }

                // When no rows come back, the list stays empty and nothing is bound.
                if (pid != "")
                {

                    // Drops the trailing comma, turning "12,15," into "12,15".
                    pid = pid.Substring(0, pid.Length - 1);

                    ProductDB productDB = new ProductDB();

                    rptBrandTopSale.DataSource = productDB.GetRelatedProducts(pid);

                    rptBrandTopSale.DataBind();
                }
            }
        }

        /// <summary>
        /// 产品名称截断
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public string CutString(string str, int length)
        {
            // For example, CutString("abcdef", 4) returns "abcd...". A string no longer than
            // length is returned unchanged, and str must not be null.
            if (str.Length > length)
            {
                str = str.Substring(0, length).Trim() + "...";
            }
            return str;
        }
    }
}
