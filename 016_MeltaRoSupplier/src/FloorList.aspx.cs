/*
 * Lists the logged-in supplier's floors in a grid and lets the supplier delete one. The first,
 * non-postback load sends visitors with no supplier to the login page and otherwise binds the
 * grid. A delete command removes the floor picked by the clicked row's data key and then rebinds,
 * so the grid shows the stored list after each change.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Common;
using MeltaRo.Entity;
using MeltaRo.Utility;
using MeltaRo.Supplier.Modules;


namespace MeltaRo.Supplier
{
    public partial class FloorList : SupplierBase
    {
        protected System.Web.UI.WebControls.Label lblTitle;
        protected SupplierMenu SupplierMenu2;
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.Label lblAction;
        protected System.Web.UI.WebControls.DataGrid dgFloor;
        protected System.Web.UI.WebControls.TextBox txtName;
        protected System.Web.UI.WebControls.TextBox txtTel;
        protected System.Web.UI.WebControls.TextBox txtQueryUrl;
        protected System.Web.UI.WebControls.TextBox txtSort;
        protected System.Web.UI.WebControls.Button btnSubmit;
        protected System.Web.UI.WebControls.HiddenField hideUseful;
        protected System.Web.UI.UserControl Helper;
        protected System.Web.UI.UserControl Footer;

        #region Web 窗体设计器生成的代码
        #endregion

        protected void Page_Load(object sender, System.EventArgs e)
        {

            // -1 marks "no supplier logged in" and is tested only on the first load; postbacks
            // such as a delete read CurrentSupplier.SupplierID directly.
            int supplierID = CurrentSupplier == null ? -1 : CurrentSupplier.SupplierID;
            if (!IsPostBack)
            {
                if (supplierID == -1)
                {
                    Response.Write(Utils.ShowMsg("请先登录"));
                    Response.Write(Utils.Redirect(webSite + "SupplierLogin.aspx"));
                    // Response.End stops the request here, so BindFloor is never reached without a
                    // supplier.
                    Response.End();
                }
                BindFloor();
            }
        }
        private void BindFloor()
        {
            int recordCount = 0;
            string message = string.Empty;
            // The record count and message filled in by reference are not used on this page.
            dgFloor.DataSource = FloorDB.GetFloorList(CurrentSupplier.SupplierID, -1, ref recordCount, ref message);
            dgFloor.DataBind();
        }
        protected void dgFloor_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
        {
            // DataKeys is indexed by the clicked row's position, so the grid's data key for that
            // row must be an integer floor ID for the conversion to succeed.
            int fid = Convert.ToInt32(dgFloor.DataKeys[e.Item.ItemIndex].ToString());
            int resultCode = 0;
            string message = string.Empty;
            FloorDB.DeleteFloor(fid, CurrentSupplier.SupplierID, ref resultCode, ref message);
            // Either result code leads to the same call, which shows whatever message DeleteFloor
            // returned.
            if (resultCode.Equals(0))
            {
                Utils.ShowMsg2(this.Page, message);
            }
            else
            {
                Utils.ShowMsg2(this.Page, message);
            }
            // Rebinding after the delete drops the removed row; without it the grid would keep
            // showing the list it had before the delete.
            this.BindFloor();
        }
    }
}
