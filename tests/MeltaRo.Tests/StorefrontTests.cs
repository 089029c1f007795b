using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace MeltaRo.Tests
{
    public class StorefrontTests
    {
        [Fact]
        public void HomePageIsServed()
        {
            var site = new Site();
            site.Get("");
            Assert.Equal(200, site.Status);
            Assert.Contains("__VIEWSTATE", site.Html);
        }

        [Fact]
        public void ProductAddedInBackOfficeShowsOnHomeCategoryDetailAndSearch()
        {
            var p = Shopper.AddProduct(100m, 50, audit: false);
            var site = new Site();
            site.Get("List.aspx?CatID=" + p.CategoryId);
            Assert.DoesNotContain(p.Name, site.Html);          // not audited yet: not for sale

            Shopper.Audit(p.Id);
            site.Get("");
            Assert.Contains("product-" + p.Id + ".html", site.Html);
            site.Get("List.aspx?CatID=" + p.CategoryId);
            Assert.Equal(200, site.Status);
            Assert.Contains(p.Name, site.Html);
            Assert.Contains("共 1 款商品", Shopper.Text(site.Html));
            site.Get("Show.aspx?PID=" + p.Id);
            Assert.Contains("<h1>" + p.Name + "</h1>", site.Html);
            Assert.Contains("100.00", site.Html);
            Assert.Contains("desc " + p.Name, site.Html);
            site.Get("Search.aspx?keyword=" + p.Name);
            Assert.Contains("product-" + p.Id + ".html", site.Html);
            Assert.DoesNotContain("No products.", site.Html);
        }

        [Fact]
        public void HtmlAddressesReachTheirPages()
        {
            var p = Shopper.AddProduct(80m, 10);
            var site = new Site();
            site.Get("product-" + p.Id + ".html");
            Assert.Contains("<h1>" + p.Name + "</h1>", site.Html);
            site.Get("Category-" + p.CategoryId + ".html");
            Assert.Contains("product-" + p.Id + ".html", site.Html);
            site.Get("index.html");
            Assert.Contains("action=\"/Default.aspx\"", site.Html);
            site.Get("Register.html");
            Assert.Contains("registercode", site.Html);
            site.Get("Login.html");
            Assert.Contains("txtUserName", site.Html);
        }
    }

    /// <summary>Steps of the shop's own pages that several storefront tests take: a product through the back office, a member through the storefront.</summary>
    public static class Shopper
    {
        public class Product { public int Id; public int CategoryId; public string Name; }

        public static string Unique(string prefix)
        {
            return prefix + Guid.NewGuid().ToString("N").Substring(0, 10);
        }

        /// <summary>A category and a product in it (Manage/CategoryAdd, ProductAdd_Step2), audited unless told.</summary>
        public static Product AddProduct(decimal price, int stock, bool audit = true)
        {
            var p = new Product { Name = Unique("Pdt") };
            string cat = Unique("Cat");
            Site admin = BackOfficeTests.SignIn();
            admin.Get("Manage/CategoryAdd.aspx");
            admin.PostBack(new Dictionary<string, string> {
                { "txtName", cat }, { "ddlCategory", "0" }, { "ddlPdtType", "0" }, { "ddlNewsCat", "0" }, { "txtProductPageSize", "20" },
                { "ynInBar", "1" }, { "ynInNav", "1" }, { "txtScoreRate", "1" }, { "btnSave", "btnSave" } });
            p.CategoryId = Convert.ToInt32(Site.Scalar("SELECT CategoryID FROM Category WHERE Name = @n", new SqlParameter("@n", cat)));
            object no = Site.Scalar("SELECT CategoryNo FROM Category WHERE Name = @n", new SqlParameter("@n", cat));
            admin.Get("Manage/ProductAdd_Step2.aspx?catid=" + no);
            admin.PostBack(new Dictionary<string, string> {
                { "txtName", p.Name }, { "txtSubName", "short" }, { "txtProductNo", Unique("PN") }, { "ddlBrand", "0" }, { "txtUnit", "件" }, { "txtWeight", "1" },
                { "txtMarketPrice", (price + 20).ToString() }, { "txtMemberPrice", price.ToString() }, { "txtStorage", stock.ToString() }, { "txtScoreRate", "1" },
                { "txtScore", "0" }, { "txtUseScore", "0" }, { "txtMin", "1" }, { "txtMininum", "0" }, { "cbxForSale", "on" }, { "cbxCanReview", "on" },
                { "ftbContent", "desc " + p.Name }, { "btnSave", "保存" } });
            Assert.Contains("添加成功", admin.Html);
            p.Id = Convert.ToInt32(Site.Scalar("SELECT ProductID FROM Product WHERE ProductName = @n", new SqlParameter("@n", p.Name)));
            if (audit) Audit(p.Id);
            return p;
        }

        public static void Audit(int productId)
        {
            BackOfficeTests.SignIn().Get("Manage/Actions.aspx?Action=ChangeProductStatus&pid=" + productId + "&Status=1");
        }

        /// <summary>Registers a member through MemberRegister.aspx with the captcha the image page set; the site stays signed in as the member.</summary>
        public static Site Register(string name, string password = "pass1234")
        {
            var site = new Site();
            site.Get("MemberRegister.aspx");
            string html = site.Html, url = site.Url;
            site.Get("image.aspx?type=3");
            site.Html = html; site.Url = url;
            site.PostBack(new Dictionary<string, string> {
                { "txtName", name }, { "txtPassword", password }, { "txtPassword2", password }, { "txtEmail", name + "@example.com" },
                { "registercode", Cookie(site, "RegisterCode") }, { "btnRegister", "btnRegister" } });
            Assert.Contains("注册成功", site.Html);
            return site;
        }

        /// <summary>Signs a member in through Login.aspx (captcha from the image page).</summary>
        public static Site Login(string name, string password)
        {
            var site = new Site();
            site.Get("Login.aspx");
            string html = site.Html, url = site.Url;
            site.Get("image.aspx?type=1");
            site.Html = html; site.Url = url;
            Submit(site, new Dictionary<string, string> {
                { "txtUserName", name }, { "txtPass", password }, { "logincode", Cookie(site, "LoginCode") }, { "ddlKeepLogin", "0" }, { "btnLogin", "btnLogin" } });
            return site;
        }

        /// <summary>A cookie the site set (a captcha's value).</summary>
        public static string Cookie(Site site, string name)
        {
            var jar = (CookieContainer)typeof(Site).GetField("cookies", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(site);
            return jar.GetCookies(new Uri(Site.Root))[name]?.Value;
        }

        /// <summary>
        /// Posts the last page's form back as a browser does where Site.PostBack does not: with the page as Referer
        /// (Login.aspx reads Request.UrlReferrer) and as multipart/form-data, with empty file parts, where the form says so.
        /// </summary>
        public static string Submit(Site site, IDictionary<string, string> fields)
        {
            var form = new Dictionary<string, string>();
            foreach (Match m in Regex.Matches(site.Html, "<input[^>]*type=\"hidden\"[^>]*>", RegexOptions.IgnoreCase))
            {
                string n = Attr(m.Value, "name");
                if (n != null) form[n] = WebUtility.HtmlDecode(Attr(m.Value, "value") ?? "");
            }
            foreach (var f in fields) form[f.Key] = f.Value;
            Match tag = Regex.Match(site.Html, "<form[^>]*>", RegexOptions.IgnoreCase);
            string action = Attr(tag.Value, "action") ?? "";
            bool multipart = (Attr(tag.Value, "enctype") ?? "").ToLower() == "multipart/form-data";
            string target = action.Length == 0 ? site.Url : new Uri(new Uri(site.Url), WebUtility.HtmlDecode(action)).ToString();
            var jar = (CookieContainer)typeof(Site).GetField("cookies", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(site);
            var req = (HttpWebRequest)WebRequest.Create(target);
            req.CookieContainer = jar;
            req.Referer = site.Url;
            req.Method = "POST";
            req.Timeout = 300000;
            var body = new StringBuilder();
            if (multipart)
            {
                string b = "----sf" + Guid.NewGuid().ToString("N");
                req.ContentType = "multipart/form-data; boundary=" + b;
                foreach (var f in form)
                    body.Append("--").Append(b).Append("\r\nContent-Disposition: form-data; name=\"").Append(f.Key).Append("\"\r\n\r\n").Append(f.Value).Append("\r\n");
                foreach (Match m in Regex.Matches(site.Html, "<input[^>]*type=\"file\"[^>]*>", RegexOptions.IgnoreCase))
                    body.Append("--").Append(b).Append("\r\nContent-Disposition: form-data; name=\"").Append(Attr(m.Value, "name")).Append("\"; filename=\"\"\r\nContent-Type: application/octet-stream\r\n\r\n\r\n");
                body.Append("--").Append(b).Append("--\r\n");
            }
            else
            {
                req.ContentType = "application/x-www-form-urlencoded";
                foreach (var f in form)
                    body.Append(body.Length == 0 ? "" : "&").Append(Uri.EscapeDataString(f.Key)).Append('=').Append(Uri.EscapeDataString(f.Value ?? ""));
            }
            byte[] data = Encoding.UTF8.GetBytes(body.ToString());
            using (var s = req.GetRequestStream()) s.Write(data, 0, data.Length);
            HttpWebResponse resp;
            try { resp = (HttpWebResponse)req.GetResponse(); }
            catch (WebException e) when (e.Response != null) { resp = (HttpWebResponse)e.Response; }
            using (resp)
            using (var r = new StreamReader(resp.GetResponseStream(), Encoding.UTF8))
            {
                site.Status = (int)resp.StatusCode;
                site.Url = resp.ResponseUri.ToString();
                site.Html = r.ReadToEnd();
            }
            return site.Html;
        }

        private static string Attr(string tag, string name)
        {
            Match m = Regex.Match(tag, "\\b" + name + "=\"([^\"]*)\"", RegexOptions.IgnoreCase);
            return m.Success ? m.Groups[1].Value : null;
        }

        /// <summary>The page's text without tags, scripts and repeated blanks.</summary>
        public static string Text(string html)
        {
            string t = Regex.Replace(html, "(?s)<script.*?</script>|<[^>]+>", " ");
            return Regex.Replace(WebUtility.HtmlDecode(t), "\\s+", " ");
        }
    }
}
