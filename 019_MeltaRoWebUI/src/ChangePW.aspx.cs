/*
 * Lets a signed-in member change their password. Page_Load sends visitors without a CurrentUser to
 * Login.aspx with a ReturnUrl back here, and it turns away the account named anonymous with a
 * message and a redirect script. btnSubmit_Click checks the old password against the stored
 * 16-length MD5 hash and checks the confirmation field. It then saves the new hash and reloads the
 * session copy of the member.
 */
namespace MeltaRo.WebUI
{
	using System;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using MeltaRo.Utility;
    using MeltaRo.Common;
	/// <summary>
	/// ChangePW 的摘要说明。
	/// </summary>
    public class ChangePW : WebUIBase
    {
        public MemberDetails user = new MemberDetails();
        protected MeltaRo.WebUI.Modules.Header Header1;
        protected MeltaRo.WebUI.Modules.MemberMenu MemberMenu1;
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.TextBox txtOldPW;
        protected System.Web.UI.WebControls.TextBox txtNewPW;
        protected System.Web.UI.WebControls.TextBox txtCPW;
        protected System.Web.UI.WebControls.Button btnSubmit;
        protected MeltaRo.WebUI.Modules.Helper Helper1;
        protected MeltaRo.WebUI.Modules.Footer Footer1;


        #region 页面代码
        protected void Page_Load(object sender, System.EventArgs e)
        {
            if (this.CurrentUser == null)
            {
                // With ShopFolder "shop/" this gives Login.aspx?ReturnUrl=/shop/ChangePW.aspx;
                // Response.Redirect ends the response, so the rest of Page_Load does not run for
                // such visitors.
                string url = "Login.aspx?ReturnUrl=/" + ShopFolder + "ChangePW.aspx";
                Response.Redirect(url);
            }
            ConfigDB configDB = new ConfigDB();
            // Loads the system configuration into the inherited config field, which the anonymous
            // branch reads to choose its redirect target.
            config = configDB.GetSystemConfig();
            //检查当前用户是否为匿名用户
            if (CurrentUser != null)
            {
                //为临时用户赋值
                user = CurrentUser;
                //如果当前用户为匿名用户[anonymous]则要求登录
                if (CurrentUser.Name == "anonymous")
                {
                    Response.Write(GetResourceString("MsgPleaseSignInFirst"));
                    //跳转到首页
                    if (config.html == "")
                    {
                        // An empty config.html picks default.aspx, and any other value picks the
                        // static Index.html.
                        Response.Write(MeltaRo.Common.Utils.Redirect("/" + ShopFolder + "default.aspx"));
                    }
                    else
                    {
                        Response.Write(MeltaRo.Common.Utils.Redirect("/" + ShopFolder + "Index.html"));
                    }
                }
            }
        } 
        #endregion
        
        protected void btnSubmit_Click(object sender, System.EventArgs e)
        {
            // The old password is trimmed before hashing, while the emptiness test looks at the
            // untrimmed new password.
            if (MeltaRoEncrypt.MD5Encrypt(txtOldPW.Text.Trim(), 16) != CurrentUser.Password || txtNewPW.Text == "")
            {
                Response.Write(MeltaRo.Common.Utils.ShowMsg(GetResourceString("MsgPasswordIncorrect")));
                Response.Write(MeltaRo.Common.Utils.Redirect("/" + ShopFolder + "ChangePW.aspx"));
            }
            else if (txtNewPW.Text != txtCPW.Text)
            {
                // A mismatched confirmation shows the same wrong-password message as a bad old
                // password.
                Response.Write(MeltaRo.Common.Utils.ShowMsg(GetResourceString("MsgPasswordIncorrect")));
                Response.Write(MeltaRo.Common.Utils.Redirect("/" + ShopFolder + "ChangePW.aspx"));
            }
            else
            {

                MemberDB db = new MemberDB();
                db.UpdatePW(CurrentUser.MemberID, MeltaRoEncrypt.MD5Encrypt(txtNewPW.Text.Trim(), 16));
                // Reloading the member puts the new hash in Session["CurrentUser"], so the next
                // old-password check compares against the new hash.
                Session["CurrentUser"] = db.GetMemberDetails(CurrentUser.MemberID);
                Response.Write(MeltaRo.Common.Utils.ShowMsg(GetResourceString("MsgYourRequestHasBeenCompleted")));
                Response.Write(MeltaRo.Common.Utils.Redirect("/" + ShopFolder + "ChangePW.aspx"));
            }
        }
    }
}
