using System;
using System.Collections.Generic;
using Xunit;

namespace MeltaRo.Tests
{
    /// <summary>The back office's product and order pages walked by an administrator, against the stock the storefront sells.</summary>
    public class CatalogueJourneyTests
    {
        [Fact]
        public void OrderAndCancelKeepTheProductsStockInTheEditForm()
        {
            Site admin = Shop.SignIn();
            Shop.Product p = Shop.AddProduct(admin, 15m, 10);
            int orderId = Shop.PlaceOrder(Shop.Member(p.Id), "2");

            admin.Get("Manage/ProductAdd_Step2.aspx?ProductID=" + p.Id);
            Assert.Equal("9", admin.Field("txtStorage"));

            admin.Get("Manage/OrderModify.aspx?OrderID=" + orderId);
            admin.Submit("btnCancel", new Dictionary<string, string> { { "cancelRemark", "out of time" } });
            Assert.Contains("订单已取消", admin.Html);
            admin.Get("Manage/ProductAdd_Step2.aspx?ProductID=" + p.Id);
            Assert.Equal("10", admin.Field("txtStorage"));
        }

        [Fact]
        public void PriceChangedInTheProductListIsWhatTheOrderCharges()
        {
            Site admin = Shop.SignIn();
            Shop.Product p = Shop.AddProduct(admin, 15m, 10);
            Assert.Equal("1", admin.Get("Manage/Product.aspx?type=UpatePriceAjax&PriceInfo=" + p.Id + ",40,20"));
            Assert.NotNull(Site.Scalar("SELECT EventLogID FROM EventLog WHERE Description LIKE @d", new System.Data.SqlClient.SqlParameter("@d", "%" + p.Name + "%→40,会员价:%→20")));
            // a price that is no number changes nothing
            admin.Get("Manage/Product.aspx?type=UpatePriceAjax&PriceInfo=" + p.Id + ",x,y");

            int orderId = Shop.PlaceOrder(Shop.Member(p.Id), "2");
            Assert.Equal(20m, Convert.ToDecimal(Site.Scalar("SELECT ProductPrice FROM Orders WHERE OrderID = " + orderId)));
        }
    }
}
