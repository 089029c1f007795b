using System.Collections.Generic;
using Xunit;

namespace MeltaRo.Tests
{
    public class BackOfficeTests
    {
        /// <summary>Signs in as the first administrator that setup3.sql ships (admin / admin888).</summary>
        public static Site SignIn(string password = "admin888")
        {
            var site = new Site();
            site.Get("AdminLogin.aspx");
            site.PostBack(new Dictionary<string, string> {
                { "txtName", "admin" }, { "txtPass", password }, { "logincode", "" }, { "ddlKeepLogin", "0" }, { "btnLogin", "login" } });
            return site;
        }

        [Fact]
        public void AdministratorSignsInAndWrongPasswordIsRefused()
        {
            Site site = SignIn();
            Assert.Contains("Manage/default.aspx", site.Html);
            site.Get("Manage/Manager.aspx?Action=Manage");
            Assert.Equal(200, site.Status);
            Assert.Contains("系统管理员", site.Html);

            Site stranger = SignIn("wrong");
            Assert.Contains("登录失败", stranger.Html);
            stranger.Get("Manage/Manager.aspx?Action=Manage");
            Assert.DoesNotContain("系统管理员", stranger.Html);
        }
    }
}
