using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Xunit;

namespace MeltaRo.Tests
{
    /// <summary>The product page's goods and the cart it fills, the header's small cart, and the forms that confirm a password.</summary>
    public class ProductPageTests
    {
        [Fact]
        public void SmallCartShowsTheCartsCountAndTotal()
        {
            Site admin = Shop.SignIn();
            var shopper = new Site();
            foreach (var p in new[] { Shop.AddProduct(admin, 12.5m), Shop.AddProduct(admin, 14m) })
                AddToCart(shopper, p.Id);
            shopper.Get("Default.aspx");
            Assert.Contains("<span class=\"qty\">2</span> 件 <span class=\"total\">26.50</span>", shopper.Html);
        }

        [Fact]
        public void EachGoodsOfAProductGoesIntoTheCartAtItsOwnPrice()
        {
            Site admin = Shop.SignIn();
            var p = Shop.AddProduct(admin, 12.5m, audit: false);
            string red = Shop.Unique("R"), blue = Shop.Unique("B");
            admin.Get("Manage/ProductAdd_Step2.aspx?ProductID=" + p.Id);
            admin.Submit("btnSave", new Dictionary<string, string> {
                { "props", "1,2" }, { "propsname", "Red,Blue" }, { "propsdesc", "Red,Blue" }, { "price", "12.50,14.00" }, { "stock", "10,10" }, { "code", red + "," + blue } });
            Shop.Audit(admin, p.Id);

            var shopper = new Site();
            Assert.Equal(2, AddToCart(shopper, p.Id));
            shopper.Get("mycart.aspx");
            string cart = Shop.Text(shopper.Html);
            Assert.Contains(blue + " 14.00", cart);
            Assert.Contains(red + " 12.50", cart);
            Assert.Contains("items 2, total 26.50", cart);
        }

        [Fact]
        public void ProductInTheRecycleBinAnswersAsNotExisting()
        {
            Site admin = Shop.SignIn();
            var p = Shop.AddProduct(admin);
            admin.Get("Manage/Product.aspx?type=DeleteProduct&action=toRecycle&PIDs=" + p.Id);
            var visitor = new Site();
            visitor.Get("product-" + p.Id + ".html");
            Assert.Contains("商品不存在", visitor.Html);
            Assert.DoesNotContain("AddtoCart", visitor.Html);
        }

        [Fact]
        public void ProductNotOnSaleIsPreviewedByTheBackOfficeOnly()
        {
            Site admin = Shop.SignIn();
            var p = Shop.AddProduct(admin, audit: false);
            Assert.Contains("<h1>" + p.Name + "</h1>", admin.Get("Show.aspx?PID=" + p.Id + "&P=1"));
            Assert.DoesNotContain("<h1>" + p.Name + "</h1>", new Site().Get("Show.aspx?PID=" + p.Id + "&P=1"));
        }

        [Fact]
        public void TwoDifferentPasswordsAreRefusedByRegisterAndSupplierForms()
        {
            string name = Shop.Unique("m");
            Site site = Shop.TryRegister(name, "pass9999");
            Assert.DoesNotContain("注册成功", site.Html);
            Assert.Equal(0, Convert.ToInt32(Site.Scalar("SELECT COUNT(*) FROM Member WHERE Name = @n", new SqlParameter("@n", name))));

            Site admin = Shop.SignIn();
            string supplier = Shop.Unique("s");
            admin.Get("Manage/Supplier.aspx");
            admin.Submit("btnSave", new Dictionary<string, string> {
                { "txtName", supplier }, { "txtPassword", "sup123" }, { "txtPassword2", "sup999" }, { "txtRate", "0" }, { "ftbContent", "s" } });
            Assert.Equal(0, Convert.ToInt32(Site.Scalar("SELECT COUNT(*) FROM Supplier WHERE SupplierName = @n", new SqlParameter("@n", supplier))));
        }

        [Fact]
        public void LoginPagesRegisterFormRefusesTwoDifferentPasswordsAndItsSignInIgnoresThem()
        {
            string name = Shop.Unique("m");
            Site site = Shop.TryRegister(name, "other999", "Login.aspx");
            Assert.DoesNotContain("注册成功", site.Html);
            Assert.Equal(0, Convert.ToInt32(Site.Scalar("SELECT COUNT(*) FROM Member WHERE Name = @n", new SqlParameter("@n", name))));

            Site admin = Shop.SignIn();
            admin.Get("Manage/Email.aspx?type=1");
            admin.PostBack(new Dictionary<string, string> { { "ftbContent", "[Name]，注册时间：[AddTime], password: [Password]" }, { "btnSave", "btnSave" } });
            string member = Shop.Unique("m");
            Shop.Register(member, "Login.aspx");
            string mail = Directory.GetFiles("/tmp/meltaro/mail", "*.eml").Select(File.ReadAllText).First(m => m.Contains("To: <" + member + "@example.com>"));
            Assert.Contains("password: ******", mail);   // the welcome mail does not carry the password (the template keeps what other tests read)
            site = Shop.Login(member, "pass1234", new Dictionary<string, string> { { "txtPassword", "a1" }, { "txtPassword2", "b2" } });
            site.Get("MemberCenter.aspx");
            Assert.Contains(member, site.Html);
        }

        [Fact]
        public void BackOfficeMemberFormRefusesTwoDifferentPasswords()
        {
            string name = Shop.Unique("ma");
            Site admin = Shop.SignIn();
            admin.Get("Manage/MemberAdd.aspx");
            admin.Submit("btnSave", new Dictionary<string, string> {
                { "txtName", name }, { "txtPassword", "pw12345" }, { "txtPassword2", "pw99999" }, { "txtEmail", name + "@example.com" } });
            Assert.Contains("两次输入的密码不一致", admin.Html);
            Assert.Equal(0, Convert.ToInt32(Site.Scalar("SELECT COUNT(*) FROM Member WHERE Name = @n", new SqlParameter("@n", name))));
        }

        /// <summary>Follows each AddtoCart link of the product's page, as a buyer picks each goods; returns how many there were.</summary>
        private static int AddToCart(Site shopper, int pid)
        {
            shopper.Get("product-" + pid + ".html");
            MatchCollection links = Regex.Matches(shopper.Html, "mycart\\.aspx\\?pid=" + pid + "&amp;gid=\\d+&amp;qty=1");
            foreach (Match m in links) shopper.Get(WebUtility.HtmlDecode(m.Value));
            return links.Count;
        }
    }
}
