/*
 * Shows a logged-in supplier's order statistics in a DataList, either monthly or not, as chosen in
 * rdlStatisticsType. The first request binds the non-monthly statistics, and each change of the
 * radio list rebinds through BindOrderStatistics.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;
using MeltaRo.Common;

namespace MeltaRo.Supplier
{
    public class OrderStatistics : SupplierBase
    {
        protected System.Web.UI.UserControl Header1;
        protected MeltaRo.Supplier.Modules.SupplierMenu SupplierMenu1;
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.RadioButtonList rdlStatisticsType;
        protected System.Web.UI.WebControls.DataList dlOrderStatistics;
        protected System.Web.UI.WebControls.Panel plPage;
        protected System.Web.UI.WebControls.Label lblPagerInfo;
        protected System.Web.UI.WebControls.TextBox gopage;
        protected System.Web.UI.WebControls.Button go;
        protected System.Web.UI.WebControls.Label lbPage;
        protected System.Web.UI.WebControls.Panel plNoProduct;
        /// <summary>
        /// Holds the second table of the last statistics result. It is set only when
        /// BindOrderStatistics runs, so it stays null on a postback that does not change
        /// rdlStatisticsType.
        /// </summary>
        protected System.Data.DataTable dt;
        protected void Page_Load(object sender, EventArgs e)
        {
            if (CurrentSupplier == null)
            {
                Response.Write(Utils.ShowMsg("请先登录"));
                Response.Write(Utils.Redirect(webSite + "SupplierLogin.aspx"));
                Response.End();
            }
            if (!IsPostBack)
            {
                BindOrderStatistics(false);
            }
        }
        #region 绑定订单流水统计
        /// <summary>
        /// byMonth and the supplier ID go straight to OrderDB2. Table 0 feeds the DataList, and
        /// table 1 is kept in dt.
        /// </summary>
        public void BindOrderStatistics(bool byMonth)
        {
            DataSet ds = OrderDB2.GetOrderStatistics(byMonth, CurrentSupplier.SupplierID);
            dlOrderStatistics.DataSource = ds.Tables[0].DefaultView;
            dlOrderStatistics.DataBind();
            dt = ds.Tables[1];
        }
        #endregion

        protected void rdlStatisticsType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Index 0 selects the non-monthly statistics, and any other index selects the monthly
            // ones.
            if (rdlStatisticsType.SelectedIndex == 0)
                BindOrderStatistics(false);
            else
                BindOrderStatistics(true);
        }
    }
}
