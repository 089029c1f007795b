/*
 * Add-or-edit form for one navigation bar entry of the logged-in supplier. A NavBarID in the query
 * string selects edit mode: Page_Load fills the controls from NavBarDB on the first request, and
 * btnSave_Click updates that record. Without a NavBarID, btnSave_Click creates a new entry for the
 * current supplier. Both paths clear the supplier cache on success and return to
 * NavBarManager.aspx.
 */
using System;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using MeltaRo.DBUtility;
using MeltaRo.Entity;
using MeltaRo.Utility;
using MeltaRo.Common;

namespace MeltaRo.Supplier
{
    public class NavBarAdd : SupplierBase
    {
        protected TextBox txtName;
        protected CheckBox cbInside;
        protected TextBox txtLink;
        protected DropDownList ddlTarget;
        protected TextBox txtRemark;
        protected Button btnSave;
        protected Button btnCancel;

        protected void Page_Load(object sender, System.EventArgs e)
        {
            if (CurrentSupplier == null)
            {
                ShowMsg("请先登录", webSite + "SupplierLogin.aspx");
            }
            // Fields are filled only on the first request, so a postback keeps what the user
            // typed.
            if (!IsPostBack)
            {
                if (Request.QueryString["NavBarID"] != null)//说明是编辑
                {
                    NavBarDetails nav = NavBarDB.GetNavBarDetails(int.Parse(Request.QueryString["NavBarID"]));
                    this.btnSave.Text = "修改";
                    this.txtName.Text = nav.NavBarName;
                    this.txtLink.Text = nav.Link;
                    this.ddlTarget.SelectedValue = nav.Target;
                    this.txtRemark.Text = nav.Remark;
                    if (nav.Inside)
                    {
                        this.cbInside.Checked = true;
                    }
                    else
                    {
                        this.cbInside.Checked = false;
                    }
                }
            }
        }

        protected void btnSave_Click(object sender, EventArgs e)
        {
            string name = this.txtName.Text.Trim();
            string link = this.txtLink.Text.Trim();
            string target = this.ddlTarget.SelectedValue;
            string remark = this.txtRemark.Text.Trim();
            // The checkbox is passed to the data layer as 1 or 0.
            int inside = this.cbInside.Checked ? 1 : 0;
            int supplierID = this.CurrentSupplier.SupplierID;
            int result = 0;
            if (name == "") { ShowMsg("导航栏名称不能为空!"); return; }
            if (Request.QueryString["NavBarID"] != null)//说明是编辑
            {
                // The update runs only if the ID appears among the rows GetNavBar returns for this
                // supplier; with zero matching rows the entry is missing or belongs to someone
                // else.
                if (NavBarDB.GetNavBar(supplierID).Select("NavBarID = " + int.Parse(Request.QueryString["NavBarID"])).Length == 0) { ShowMsg("操作失败"); return; }
                result = NavBarDB.UpdateNavBar(int.Parse(Request.QueryString["NavBarID"].ToString()), name, link, target, remark, inside);
            }
            else //说明是添加
            {
                result = NavBarDB.AddNavBar(name, link, target, remark, inside, supplierID);
            }
            // Only -1 from the data layer counts as failure; any other value, 0 included, is
            // success.
            if (result != -1)
            {
                // The cache is cleared before redirecting so later reads reflect the saved entry.
                this.ClearSupplierCache();
                ShowMsg("操作成功", "NavBarManager.aspx");
            }
            else
                ShowMsg("操作失败");
        }

        protected void btnCancel_Click(object sender, EventArgs e)
        {
            Response.Redirect("NavBarManager.aspx");
        }
    }
}
