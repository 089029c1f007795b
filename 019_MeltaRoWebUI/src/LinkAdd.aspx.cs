/*
 * Link-application form. `Page_Load` sets the button and checkbox captions from resource strings.
 * `btnSave_Click` rejects an empty name, then saves the link only when `config.LinkAllowApply` is
 * on, and otherwise shows a refusal. Every save path ends with a script redirect to the Index page
 * using the configured extension. `GetRemark` builds the logo-size hint shown in the markup.
 */
namespace MeltaRo.WebUI
{
    using System;
    using System.Web;
    using System.Web.SessionState;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using MeltaRo.Common;
    using MeltaRo.Utility;
    using MeltaRo.WebUI.Modules;

    public class LinkAdd : WebUIBase
    {
        protected Button btnCancel;
        protected Button btnSave;
        protected CheckBox cbTop;
        protected DataList dlTopNav;
        protected HtmlForm Form1;
        protected Footer Footer1;
        protected Header Header1;
        protected Helper Helper1;
        protected TextBox txtLogo;
        protected TextBox txtName;
        protected TextBox txtremark;
        protected TextBox txtUrl;

        protected void btnCancel_Click(object sender, EventArgs e)
        {
            // Reloads the same page, discarding anything typed.
            base.Response.Redirect("/" + MeltaRo.WebUI.WebUIBase.ShopFolder + "LinkAdd.aspx");
        }

        protected void btnSave_Click(object sender, EventArgs e)
        {
            // Only the name is required, and the check is untrimmed: "  " passes and is then
            // stored as an empty name after `Trim`.
            if (this.txtName.Text == "")
            {
                base.Response.Write(Utils.ShowMsg(base.GetResourceString("Links_Alert1")));
                base.Response.Write(Utils.Redirect("/" + MeltaRo.WebUI.WebUIBase.ShopFolder + "Index." + config.html));
                return;
            }
            if (this.config.LinkAllowApply)
            {
                LinkDB db = new LinkDB();
                // All text fields are trimmed. `cbTop` feeds the sixth argument and the last
                // argument is always false.
                db.AddLink(this.txtName.Text.Trim(), this.txtUrl.Text.Trim(), this.txtremark.Text.Trim(), this.txtLogo.Text.Trim(), DateTime.Now, this.cbTop.Checked, false);
                base.Response.Write(Utils.ShowMsg(base.GetResourceString("Links_Alert2")));
                base.Response.Write(Utils.Redirect("/" + MeltaRo.WebUI.WebUIBase.ShopFolder + "Index." + config.html));
            }
            else
            {
                base.Response.Write(Utils.ShowMsg(base.GetResourceString("Links_Alert3")));
                base.Response.Write(Utils.Redirect("/" + MeltaRo.WebUI.WebUIBase.ShopFolder + "Index." + config.html));
            }
        }

        /// <summary>
        /// Builds "(" + Links_Width + ":" + width + "px," + Links_Higth + ":" + height + "px)";
        /// e.g. width 88 and height 31 give "(&lt;Links_Width&gt;:88px,&lt;Links_Higth&gt;:31px)".
        /// </summary>
        public string GetRemark()
        {
            object[] objArray1 = new object[9];
            objArray1[0] = "(";
            objArray1[1] = base.GetResourceString("Links_Width");
            objArray1[2] = ":";
            objArray1[3] = this.config.LinkLogoWidth;
            objArray1[4] = "px,";
            objArray1[5] = base.GetResourceString("Links_Higth");
            objArray1[6] = ":";
            objArray1[7] = this.config.LinkLogoHeight;
            objArray1[8] = "px)";
            return string.Concat(objArray1);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            this.btnSave.Text = base.GetResourceString("Submit");
            this.btnCancel.Text = base.GetResourceString("Cancel");
            this.cbTop.Text = base.GetResourceString("Links_Default");
        }
    }
}
