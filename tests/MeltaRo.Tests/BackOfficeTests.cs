using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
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

        [Fact]
        public void CategoryAndProductAddedInBackOfficeShowOnStorefrontOnceAudited()
        {
            Site admin = SignIn();
            string cat = Shop.Unique("Cat"), name = Shop.Unique("Pdt");
            int pid = Shop.AddProduct(admin, cat, name, audit: false);

            var shopper = new Site();
            shopper.Get("product-" + pid + ".html");
            Assert.Contains("商品不存在", shopper.Html);

            admin.Get("Manage/Actions.aspx?Action=ChangeProductStatus&pid=" + pid + "&Status=1");
            Assert.Equal("0", admin.Html.Trim());
            shopper.Get("product-" + pid + ".html");
            Assert.Contains(name, shopper.Html);
            Assert.Contains(cat, shopper.Html);
            Assert.Contains("mycart.aspx?pid=" + pid, shopper.Html);
        }

        [Fact]
        public void OrderIsPaidConfirmedSentReceivedCompletedOrCancelled()
        {
            Site admin = SignIn();
            int pid = Shop.AddProduct(admin, Shop.Unique("Cat"), Shop.Unique("Pdt"));
            int oid = Shop.PlaceOrder(Shop.Member(pid), "2"); // 银行汇款: paid before it is sent
            string page = "Manage/OrderModify.aspx?OrderID=" + oid;

            Assert.Equal("未付款", Shop.OrderState(admin, oid));
            admin.Get(page);
            Shop.Submit(admin, "btnReceive", new Dictionary<string, string> { { "txtReceiveReceiverName", "Payer" } });
            Assert.Contains("已确认收款成功", admin.Html);
            Assert.Equal("已付款", Shop.OrderState(admin, oid));
            Shop.Submit(admin, "btnConfirm", new Dictionary<string, string> { { "confirmRemark", "ok" } });
            Assert.Equal("已确认", Shop.OrderState(admin, oid));
            // orderQuantity is summed by the page's script in a browser.
            Shop.Submit(admin, "btnSend", new Dictionary<string, string> { { "txtTransNum", "T123" }, { "orderQuantity", "1" } });
            Assert.Contains("发货成功", admin.Html);
            Assert.Equal("已发货", Shop.OrderState(admin, oid));
            Assert.Equal("ok", admin.Get("Manage/OrderModify.aspx?type=1&Action=ConfirmReceived&oid=" + oid).Trim());
            Assert.Equal("ok", admin.Get("Manage/OrderModify.aspx?type=1&Action=OrderComplete&oid=" + oid).Trim());
            Assert.Equal("交易完成", Shop.OrderState(admin, oid));

            int other = Shop.PlaceOrder(Shop.Member(pid), "2");
            admin.Get("Manage/OrderModify.aspx?OrderID=" + other);
            Shop.Submit(admin, "btnCancel", new Dictionary<string, string> { { "cancelRemark", "no" } });
            Assert.Equal("交易取消", Shop.OrderState(admin, other));
        }

        [Fact]
        public void ManagerOfRoleWithoutPermissionIsRefused()
        {
            Site admin = SignIn();
            string role = Shop.Unique("Role"), account = Shop.Unique("mgr");
            admin.Get("Manage/Role.aspx?Action=Add");
            Shop.Submit(admin, "btnSave", new Dictionary<string, string> { { "txtRoleName", role }, { "txtRemark", "test" } });
            string roleId = Regex.Match(admin.Get("Manage/Manager.aspx?Action=Add"), "<option value=\"(\\d+)\">" + role + "</option>").Groups[1].Value;
            admin.Get("Manage/RolePermission.aspx?roleid=" + roleId);
            Shop.Submit(admin, "btnSave", new Dictionary<string, string> { { "cbxOrderView", "on" } });
            Assert.Contains("操作成功", admin.Html);
            admin.Get("Manage/Manager.aspx?Action=Add");
            Shop.Submit(admin, "btnSave", new Dictionary<string, string> {
                { "txtAccount", account }, { "txtRealName", account }, { "txtPassword", "pw12345" }, { "ddlRole", roleId } });

            var manager = new Site();
            manager.Get("AdminLogin.aspx");
            manager.PostBack(new Dictionary<string, string> {
                { "txtName", account }, { "txtPass", "pw12345" }, { "logincode", "" }, { "ddlKeepLogin", "0" }, { "btnLogin", "login" } });
            manager.Get("Manage/OrderList.aspx");
            Assert.Contains("订单列表", manager.Html);
            Assert.DoesNotContain("您没有此权限", manager.Html);
            manager.Get("Manage/CategoryAdd.aspx");
            Assert.Contains("您没有此权限", manager.Html);
            manager.Get("Manage/Manager.aspx?Action=Manage");
            Assert.Contains("您没有此权限", manager.Html);
        }

        [Fact]
        public void SettingsAreSavedAndReadBack()
        {
            Site admin = SignIn();
            string phone = "010-" + new Random().Next(1000000, 9999999);
            admin.Get("Manage/SystemConfig.aspx");
            Shop.Submit(admin, "btnSave", new Dictionary<string, string> { { "txtPhone", phone } });
            Assert.Equal(200, admin.Status);
            admin.Get("Manage/SystemConfig.aspx");
            Assert.Equal(phone, Shop.Field(admin.Html, "txtPhone"));
        }

        [Fact]
        public void NewsPassedShowsOnStorefrontAndRejectedDoesNot()
        {
            Site admin = SignIn();
            string cat = Shop.Unique("NewsCat"), passed = Shop.Unique("News"), rejected = Shop.Unique("News");
            admin.Get("Manage/NewsCategory.aspx?Action=Add");
            Shop.Submit(admin, "btnSave", new Dictionary<string, string> { { "txtCategoryName", cat }, { "txtCategoryDesc", "d" }, { "cbxActive", "on" } });
            string catId = Regex.Match(admin.Get("Manage/NewsAdd.aspx"), "<option value=\"(\\d+)\">[^<]*" + cat + "</option>").Groups[1].Value;
            Shop.Submit(admin, "btnSave", new Dictionary<string, string> {
                { "txtTitle", passed }, { "ftbContent", "Body " + passed }, { "rblPass", "1" }, { "ddlNewsCategories", catId } });
            admin.Get("Manage/NewsAdd.aspx");
            Shop.Submit(admin, "btnSave", new Dictionary<string, string> {
                { "txtTitle", rejected }, { "ftbContent", "Body " + rejected }, { "rblPass", "2" }, { "ddlNewsCategories", catId } });

            var reader = new Site();
            reader.Get("NewsCat-" + catId + ".html");
            Assert.Contains(passed, reader.Html);
            Assert.DoesNotContain(rejected, reader.Html);
            string newsId = Regex.Match(reader.Html, "News-(\\d+)\\.html[^<]*>[^<]*" + passed).Groups[1].Value;
            reader.Get("News-" + newsId + ".html");
            Assert.Contains("Body " + passed, reader.Html);
        }

        [Fact]
        public void LicenceGatedPagesAnswerUnlicensed()
        {
            Site admin = SignIn();
            foreach (string page in new[] { "Manage/Number.aspx", "Manage/NewTGProduct.aspx", "Manage/AgencyFinance.aspx" })
            {
                admin.Get(page);
                Assert.Contains("未授权", admin.Html);
            }
        }
    }

    /// <summary>
    /// What a browser adds to Site: a whole form posted back (text boxes, lists, ticked boxes,
    /// multipart when the form says so), the cookies a page sets, and the shop's rows made through its pages.
    /// </summary>
    public static class Shop
    {
        public static string Unique(string prefix)
        {
            return prefix + Guid.NewGuid().ToString("N").Substring(0, 10);
        }

        public static string Cookie(Site site, string name)
        {
            var jar = (CookieContainer)typeof(Site).GetField("cookies", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(site);
            Cookie c = jar.GetCookies(new Uri(Site.Root))[name];
            return c == null ? null : c.Value;
        }

        public static string Field(string html, string name)
        {
            foreach (var f in FormFields(html)) if (f.Key == name) return f.Value;
            return null;
        }

        private static string Attr(string tag, string name)
        {
            Match m = Regex.Match(tag, "\\s" + name + "=\"([^\"]*)\"", RegexOptions.IgnoreCase);
            return m.Success ? WebUtility.HtmlDecode(m.Groups[1].Value) : null;
        }

        /// <summary>The fields a browser sends for the page's form, submit buttons and files left out.</summary>
        public static List<KeyValuePair<string, string>> FormFields(string html)
        {
            var fields = new List<KeyValuePair<string, string>>();
            string pattern = "<input\\b[^>]*>|<select\\b[^>]*>.*?</select>|<textarea\\b[^>]*>.*?</textarea>";
            foreach (Match m in Regex.Matches(html, pattern, RegexOptions.IgnoreCase | RegexOptions.Singleline))
            {
                string tag = Regex.Match(m.Value, "^<[^>]*>").Value, name = Attr(tag, "name");
                if (name == null) continue;
                if (m.Value.StartsWith("<select", StringComparison.OrdinalIgnoreCase))
                {
                    MatchCollection opts = Regex.Matches(m.Value, "<option\\b[^>]*>", RegexOptions.IgnoreCase);
                    string value = null;
                    foreach (Match o in opts)
                        if (o.Value.IndexOf("selected", StringComparison.OrdinalIgnoreCase) >= 0) { value = Attr(o.Value, "value"); break; }
                    if (value == null && opts.Count > 0) value = Attr(opts[0].Value, "value");
                    if (value != null) fields.Add(new KeyValuePair<string, string>(name, value));
                }
                else if (m.Value.StartsWith("<textarea", StringComparison.OrdinalIgnoreCase))
                    fields.Add(new KeyValuePair<string, string>(name, WebUtility.HtmlDecode(Regex.Match(m.Value, ">(.*)</textarea>", RegexOptions.Singleline | RegexOptions.IgnoreCase).Groups[1].Value)));
                else
                {
                    string type = (Attr(tag, "type") ?? "text").ToLowerInvariant();
                    if (type == "submit" || type == "button" || type == "image" || type == "reset" || type == "file") continue;
                    if ((type == "checkbox" || type == "radio") && tag.IndexOf("checked", StringComparison.OrdinalIgnoreCase) < 0) continue;
                    fields.Add(new KeyValuePair<string, string>(name, Attr(tag, "value") ?? (type == "checkbox" || type == "radio" ? "on" : "")));
                }
            }
            return fields;
        }

        /// <summary>Posts the last page's form with these values and the named button, as a browser does.</summary>
        public static string Submit(Site site, string button, IDictionary<string, string> values)
        {
            var form = new Dictionary<string, string>();
            foreach (var f in FormFields(site.Html)) if (!form.ContainsKey(f.Key)) form[f.Key] = f.Value;
            foreach (var v in values) form[v.Key] = v.Value;
            form[button] = button;
            string formTag = Regex.Match(site.Html, "<form[^>]*>", RegexOptions.IgnoreCase).Value;
            string action = Attr(formTag, "action") ?? "";
            string target = new Uri(new Uri(site.Url), action).ToString();
            if ((Attr(formTag, "enctype") ?? "").StartsWith("multipart"))
            {
                var files = new List<string>();
                foreach (Match m in Regex.Matches(site.Html, "<input\\b[^>]*type=\"file\"[^>]*>", RegexOptions.IgnoreCase)) files.Add(Attr(m.Value, "name"));
                return PostMultipart(site, target, form, files);
            }
            return site.Post(target, form);
        }

        private static string PostMultipart(Site site, string url, Dictionary<string, string> form, List<string> files)
        {
            string boundary = "----" + Guid.NewGuid().ToString("N");
            var body = new StringBuilder();
            foreach (var f in form)
                body.Append("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + f.Key + "\"\r\n\r\n" + f.Value + "\r\n");
            foreach (string f in files)
                body.Append("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + f + "\"; filename=\"\"\r\nContent-Type: application/octet-stream\r\n\r\n\r\n");
            body.Append("--" + boundary + "--\r\n");
            var req = (HttpWebRequest)WebRequest.Create(url);
            req.CookieContainer = (CookieContainer)typeof(Site).GetField("cookies", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(site);
            req.Method = "POST";
            req.Timeout = 300000;
            req.ContentType = "multipart/form-data; boundary=" + boundary;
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

        /// <summary>A shown, active top category and an on-sale product in it (audited unless told), through the back office; returns the product's id.</summary>
        public static int AddProduct(Site admin, string category, string product, bool audit = true, string price = "15")
        {
            admin.Get("Manage/CategoryAdd.aspx");
            Submit(admin, "btnSave", new Dictionary<string, string> { { "txtName", category }, { "txtScoreRate", "1" } });
            var name = new System.Data.SqlClient.SqlParameter("@n", category);
            int catId = Convert.ToInt32(Site.Scalar("SELECT CategoryID FROM Category WHERE Name = @n", name));
            string catNo = Convert.ToString(Site.Scalar("SELECT CategoryNo FROM Category WHERE CategoryID = " + catId));
            admin.Get("Manage/Actions.aspx?Action=ChangeCatActive&CatID=" + catId + "&Status=false");
            admin.Get("Manage/Actions.aspx?Action=ChangeIsShow&CatID=" + catId + "&Status=false");
            admin.Get("Manage/ProductAdd_Step2.aspx?catid=" + catNo);
            Submit(admin, "btnSave", new Dictionary<string, string> {
                { "txtName", product }, { "txtProductNo", Unique("PN") }, { "txtWeight", "1" }, { "txtMarketPrice", "20" }, { "txtMemberPrice", price }, { "txtStorage", "100" }, { "cbxForSale", "on" } });
            Assert.Contains("添加成功", admin.Html);
            int pid = Convert.ToInt32(Site.Scalar("SELECT ProductID FROM Product WHERE ProductName = @n", new System.Data.SqlClient.SqlParameter("@n", product)));
            if (audit) admin.Get("Manage/Actions.aspx?Action=ChangeProductStatus&pid=" + pid + "&Status=1");
            return pid;
        }

        /// <summary>A new member, registered on the storefront's login page, with the product in the cart.</summary>
        public static Site Member(int pid)
        {
            var shopper = new Site();
            shopper.Get("product-" + pid + ".html");
            Match add = Regex.Match(shopper.Html, "mycart\\.aspx\\?pid=" + pid + "&amp;gid=\\d+&amp;qty=1");
            Assert.True(add.Success, "no AddtoCart link on product-" + pid + ".html");
            shopper.Get(WebUtility.HtmlDecode(add.Value));
            shopper.Get("image.aspx?type=3");
            string code = Cookie(shopper, "RegisterCode"), name = Unique("m");
            shopper.Get("Login.aspx");
            Submit(shopper, "btnRegister", new Dictionary<string, string> {
                { "txtName", name }, { "txtPassword", "pass123" }, { "txtPassword2", "pass123" }, { "txtEmail", name + "@example.com" }, { "registercode", code } });
            Assert.Contains("注册成功", shopper.Html);
            return shopper;
        }

        /// <summary>Checks the cart out with the given payment and the first shipping; returns the order's id.</summary>
        public static int PlaceOrder(Site shopper, string payment)
        {
            shopper.Get("Checkout.aspx?sid=0");
            Submit(shopper, "btnSave", new Dictionary<string, string> {
                { "Shipping", "1" }, { "rbPayType", payment }, { "txtRName", "Receiver" }, { "txtRMobile", "13800000000" }, { "txtRPhone", "010-1234567" },
                { "txtRAddress", "Road 1" }, { "txtREmail", "r@example.com" }, { "txtRPostalcode", "100000" } });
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
    }
}
