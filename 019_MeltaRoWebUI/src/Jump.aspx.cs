/*
 * Stores a `code` query value in a one-month cookie, then redirects to `webSite` plus the `url`
 * query value, or to Register.aspx when `url` is empty or absent.
 */
namespace MeltaRo.WebUI
{
    using System;
#pragma warning disable 0168
using System.Data.SqlClient;
#pragma warning restore 0168
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using MeltaRo.Common;

    public class Jump : WebUIBase
    {
        protected HtmlForm Form1;

        protected void Page_Load(object sender, EventArgs e)
        {
            // The cookie is written only for a non-empty `code`; otherwise any earlier `code`
            // cookie is left as it is.
            if (Utils.ReqStrParams("code", "") != "")
            {
                HttpCookie cookie = new HttpCookie("code");
                string code = base.Request.QueryString["code"];
                cookie.Value = code;
                DateTime now = DateTime.Now;
                TimeSpan span = new TimeSpan(0, 1, 0, 0, 0);
                // Expiry is one calendar month from now, which keeps the cookie across browser
                // restarts.
                cookie.Expires = now.AddMonths(1);
                base.Response.Cookies.Add(cookie);
            }
            if (Utils.ReqStrParams("url", "") != "")
            {
                // The `url` value is appended to `webSite` as given, so it must be a path relative
                // to that site root.
                base.Response.Redirect(this.webSite + base.Request.QueryString["url"]);
            }
            else
            {
                base.Response.Redirect(this.webSite + "Register.aspx");
            }
        }

        private void InitializeComponent()
        {
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            this.InitializeComponent();
        }
    }
}
