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
            Site admin = Shop.SignIn();
            var p = Shop.AddProduct(admin, 100m, 50, audit: false);
            var site = new Site();
            site.Get("List.aspx?CatID=" + p.CategoryId);
            Assert.DoesNotContain(p.Name, site.Html);          // not audited yet: not for sale

            Shop.Audit(admin, p.Id);
            site.Get("");
            Assert.Contains("product-" + p.Id + ".html", site.Html);
            site.Get("List.aspx?CatID=" + p.CategoryId);
            Assert.Equal(200, site.Status);
            Assert.Contains(p.Name, site.Html);
            Assert.Contains("共 1 款商品", Shop.Text(site.Html));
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
            var p = Shop.AddProduct(Shop.SignIn(), 80m, 10);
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
}
