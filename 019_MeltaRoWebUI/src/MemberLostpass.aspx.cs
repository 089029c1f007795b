/*
 * Lets a member who has forgotten their password request a reset email. btnSend_Click first checks
 * the account name and email against the Member table, then compares the typed code with the
 * LossPassCode cookie. Only when both match does it build a Resetpassword.aspx link from
 * DES-encrypted values, fill email template 2 and mail it. Every outcome writes a message script
 * and a redirect back to this page.
 */
namespace MeltaRo.WebUI {
    using Microsoft.VisualBasic.CompilerServices;
    using System;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using MeltaRo.Common;
    using MeltaRo.Utility;

    /// <summary>
    /// MemberLostpass 的摘要说明。
    /// </summary>
    public class MemberLostpass : MeltaRo.WebUI.WebUIBase
    {
        protected TextBox txtEmail;
        protected TextBox txtLogincode;
        protected MeltaRo.WebUI.Modules.Header Header1;
        protected HtmlForm Form1;
        protected TextBox txtAccount;
        protected Button btnSend;
        protected MeltaRo.WebUI.Modules.Helper Helper1;
        protected MeltaRo.WebUI.Modules.Footer Footer1;


        /// <summary>
        /// Anonymous visitors get a message script and then a redirect script to the shop index.
        /// Any exception while reading the current user is swallowed, so the page still renders.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                if (base.CurrentUser.Name == "anonymous")
                {
                    base.Response.Write(MeltaRo.Common.Utils.ShowMsg(base.GetResourceString("MsgPleaseSignInFirst")));
                    base.Response.Write(MeltaRo.Common.Utils.Redirect("/" + WebUIBase.ShopFolder + "Index." + this.config.html));
                }
            }
            catch
            {
            }
        }

        protected void btnSend_Click(object sender, EventArgs e)
        {
            this.btnSend.Enabled = false;
            // Counts the members whose Name equals the trimmed account text, with the Email filter
            // appended. Quotes in the email are doubled so that the value stays inside its SQL
            // string literal.
            object r = MeltaRo.Common.Utils.GetTableValues("Member", "Count(MemberID)", "Name", this.txtAccount.Text.Trim(), " And Email = '" + this.txtEmail.Text.Trim().Replace("'", "''") + "'");
            int count = int.Parse(r.ToString());
            if (count == 0)
            {
                base.Response.Write(MeltaRo.Common.Utils.ShowMsg("用户名与邮箱不匹配"));
                base.Response.Write(MeltaRo.Common.Utils.Redirect("/" + WebUIBase.ShopFolder + "MemberLostpass.aspx"));
            }
            else
            {
                HttpCookie codeCookie = base.Request.Cookies["LossPassCode"];
                // A missing LossPassCode cookie is treated the same as a code that does not match.
                if (codeCookie == null || this.txtLogincode.Text.Trim() != codeCookie.Value)
                {
                    base.Response.Write(MeltaRo.Common.Utils.ShowMsg(base.GetResourceString("MsgCodeIncorrect")));
                    base.Response.Write(MeltaRo.Common.Utils.Redirect("/" + WebUIBase.ShopFolder + "MemberLostpass.aspx"));
                }
                else
                {
                    string strName = this.txtAccount.Text.Trim();
                    string strEmail = this.txtEmail.Text.Trim();
                    string strCode = this.txtLogincode.Text.Trim();
                    // The d value joins the name and the code with '^'. For example, name bob and
                    // code 1234 become bob^1234 before encryption. The s value carries the code
                    // alone, and t carries the expiry day, two days ahead, in yyyy/MM/dd form.
                    string encNameCode = MeltaRo.Common.Utils.DESEncrypt(strName + '^' + strCode, "password");
                    string encCode = MeltaRo.Common.Utils.DESEncrypt(strCode, "password");
                    string encExpireDate = MeltaRo.Common.Utils.DESEncrypt(DateTime.Now.AddDays(2.0).ToString("yyyy/MM/dd"), "password");
                    string Host = base.Request.Url.Host;
                    string linkerurl = MeltaRo.Common.Utils.GetHost() + "Resetpassword.aspx?d=" + encNameCode + "&s=" + encCode + "&t=" + encExpireDate;
                    string mailBody = new EmailDB().GetEmailDetails(2).Centent;
                    // Placeholders are replaced as literal text. The expiry shown in the mail uses
                    // yyyy-MM-dd, while the encrypted t value uses slashes.
                    mailBody = mailBody.Replace("[Name]", strName).Replace("[link]", "<a href='" + linkerurl + "'>" + linkerurl + "</a>").Replace("[ExpireDate]", DateTime.Now.AddDays(2.0).ToString("yyyy-MM-dd")).Replace("[Date]", DateTime.Now.ToString("yyyy/MM/dd"));
                    try
                    {
                        this.SendEMail(strEmail, "忘记密码提示", mailBody);
                        base.Response.Write(MeltaRo.Common.Utils.ShowMsg("发送成功，请打开邮箱查看！"));

                    }
                    catch (Exception)
                    {
                        base.Response.Write(MeltaRo.Common.Utils.ShowMsg("发送失败，请重新操作！"));
                    }
                    // This runs after both a successful and a failed send, so the user always
                    // returns to a fresh request form.
                    base.Response.Write(MeltaRo.Common.Utils.Redirect("/" + WebUIBase.ShopFolder + "MemberLostpass.aspx"));
                }
            }
        }
    }
}
