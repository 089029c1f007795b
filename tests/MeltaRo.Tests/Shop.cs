using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Net;
using System.Text.RegularExpressions;
using Xunit;

namespace MeltaRo.Tests
{
    /// <summary>Steps of the shop's own pages that several tests take: signing in, a product through the back office, a member, an order.</summary>
    public static class Shop
    {
        public class Product { public int Id; public int CategoryId; public string Name; public string Category; }

        public static string Unique(string prefix)
        {
            return prefix + Guid.NewGuid().ToString("N").Substring(0, 10);
        }

        /// <summary>Signs in to the back office (by default as the first administrator that setup3.sql ships, admin / admin888).</summary>
        public static Site SignIn(string name = "admin", string password = "admin888")
        {
            var site = new Site();
            site.Get("AdminLogin.aspx");
            site.PostBack(new Dictionary<string, string> {
                { "txtName", name }, { "txtPass", password }, { "logincode", "" }, { "ddlKeepLogin", "0" }, { "btnLogin", "login" } });
            return site;
        }

        /// <summary>A shown, active top category and an on-sale product in it (Manage/CategoryAdd, ProductAdd_Step2), audited unless told.</summary>
        public static Product AddProduct(Site admin, decimal price = 15m, int stock = 100, bool audit = true)
        {
            var p = new Product { Name = Unique("Pdt"), Category = Unique("Cat") };
            admin.Get("Manage/CategoryAdd.aspx");
            admin.Submit("btnSave", new Dictionary<string, string> {
                { "txtName", p.Category }, { "ddlCategory", "0" }, { "ddlPdtType", "0" }, { "ddlNewsCat", "0" }, { "txtProductPageSize", "20" },
                { "ynInBar", "1" }, { "ynInNav", "1" }, { "txtScoreRate", "1" } });
            p.CategoryId = Convert.ToInt32(Site.Scalar("SELECT CategoryID FROM Category WHERE Name = @n", new SqlParameter("@n", p.Category)));
            string catNo = Convert.ToString(Site.Scalar("SELECT CategoryNo FROM Category WHERE CategoryID = " + p.CategoryId));
            admin.Get("Manage/Actions.aspx?Action=ChangeCatActive&CatID=" + p.CategoryId + "&Status=false");
            admin.Get("Manage/Actions.aspx?Action=ChangeIsShow&CatID=" + p.CategoryId + "&Status=false");
            admin.Get("Manage/ProductAdd_Step2.aspx?catid=" + catNo);
            admin.Submit("btnSave", new Dictionary<string, string> {
                { "txtName", p.Name }, { "txtSubName", "short" }, { "txtProductNo", Unique("PN") }, { "ddlBrand", "0" }, { "txtUnit", "件" }, { "txtWeight", "1" },
                { "txtMarketPrice", (price + 20).ToString() }, { "txtMemberPrice", price.ToString() }, { "txtStorage", stock.ToString() }, { "txtScoreRate", "1" },
                { "txtScore", "0" }, { "txtUseScore", "0" }, { "txtMin", "1" }, { "txtMininum", "0" }, { "cbxForSale", "on" }, { "cbxCanReview", "on" },
                { "ftbContent", "desc " + p.Name } });
            Assert.Contains("添加成功", admin.Html);
            p.Id = Convert.ToInt32(Site.Scalar("SELECT ProductID FROM Product WHERE ProductName = @n", new SqlParameter("@n", p.Name)));
            if (audit) Audit(admin, p.Id);
            return p;
        }

        /// <summary>Passes the product's audit (puts it on sale); returns the back office's answer.</summary>
        public static string Audit(Site admin, int productId)
        {
            return admin.Get("Manage/Actions.aspx?Action=ChangeProductStatus&pid=" + productId + "&Status=1");
        }

        /// <summary>
        /// Registers a member through the page's register form (MemberRegister.aspx, or Login.aspx's) with the captcha
        /// the image page set; the site (a new one unless given) stays signed in as the member.
        /// </summary>
        public static Site Register(string name, string page = "MemberRegister.aspx", Site site = null)
        {
            site = TryRegister(name, "pass1234", page, site);
            Assert.Contains("注册成功", site.Html);
            return site;
        }

