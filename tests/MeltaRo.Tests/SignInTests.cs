using System;
using System.Data.SqlClient;
using System.Net;
using System.Text.RegularExpressions;
using Xunit;

namespace MeltaRo.Tests
{
    /// <summary>Sign-in through other sites (/TPLogin), answered by the sign-in sites' stand-in (stubs/SignInSites) that web.config's defaultProxy names.</summary>
    public class SignInTests
    {
        /// <summary>Comes back from the site with the code; returns the member's name that the member centre then shows, or null when it sends to the login.</summary>
        private static string Callback(Site site, string page, string query, string code)
        {
            if (page == "taobao.aspx") query += "&state=" + Start(site, page);
            site.Get("TPLogin/" + page + "?" + query);
            site.Get("MemberCenter.aspx");
            if (new Uri(site.Url).AbsolutePath != "/MemberCenter.aspx") return null;
            string name = (string)Site.Scalar("SELECT Name FROM Member WHERE Realname = @n", new SqlParameter("@n", code));
            Assert.Contains(name, site.Html);
            return name;
        }

        /// <summary>Starts the sign-in at the page as the visitor does (the site it sends the browser to is out of reach); returns the state that it sent along.</summary>
        private static string Start(Site site, string page)
        {
            try { site.Get("TPLogin/" + page); } catch (WebException) { }
            var start = (HttpWebRequest)WebRequest.Create(Site.Root + "TPLogin/" + page);
            start.AllowAutoRedirect = false;
            start.Headers[HttpRequestHeader.Cookie] = "ASP.NET_SessionId=" + site.Cookie("ASP.NET_SessionId");
            using (var resp = (HttpWebResponse)start.GetResponse())
                return Regex.Match(resp.Headers["Location"] ?? "", "[?&]state=([^&]*)").Groups[1].Value;
        }

        [Fact]
        public void TaobaoAndNeteaseCodesSignInTheMemberTheyName()
        {
            string first = Shop.Unique("tb"), second = Shop.Unique("tb");
            string member = Callback(new Site(), "taobao.aspx", "code=" + first, first);
            Assert.StartsWith("tb_", member);
            Assert.Equal(member, Callback(new Site(), "taobao.aspx", "code=" + first, first));
            string other = Callback(new Site(), "taobao.aspx", "code=" + second, second);
            Assert.StartsWith("tb_", other);
            Assert.NotEqual(member, other);
            Assert.Equal(1, Convert.ToInt32(Site.Scalar("SELECT COUNT(*) FROM Member WHERE Name = @n", new SqlParameter("@n", member))));

            // NetEase (OAuth 1.0): the first visit keeps the request token's secret in the session and sends the browser to reg.163.com,
            // which this machine can't reach; the browser comes back with the token the user authorized there.
            var visitor = new Site();
            try { visitor.Get("TPLogin/WY.aspx"); } catch (WebException) { }
            string code = Shop.Unique("wy");
            Assert.StartsWith("wy_", Callback(visitor, "WY.aspx", "oauth_token=" + code, code));
        }

        [Fact]
        public void RefusedCodeSignsNobodyIn()
        {
            string code = "bad" + Shop.Unique("tb");
            Assert.Null(Callback(new Site(), "taobao.aspx", "code=" + code, code));
            Assert.Null(Site.Scalar("SELECT Name FROM Member WHERE Realname = @n", new SqlParameter("@n", code)));
        }
    }
}
