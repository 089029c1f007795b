using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace MeltaRo.Tests
{
    public class MemberTests
    {
        [Fact]
        public void MemberRegistersLogsInAndOutAndWrongPasswordIsRefused()
        {
            string name = Shop.Unique("m");
            Site site = Shop.Register(name);
            site.Get("MemberCenter.aspx");
            Assert.Contains(name, site.Html);

            Site again = new Site();
            again.Get("MemberRegister.aspx");
            string form = again.Html;
            again.Get("image.aspx?type=3");
            again.Html = form;
            again.Submit("btnRegister", new Dictionary<string, string> {
                { "txtName", name }, { "txtPassword", "other123" }, { "txtPassword2", "other123" }, { "txtEmail", "x" + name + "@example.com" }, { "registercode", again.Cookie("RegisterCode") } });
            Assert.Contains("会员名已存在", again.Html);
            Assert.Equal(1, System.Convert.ToInt32(Site.Scalar("SELECT COUNT(*) FROM Member WHERE Name = @n", new System.Data.SqlClient.SqlParameter("@n", name))));

            Site member = Shop.Login(name, "pass1234");
            Assert.Contains("/index.html", member.Html);
            member.Get("MemberCenter.aspx");
            Assert.EndsWith("MemberCenter.aspx", member.Url);
            Assert.Contains(name, member.Html);

            member.Get("Logout.aspx");
            member.Get("MemberCenter.aspx");
            Assert.Contains("Login.aspx", member.Url);
            Assert.DoesNotContain(name, member.Html);

            Site stranger = Shop.Login(name, "wrong");
            Assert.Contains("用户名或密码错误", stranger.Html);
            stranger.Get("MemberCenter.aspx");
            Assert.DoesNotContain(name, stranger.Html);
        }

        [Fact]
        public void LostPasswordMailsTheResetLinkOnlyForTheMembersOwnEmail()
        {
            Site admin = Shop.SignIn();
            admin.Get("Manage/Email.aspx?type=2");
            admin.PostBack(new Dictionary<string, string> { { "ftbContent", "Dear [Name], reset: [link] before [ExpireDate]" }, { "btnSave", "btnSave" } });

            string name = Shop.Unique("lp");
            Shop.Register(name);
            Site site = new Site();
            Assert.Contains("用户名与邮箱不匹配", LostPassword(site, name, "other@example.com"));
            Assert.Contains("发送成功", LostPassword(site, name, name + "@example.com"));

            string dir = "/tmp/meltaro/mail";
            string mail = Directory.GetFiles(dir, "*.eml").Select(File.ReadAllText)
                .FirstOrDefault(m => m.Contains("To: <" + name + "@example.com>") && m.Contains("Resetpassword.aspx"));
            Assert.NotNull(mail);
            Assert.Contains("Dear " + name, mail);
        }

        private static string LostPassword(Site site, string name, string email)
        {
            site.Get("MemberLostpass.aspx");
            string html = site.Html, url = site.Url;
            site.Get("image.aspx?type=5");
            site.Html = html; site.Url = url;
            return site.PostBack(new Dictionary<string, string> {
                { "txtAccount", name }, { "txtEmail", email }, { "txtLogincode", site.Cookie("LossPassCode") }, { "btnSend", "btnSend" } });
        }

        [Fact]
        public void ProfileAndAddressEditsAreSaved()
        {
            string name = Shop.Unique("pf");
            Site site = Shop.Register(name);
            Site.Scalar("UPDATE Member SET Spending = 25 WHERE Name = '" + name + "'"); // spent after signing in
            site.Get("MyInfo.aspx");
            site.PostBack(new Dictionary<string, string> {
                { "txtEmail", name + "@new.example.org" }, { "txtRealName", "Real " + name }, { "txtPhone", "021-555" }, { "txtMobile", "13912345678" },
                { "rblSex", "1" }, { "txtBirthday", "1990-05-06" }, { "ddlTopAreas", "0" }, { "txtAddress", "9 Home St" }, { "txtPostCode", "200000" },
                { "btnRegister", "btnRegister" } });
            Assert.Equal(25m, System.Convert.ToDecimal(Site.Scalar("SELECT Spending FROM Member WHERE Name = '" + name + "'")));
            site.Get("MyInfo.aspx");
            Assert.Contains("Real " + name, site.Html);
            Assert.Contains(name + "@new.example.org", site.Html);
            Assert.Contains("9 Home St", site.Html);

            site.PostBack(new Dictionary<string, string> {
                { "txtEmail", "not-an-address" }, { "txtRealName", "Other" }, { "rblSex", "1" }, { "txtBirthday", "1990-05-06" }, { "ddlTopAreas", "0" }, { "btnRegister", "btnRegister" } });
            Assert.Contains("电子邮件地址错误", site.Html);
            site.Get("MyInfo.aspx");
            Assert.Contains("Real " + name, site.Html);

            var address = new Dictionary<string, string> {
                { "txtRName", "Addr " + name }, { "txtRAddress", "5 Side Rd, Flat 2" }, { "txtREmail", "a@example.com" }, { "txtRMobile", "13700000000" },
                { "txtRPhone", "0" }, { "txtRPostalcode", "300000" }, { "ddlTopAreas", "0" }, { "ddlSubAreas", "0" }, { "ddlThirdAreas", "0" }, { "btnSubmit", "btnSubmit" } };
            site.Get("MyAddresses.aspx");
            site.PostBack(address);
            site.Get("MyAddresses.aspx");
            Assert.Contains("Addr " + name, site.Html);
            string edit = System.Text.RegularExpressions.Regex.Match(site.Html, "MyAddresses.aspx\\?action=update&amp;receiverID=\\d+").Value.Replace("&amp;", "&");
            site.Get(edit);
            Assert.Equal("5 Side Rd, Flat 2", site.Field("txtRAddress"));
            Site other = Shop.Register(Shop.Unique("o"));
            Assert.DoesNotContain("5 Side Rd", other.Get(edit)); // another member is sent back to their own list
            address["txtRName"] = "Moved " + name;
            address["txtRAddress"] = "7 New Rd";
            site.PostBack(address);
            site.Get("MyAddresses.aspx");
            Assert.Contains("Moved " + name, site.Html);
            Assert.Contains("7 New Rd", site.Html);
            Assert.DoesNotContain("Addr " + name, site.Html);

            // another member can neither take the address over nor delete it; its own member deletes it
            var taken = Site.FormFields(other.Get("MyAddresses.aspx")).ToDictionary(f => f.Key, f => f.Value);
            foreach (var field in address) taken[field.Key] = field.Value;
            taken["txtRName"] = "Taken " + name;
            other.Post(edit, taken);
            other.Get(edit.Replace("action=update", "action=delete"));
            Assert.Contains("Moved " + name, site.Get("MyAddresses.aspx"));
            site.Get(edit.Replace("action=update", "action=delete"));
            Assert.DoesNotContain("Moved " + name, site.Get("MyAddresses.aspx"));
        }
    }
}