        /// <summary>Submits the page's register form as Register does, with this confirmation of the password pass1234.</summary>
        public static Site TryRegister(string name, string password2, string page = "MemberRegister.aspx", Site site = null)
        {
            site = site ?? new Site();
            site.Get(page);
            string html = site.Html, url = site.Url;
            site.Get("image.aspx?type=3");
            site.Html = html; site.Url = url;
            site.Submit("btnRegister", new Dictionary<string, string> {
                { "txtName", name }, { "txtPassword", "pass1234" }, { "txtPassword2", password2 }, { "txtEmail", name + "@example.com" },
                { "registercode", site.Cookie("RegisterCode") } });
            return site;
        }

        /// <summary>Signs a member in through Login.aspx (captcha from the image page), with the page's other boxes as given.</summary>
        public static Site Login(string name, string password, IDictionary<string, string> otherFields = null)
        {
            var site = new Site();
            site.Get("Login.aspx");
            string html = site.Html, url = site.Url;
            site.Get("image.aspx?type=1");
            site.Html = html; site.Url = url;
            var fields = new Dictionary<string, string> {
                { "txtUserName", name }, { "txtPass", password }, { "logincode", site.Cookie("LoginCode") }, { "ddlKeepLogin", "0" }, { "btnLogin", "btnLogin" } };
            if (otherFields != null) foreach (var f in otherFields) fields[f.Key] = f.Value;
            site.PostBack(fields);
            return site;
        }

        /// <summary>A new member, registered on the storefront's login page, with the product in the cart.</summary>
        public static Site Member(int pid)
        {
            var shopper = new Site();
            shopper.Get("product-" + pid + ".html");
            Match add = Regex.Match(shopper.Html, "mycart\\.aspx\\?pid=" + pid + "&amp;gid=\\d+&amp;qty=1");
            Assert.True(add.Success, "no AddtoCart link on product-" + pid + ".html");
            shopper.Get(WebUtility.HtmlDecode(add.Value));
            return Register(Unique("m"), "Login.aspx", shopper);
        }

        /// <summary>Checks the cart out with the given payment and shipping (the first unless told); returns the order's id.</summary>
        public static int PlaceOrder(Site shopper, string payment, string shipping = "1", int sid = 0, bool useAdvancePayment = false)
        {
            shopper.Get("Checkout.aspx?sid=" + sid);
            var form = new Dictionary<string, string> {
                { "Shipping", shipping }, { "rbPayType", payment }, { "txtRName", "Receiver" }, { "txtRMobile", "13800000000" }, { "txtRPhone", "010-1234567" },
                { "txtRAddress", "Road 1" }, { "txtREmail", "r@example.com" }, { "txtRPostalcode", "100000" } };
            if (useAdvancePayment) form["cbAdvPay"] = "1";
            shopper.Submit("btnSave", form);
            Match m = Regex.Match(shopper.Html, "CheckoutSucc.aspx\\?OrderID=(\\d+)");
            Assert.True(m.Success, shopper.Html);
            return int.Parse(m.Groups[1].Value);
        }

        /// <summary>The order's state as the back office's order page heads it ("[未付款]").</summary>
        public static string OrderState(Site admin, int orderId)
        {
            admin.Get("Manage/OrderModify.aspx?OrderID=" + orderId);
            return Regex.Match(admin.Html, "订单处理\\s*(?:<[^>]*>\\s*)*\\[([^\\]]*)\\]").Groups[1].Value;
        }

        /// <summary>The page's text without tags, scripts and repeated blanks.</summary>
        public static string Text(string html)
        {
            string t = Regex.Replace(html, "(?s)<script.*?</script>|<[^>]+>", " ");
            return Regex.Replace(WebUtility.HtmlDecode(t), "\\s+", " ");
        }
    }
}
