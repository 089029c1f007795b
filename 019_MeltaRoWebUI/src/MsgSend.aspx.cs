/*
 * Lets a signed-in member write a message to another member, either new or as a reply to the
 * stored message whose ID arrives as the MID query value. Page_Load decides who may see the form.
 * Visitors who are not logged in go to the login page, and anonymous users get a sign-in notice.
 * On the first request with MID, it fills in the original sender as recipient, a "Re：" title and a
 * hidden recipient ID. btnSubmit_Click reads that hidden ID on postback, stores the message and
 * moves on to the message list.
 */
namespace MeltaRo.WebUI
{
    using System;
    using System.Web;
    using System.Web.Security;
    using System.Web.SessionState;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using MeltaRo.Common;
    using MeltaRo.Utility;

    public class MsgSend : WebUIBase
    {
        protected System.Web.UI.WebControls.Button btnSubmit;
        protected System.Web.UI.WebControls.CheckBox cbToSendBox;
        protected MeltaRo.WebUI.Modules.Footer Footer1;
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected MeltaRo.WebUI.Modules.Header Header1;
        protected MeltaRo.WebUI.Modules.Helper Helper1;
        protected System.Web.UI.HtmlControls.HtmlInputHidden hiddenToMemberID;
        protected MeltaRo.WebUI.Modules.MemberMenu MemberMenu1;
        /// <summary>
        /// Set only on the first request that carries MID; on postbacks it stays null, so later
        /// handlers must rely on form fields instead.
        /// </summary>
        private MessageDetails detail;
        protected System.Web.UI.WebControls.TextBox txtBody;
        protected System.Web.UI.WebControls.TextBox txtMemberName;
        protected System.Web.UI.WebControls.TextBox txtTitle;

        private void InitializeComponent()
        {
        }

        protected override void OnInit(EventArgs e)
        {
            this.InitializeComponent();
            base.OnInit(e);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (base.CurrentUser == null)
            {
                string midParam = "";
                if (base.Request.QueryString["MID"] != null)
                {
                    midParam = "?MID=" + base.Request.QueryString["MID"];
                }
                // With ShopFolder "shop/" and MID=5 this redirects to
                // "/shop/Login.aspx?ReturnUrl=/shop/MsgSend.aspx?MID=5", so the reply target
                // survives the login round trip.
                string url = "Login.aspx?ReturnUrl=/" + ShopFolder + "MsgSend.aspx" + midParam;
                base.Response.Redirect("/" + ShopFolder + url);
            }
            else
            {
                if (base.CurrentUser.Name == "anonymous")
                {
                    string gotoURL = "index." + config.html;
                    base.Response.Write(base.GetResourceString("MsgPleaseSignInFirst"));
                    base.Response.Write(Utils.Redirect("/" + ShopFolder + gotoURL));
                    // Ending the response stops the rest of Page_Load, so an anonymous user never
                    // loads message details.
                    base.Response.End();
                }
                if (!base.IsPostBack && (base.Request.QueryString["MID"] != null))
                {
                    MessageDB messageDB = new MessageDB();
                    this.detail = messageDB.GetMessageDetails(int.Parse(base.Request.QueryString["MID"]));
                    // A reply is allowed when the current member sent the message, received it, or
                    // the message has ToMemberID 0; any other member is sent back to
                    // MyMessage.aspx.
                    if (this.detail.FromMemberID != base.CurrentUser.MemberID && this.detail.ToMemberID != base.CurrentUser.MemberID && this.detail.ToMemberID != 0)
                    {
                        base.Response.Redirect("/" + ShopFolder + "MyMessage.aspx");
                        return;
                    }
                    txtMemberName.Text = MemberDB.GetMemberNameByMemberID(this.detail.FromMemberID);
                    txtTitle.Text = "Re：" + this.detail.Title;
                    // The recipient ID travels in this hidden field because detail is not kept
                    // across the postback that btnSubmit_Click handles.
                    hiddenToMemberID.Value = this.detail.FromMemberID.ToString();
                }
            }
        }

        protected void btnSubmit_Click(object sender, EventArgs e)
        {
            MessageDB messageDB = new MessageDB();
            // The title is trimmed but the body is not; a checked cbToSendBox passes 1, otherwise
            // 0. If the result is not positive, no redirect happens and the form simply renders
            // again.
            int result = messageDB.AddMessage(txtTitle.Text.Trim(), txtBody.Text, DateTime.Now, cbToSendBox.Checked ? 1 : 0, 0, base.CurrentUser.MemberID, hiddenToMemberID.Value, 2);
            if (result > 0)
            {
                base.Response.Redirect("/" + ShopFolder + "MyMessage.aspx?SearchType=1&Status=3");
            }
        }
    }
}
