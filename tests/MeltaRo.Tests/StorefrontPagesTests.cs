using System;
using System.Text.RegularExpressions;
using Xunit;

namespace MeltaRo.Tests
{
    /// <summary>The storefront's product modules that the home and category pages place (CommendProduct, HotProduct, TopSaleProduct, UserNewlyViewProducts).</summary>
    public class StorefrontPagesTests
    {
        [Fact]
        public void HomePageListsCommendedAndHotProducts()
        {
            Site admin = Shop.SignIn();
            var commended = Shop.AddProduct(admin);
            var hot = Shop.AddProduct(admin);
            // Nothing in the built back office sets these flags (the older admin's Actions page is left out): set them as that page did,
            // with a Sort that puts these products first in the modules' TOP 10.
            Site.Scalar("UPDATE Product SET IsCommend = 1, Sort = 1000000 + ProductID WHERE ProductID = " + commended.Id);
            Site.Scalar("UPDATE Product SET IsHot = 1, Sort = 1000000 + ProductID WHERE ProductID = " + hot.Id);

            var site = new Site();
            site.Get("");
            Assert.Equal(200, site.Status);
            string commend = Block(site.Html, "CommendProduct1_dlCommendProductts"), hotList = Block(site.Html, "HotProduct1_dlHotProducts");
            Assert.Contains("product-" + commended.Id + ".html", commend);
            Assert.Contains(commended.Name, commend);
            Assert.DoesNotContain("product-" + hot.Id + ".html", commend);
            Assert.Contains("product-" + hot.Id + ".html", hotList);
            Assert.DoesNotContain("product-" + commended.Id + ".html", hotList);
        }

        [Fact]
        public void CategoryPageListsItsTopSalesAndTheProductsJustViewed()
        {
            Site admin = Shop.SignIn();
            var p = Shop.AddProduct(admin);
            var other = Shop.AddProduct(admin);

            var site = new Site();
            site.Get("List.aspx?CatID=" + p.CategoryId);
            Assert.Equal(200, site.Status);
            Assert.DoesNotContain("UserNewlyViewProducts1_dlProducts", site.Html);    // nothing viewed yet
            string top = Regex.Match(site.Html, "<div class=\"topsale\">.*?</div>", RegexOptions.Singleline).Value;
            Assert.Contains("<h3>" + p.Category + "</h3>", top);
            Assert.Contains("product-" + p.Id + ".html", top);
            Assert.DoesNotContain("product-" + other.Id + ".html", top);             // another category's product

            site.Get("product-" + other.Id + ".html");                            // (one: the test's cookie store splits a cookie value at commas)
            site.Get("Category-" + p.CategoryId + ".html");
            Assert.Equal(200, site.Status);
            Assert.Contains("product-" + other.Id + ".html", Block(site.Html, "UserNewlyViewProducts1_dlProducts"));
        }

        /// <summary>The table a DataList with this client id renders.</summary>
        private static string Block(string html, string id)
        {
            Match m = Regex.Match(html, "<table[^>]*id=\"" + id + "\".*?</table>", RegexOptions.Singleline);
            Assert.True(m.Success, "no " + id + " on the page");
            return m.Value;
        }
    }
}
