/*
 * Handles a signed login callback. It rebuilds a signature string from the query string and
 * compares its MD5 with the `sign` parameter. On a match it logs in the member named by `user_id`,
 * creating that member first if `GetMemberIDByName` finds none. Login means storing member details
 * in `Session["CurrentUser"]` and issuing a one-day persistent forms-authentication cookie. Every
 * path writes a message and then a redirect to Default.aspx.
 */
namespace MeltaRo.WebUI
{
    using System;
    using System.Text;
    using System.Web;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using MeltaRo.Common;
    using MeltaRo.Utility;

    public class Alipay_ReturnLogin : Page
    {
        protected HtmlForm Form1;

        protected void Page_Load(object sender, EventArgs e)
        {
            // The key is appended straight after the last joined pair, with no separator, before
            // hashing.
            string parameterValue = "YOUR_ALIPAY_KEY";
            string input_charset = "gb2312";
            var requestName = base.Request.QueryString;
            string[] values = requestName.AllKeys;
            string[] sortedKeys;
            int i;
            // Pairs are joined in whatever order `BubbleSort` returns, so the signed string does
            // not depend on the order of the incoming query.
            sortedKeys = AliPayOnline.BubbleSort(values);
            StringBuilder builder = new StringBuilder();
            for (i = 0; i < sortedKeys.Length; i++)
            {
                // Empty-valued parameters and the `sign`/`sign_type` keys are left out of the
                // signed string; e.g. `a=1&b=&sign=x` contributes only `a=1`.
                if (((base.Request.QueryString[sortedKeys[i]] != "") && (sortedKeys[i] != "sign")) && (sortedKeys[i] != "sign_type"))
                {
                    if (builder.Length == 0)
                    {
                        builder.Append(sortedKeys[i] + "=" + base.Request.QueryString[sortedKeys[i]]);
                    }
                    else
                    {
                        builder.Append("&" + sortedKeys[i] + "=" + base.Request.QueryString[sortedKeys[i]]);
                    }
                }
            }
            builder.Append(parameterValue);
            string md5Sign = AliPayOnline.GetMD5(builder.ToString(), input_charset);
            string sign = base.Request.QueryString["sign"];
            // This is an exact string comparison, so the incoming `sign` must match `GetMD5`'s
            // output character for character, including letter case.
            if (md5Sign == sign)
            {
                string name = base.Request.QueryString["user_id"];
                MemberDB memberDB = new MemberDB();
                // Any ID above zero counts as an existing member; otherwise a member is created
                // below.
                int memberID = memberDB.GetMemberIDByName(name);
                if (memberID > 0)
                {
                    base.Session["CurrentUser"] = memberDB.GetMemberDetails(memberID);
                    // The ticket is version 1, named by the member ID, valid for one day from now,
                    // persistent, with user data "Member".
                    FormsAuthenticationTicket ticket = new FormsAuthenticationTicket(1, memberID.ToString(), DateTime.Now, DateTime.Now.AddDays(1.0), true, "Member");
                    HttpCookie cookie = new HttpCookie(FormsAuthentication.FormsCookieName, FormsAuthentication.Encrypt(ticket));
                    base.Context.Response.Cookies.Add(cookie);
                    base.Response.Write(Utils.ShowMsg("登录成功！"));
                }
                else
                {
                    memberID = memberDB.AddMember(name, name, name + "@" + name + ".com", true, 0, "", DateTime.Now, "", "", "", "your name", name, true, DateTime.Now, name, DateTime.Now, 1, "nophoto.gif", "暂无自我介绍",0, 0, 1, "",0, 1, 0,0, "", "", "", "",0);
                    base.Session["CurrentUser"] = memberDB.GetMemberDetails(memberID);
                    FormsAuthenticationTicket ticket = new FormsAuthenticationTicket(1, memberID.ToString(), DateTime.Now, DateTime.Now.AddDays(1.0), true, "Member");
                    HttpCookie cookie = new HttpCookie(FormsAuthentication.FormsCookieName, FormsAuthentication.Encrypt(ticket));
                    base.Context.Response.Cookies.Add(cookie);
                    base.Response.Write(Utils.ShowMsg("登录成功！"));
                }
            }
            else
            {
                base.Response.Write(Utils.ShowMsg("登录失败！"));
            }
            // Written after the message on every path, so the browser shows the alert and then
            // moves to Default.aspx.
            base.Response.Write(Utils.Redirect("Default.aspx"));
        }

        private void InitializeComponent()
        {
        }

        protected override void OnInit(EventArgs e)
        {
            this.InitializeComponent();
            base.OnInit(e);
        }
    }
}
