using System.Collections.Generic;
using System.Text.RegularExpressions;
using Xunit;

namespace MeltaRo.Tests
{
    /// <summary>A new shopper's walk through the storefront: the faults it found, each kept mended.</summary>
    public class JourneyTests
    {
        [Fact]
        public void AddressKeptAtCheckoutIsSavedWholeAndOpensForEditing()
        {
            Site admin = Shop.SignIn();
            var p = Shop.AddProduct(admin);
            Site member = Shop.Member(p.Id);
            member.Get("Checkout.aspx?sid=0");
            string bank = Regex.Match(member.Html, "name=\"rbPayType\" value=\"(\\d+)\" />银行汇款").Groups[1].Value;
            // "isSaveAddr" ticked; regionnames as the page's script fills it when no area is chosen ("top,sub,third,").
            member.Submit("btnSave", new Dictionary<string, string> {
                { "Shipping", "1" }, { "rbPayType", bank }, { "regionnames", ",,," }, { "isSaveAddr", "1" }, { "txtRName", "Keeper" },
                { "txtRMobile", "13700000000" }, { "txtRPhone", "010-7654321" }, { "txtRAddress", "Road 9" }, { "txtREmail", "k@example.com" },
                { "txtRPostalcode", "100009" } });
            Assert.Matches("CheckoutSucc.aspx\\?OrderID=\\d+", member.Html);

            member.Get("MyAddresses.aspx");
            string id = Regex.Match(member.Html, "MyAddresses.aspx\\?action=update&amp;receiverID=(\\d+)").Groups[1].Value;
            Assert.NotEqual("", id);
            member.Get("MyAddresses.aspx?action=update&receiverID=" + id);
            Assert.Equal(200, member.Status);
            Assert.Equal("Keeper", member.Field("txtRName"));
            Assert.Equal("Road 9", member.Field("txtRAddress"));
            Assert.Equal("010-7654321", member.Field("txtRPhone"));
            Assert.Equal("13700000000", member.Field("txtRMobile"));
            Assert.Equal("100009", member.Field("txtRPostalcode"));
        }

        [Fact]
        public void FavouriteGoesToTheCartFromTheFavouritesList()
        {
            Site admin = Shop.SignIn();
            var p = Shop.AddProduct(admin);
            Site member = Shop.Register(Shop.Unique("fv"));
            member.Get("product-" + p.Id + ".html");
            member.Get("Actions.aspx?action=Favorite&ProductID=" + p.Id);
            member.Get("MyFavorite.aspx");
            Assert.Contains(p.Name, member.Html);
            // The row's first button (CommandName Update): into the cart while the shop is open (Config.ShopStop 0, as setup3.sql ships it).
            string update = Regex.Match(member.Html, "__doPostBack\\((?:&#39;|')(dgList\\$ctl\\d+\\$ctl00)").Groups[1].Value;
            member.PostBack(new Dictionary<string, string> { { "__EVENTTARGET", update }, { "__EVENTARGUMENT", "" } });
            Match open = Regex.Match(member.Html, "ShoppingCart\\.aspx\\?pid=(\\d+)");
            Assert.True(open.Success, Shop.Text(member.Html));
            Assert.Equal(p.Id.ToString(), open.Groups[1].Value);
            member.Get("ShoppingCart.aspx?pid=" + p.Id);
            member.Get("mycart.aspx");
            Assert.Contains("product-" + p.Id + ".html", member.Html);
        }
    }
}
