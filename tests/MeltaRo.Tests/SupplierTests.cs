using System.Collections.Generic;
using Xunit;

namespace MeltaRo.Tests
{
    public class SupplierTests
    {
        private static Site SupplierSignIn(string name, string password)
        {
            var site = new Site();
            site.Get("image.aspx?type=1");
            string code = site.Cookie("LoginCode");
            site.Get("SupplierLogin.aspx");
            site.Submit("btnLogin", new Dictionary<string, string> { { "txtName", name }, { "txtPass", password }, { "logincode", code } });
            return site;
        }

        [Fact]
        public void SupplierMadeInBackOfficeSignsInAndItsStoreFrontShows()
        {
            Site admin = Shop.SignIn();
            string name = Shop.Unique("sup"), contact = Shop.Unique("Contact");
            admin.Get("Manage/Supplier.aspx");
            admin.Submit("btnSave", new Dictionary<string, string> {
                { "txtName", name }, { "txtPassword", "sup123" }, { "txtPassword2", "sup123" }, { "txtRate", "0" },
                { "ftbContent", "Shop of " + name }, { "txtPhone", "010-1" }, { "txtContacter", contact } });
            Assert.Contains("添加商家成功", admin.Html);

            Site supplier = SupplierSignIn(name, "sup123");
            supplier.Get("Supplier/default.aspx");
            Assert.Contains(contact, supplier.Html);
            Assert.DoesNotContain("请先登录", supplier.Html);

            Site stranger = SupplierSignIn(name, "wrong");
            Assert.Contains("用户名或密码错误", stranger.Html);
            stranger.Get("Supplier/default.aspx");
            Assert.Contains("请先登录", stranger.Html);

            string sid = System.Convert.ToString(Site.Scalar("SELECT SupplierID FROM Supplier WHERE SupplierName = @n", new System.Data.SqlClient.SqlParameter("@n", name)));
            var shopper = new Site();
            shopper.Get("Store/Default.aspx?sid=" + sid);
            Assert.Equal(200, shopper.Status);
            Assert.Contains(name, shopper.Html);
            Assert.Contains("店铺首页", shopper.Html);
        }
    }
}
