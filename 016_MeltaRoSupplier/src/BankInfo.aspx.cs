/*
 * Shows the signed-in supplier's bank details. On the first request it loads them into the
 * supplier field for the markup. If no supplier is signed in, it sends the visitor to the login
 * page instead. Postbacks skip the load, so supplier is not assigned on them.
 */
namespace MeltaRo.Supplier
{
    #region
    using System;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using MeltaRo.Supplier.Modules;
    using MeltaRo.Common;
    using MeltaRo.Utility;
    using MeltaRo.Entity;
    #endregion

    public class BankInfo : SupplierBase
    {
        protected System.Web.UI.UserControl Header1;
        protected SupplierMenu SupplierMenu1;
        /// <summary>
        /// Filled by InitBankInfo only on a non-postback request. If the lookup throws, it becomes
        /// an empty SupplierDetail, so the page shows blank values rather than an error.
        /// </summary>
        protected SupplierDetail supplier;

        #region 页面初始化判断是否登录
        protected void Page_Load(object sender, System.EventArgs e)
        {
            // Writes a message and a redirect script, then ends the response so the code below
            // never runs without a supplier.
            if (CurrentSupplier == null)
            {
                Response.Write(Utils.ShowMsg("请先登录"));
                Response.Write(Utils.Redirect(webSite + "SupplierLogin.aspx"));
                Response.End();
            }

            // Bank details are bound once, on the first load; a postback leaves them untouched.
            if (IsPostBack)
            {
                return;
            }

            InitBankInfo();
        }
        #endregion

        private void InitBankInfo()
        {
            try
            {
                supplier = SupplierDB.GetBankInfo(CurrentSupplier.SupplierID);
            }
            catch
            {
                // Any exception from SupplierDB is swallowed here.
                supplier = new SupplierDetail();
            }
        }
    }
}
