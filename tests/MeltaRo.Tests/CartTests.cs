using System.Collections.Generic;
using System.Text.RegularExpressions;
using Xunit;

namespace MeltaRo.Tests
{
    public class CartTests
    {
        [Fact]
        public void CartAddChangeQuantityRemoveKeepsTheTotal()
        {
            var p = Shop.AddProduct(Shop.SignIn(), 30m, 20);
            Site site = Shop.Register(Shop.Unique("c"));
            site.Get("mycart.aspx?pid=" + p.Id + "&gid=" + Goods(p.Id) + "&qty=2");
            Assert.Contains(p.Name, site.Html);
            Assert.Contains("items 2, total 60.00", site.Html);

            site.Get("mycart.aspx?ajax=AddToCart&pid=" + p.Id + "&gid=" + Goods(p.Id) + "&qty=5");
            site.Get("mycart.aspx");
            Assert.Contains("items 5, total 150.00", site.Html);

            // A quantity of 0 on the cart page stops the next step there: nothing is saved and checkout is not opened.
            site.Get("ShoppingCart.aspx");
            site.PostBack(new Dictionary<string, string> { { Regex.Match(site.Html, "name=\"([^\"]*txtQ)\"").Groups[1].Value, "0" }, { "ibtNextStep.x", "1" }, { "ibtNextStep.y", "1" } });
            Assert.DoesNotContain("Checkout.aspx", site.Url);
            site.Get("mycart.aspx");
            Assert.Contains("items 5, total 150.00", site.Html);

            string remove = Regex.Match(site.Html, "Actions.aspx\\?action=DeleteCartItem&GID=\\d+&ptype=1").Value;
            site.Get(remove);
            site.Get("mycart.aspx");
            Assert.DoesNotContain(p.Name, site.Html);
            Assert.Contains("items 0, total 0.00", site.Html);
        }

        [Fact]
        public void EmptyCartCannotCheckOut()
        {
            Site site = Shop.Register(Shop.Unique("e"));
            site.Get("Checkout.aspx?sid=0");
            Assert.Contains("您的购物车中没有商品", site.Html);
            Assert.DoesNotContain("btnSave", site.Html);
        }

        [Fact]
        public void CashOnDeliveryOrderShowsInMemberCentreOnlyToItsMember()
        {
            var p = Shop.AddProduct(Shop.SignIn(), 40m, 20);
            string name = Shop.Unique("o");
            Site site = Shop.Register(name);
            site.Get("mycart.aspx?pid=" + p.Id + "&gid=" + Goods(p.Id) + "&qty=3");
            site.Get("Checkout.aspx?sid=0");
            string cod = Regex.Match(site.Html, "name=\"rbPayType\" value=\"(\\d+)\" />货到付款").Groups[1].Value;
            Match ship = Regex.Match(site.Html, "name=\"Shipping\" value=\"(\\d+)\" />[^<]* (\\d+)");
            Assert.NotEqual("", cod);
            site.Submit("btnSave", new System.Collections.Generic.Dictionary<string, string> {
                { "Shipping", ship.Groups[1].Value }, { "rbPayType", cod }, { "txtRName", "Receiver" }, { "txtRAddress", "" } });
            Assert.Contains("请填写收货人和地址", site.Html);
            Assert.Equal(0, System.Convert.ToInt32(Site.Scalar("SELECT COUNT(*) FROM Orders o JOIN Member m ON m.MemberID = o.MemberID WHERE m.Name = @n", new System.Data.SqlClient.SqlParameter("@n", name))));
            int orderId = Shop.PlaceOrder(site, cod, ship.Groups[1].Value);
            decimal total = 120m + decimal.Parse(ship.Groups[2].Value);

            site.Get("CheckoutSucc.aspx?OrderID=" + orderId);
            Assert.Contains("货到付款", site.Html);
            string orderNo = System.Convert.ToString(Site.Scalar("SELECT OrderNo FROM Orders WHERE OrderID = " + orderId));
            Assert.Contains(orderNo, site.Html);
            site.Get("MemberCenter.aspx");
            Assert.Contains(orderNo, site.Html);
            site.Get("OrderDetail.aspx?OrderID=" + orderId);
            Assert.Contains(orderNo, site.Html);
            Assert.Contains(p.Name, site.Html);
            Assert.Contains("40.00 x 3", Shop.Text(site.Html));
            Assert.Contains(total.ToString("f2"), site.Html);
            site.Get("mycart.aspx");
            Assert.Contains("items 0, total 0.00", site.Html);

            Site other = Shop.Register(Shop.Unique("x"));
            other.Get("OrderDetail.aspx?OrderID=" + orderId);
            Assert.DoesNotContain(orderNo, other.Html);
            Assert.DoesNotContain(p.Name, other.Html);
        }

        /// <summary>The product's one goods row (a product without specs is its own goods).</summary>
        private static string Goods(int productId)
        {
            return Site.Scalar("SELECT GoodsID FROM Goods WHERE ProductID = @p", new System.Data.SqlClient.SqlParameter("@p", productId)).ToString();
        }
    }
}
