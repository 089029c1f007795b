/*
 * Edits the product-number rule that ConfigDB keeps under ID 1 as a '|'-separated string of four
 * parts: pattern, lead, time format and number. Access requires "ProductNoRule" in the admin's
 * Power string. The first load splits the stored rule into the four textboxes, or writes defaults
 * when fewer than four parts exist. Save writes the trimmed textbox values back, then redirects to
 * this page.
 */
namespace MeltaRo.WebUI.Admin
{
    using System;
    using System.Web;
    using System.Web.SessionState;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using MeltaRo.Utility;

    public class ProductNoRule : AdminBase
    {
        protected Button btnSave;
        protected TextBox txtProductNoRule;
        protected TextBox txtTimeFormat;
        protected TextBox txtOrderNum;
        protected TextBox txtLead;
        protected Button btnCancel;

        private void Page_Load(object sender, EventArgs e)
        {
            ConfigDB nb = new ConfigDB();
            AdminDB nb2 = new AdminDB();
            if (nb2.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID).Power.IndexOf("ProductNoRule") < 0)
            {
                base.Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
                base.Response.Write(WebUtils.Redirect("Main.aspx"));
                base.Response.End();
            }
            if (!base.IsPostBack)
            {
                string productNoRule = nb.GetProductNoRule(1);
                char[] chArray1 = new char[] { '|' };
                string[] strArray = productNoRule.Split(chArray1);
                // At least four segments are needed, for example "A|B|C|D" fills all four boxes.
                // Any segments beyond the fourth are ignored.
                if (strArray.Length > 3)
                {
                    this.txtProductNoRule.Text = strArray[0].ToString();
                    this.txtLead.Text = strArray[1].ToString();
                    this.txtTimeFormat.Text = strArray[2].ToString();
                    this.txtOrderNum.Text = strArray[3].ToString();
                }
                else
                {
                    // The defaults are written, but the textboxes stay empty on this response.
                    // They show up on the next load, when four parts exist.
                    nb.UpdateProductNoRule(1, "{Lead}{Time}{Number}", "PN", "yymmdd", 6);
                }
            }
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            ConfigDB nb = new ConfigDB();
            // An empty or non-numeric txtOrderNum makes int.Parse throw before anything is saved.
            nb.UpdateProductNoRule(1, this.txtProductNoRule.Text.Trim(), this.txtLead.Text.Trim(), this.txtTimeFormat.Text.Trim(), int.Parse(this.txtOrderNum.Text.Trim()));
            base.Response.Write(WebUtils.ShowMsg("设置成功"));
            base.Response.Write(WebUtils.Redirect("ProductNoRule.aspx"));
        }

        protected override void OnInit(EventArgs e)
        {
            this.InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            this.Load += new EventHandler(this.Page_Load);
            this.btnSave.Click += new EventHandler(this.btnSave_Click);
        }
    }
}
