using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Xunit;

namespace MeltaRo.Tests
{
    /// <summary>A new buyer paying: the checkout's payment choice, the pay notice of an offline transfer and the advance-payment top-up pages.</summary>
    [Collection("Payments")]
    public class BuyerJourneyTests
    {
        [Fact]
        public void CheckoutOffersTheGatewayWithoutShowingItsMerchantKey()
        {
            Site admin = Shop.SignIn();
            string name = Shop.Unique("Gw"), key = Shop.Unique("key");
            admin.Get("Manage/Payment.aspx?Action=Add");
            admin.Submit("btnSave", new Dictionary<string, string> {
                { "txtName", name }, { "ddlInterface", "3" }, { "txtUserID", "1001" }, { "txtPrivateKey", key }, { "txtParentID", "" },
                { "ddlPayType", "1" }, { "cblSupportCoins$0", "CNY" } });
            Assert.Contains("成功保存支付方法", admin.Html);

            Site shopper = Shop.Member(Shop.AddProduct(admin).Id);
            shopper.Get("Checkout.aspx?sid=0");
            Assert.Contains(name, shopper.Html);
            Assert.DoesNotContain(key, shopper.Html);
        }

        [Fact]
        public void CheckoutSuccShowsTheOrderToItsBuyerOnly()
        {
            Site shopper = Shop.Member(Shop.AddProduct(Shop.SignIn()).Id);
            int oid = Shop.PlaceOrder(shopper, "2");
            string orderNo = Convert.ToString(Site.Scalar("SELECT OrderNo FROM Orders WHERE OrderID = " + oid));
            Assert.Contains(orderNo, shopper.Get("CheckoutSucc.aspx?OrderID=" + oid));
            Assert.DoesNotContain(orderNo, Shop.Register(Shop.Unique("m")).Get("CheckoutSucc.aspx?OrderID=" + oid));
        }

        [Fact]
        public void PayNoticeAndAdvanceNoticeKeepTheirAttachedPictureAndAMistypedAmountIsRefused()
        {
            Site admin = Shop.SignIn();
            Site shopper = Shop.Member(Shop.AddProduct(admin).Id);
            int oid = Shop.PlaceOrder(shopper, "2");

            shopper.Get("PayNotify.aspx?OrderID=" + oid);
            Assert.Equal("25.00", shopper.Field("txtAmount"));
            shopper.Upload("btnSubmit", new Dictionary<string, string> { { "txtPayerBank", "Bank" }, { "txtPayerName", "Buyer" } }, "uploadAttach", "slip.gif");
            Assert.Contains("操作成功", shopper.Html);
            Assert.Equal(200, shopper.Status);
            Assert.EndsWith(".gif", Convert.ToString(Site.Scalar("SELECT Attach FROM PayNotify WHERE OrderID = " + oid)));

            shopper.Get("AdvCharge.aspx");
            Assert.Matches("<select name=\"ddlCurrency\"[^>]*><option value='\\d+' selected='selected' >", shopper.Html);
            string remark = Shop.Unique("adv");
            shopper.Get("AdvNotify.aspx");
            shopper.Upload("btnSubmit", new Dictionary<string, string> { { "txtAmount", "1OO" }, { "txtPayTime", "2026-12-15" }, { "txtRemark", remark } }, "uploadAttach", "slip.gif");
            Assert.Contains("输入的金额错误", shopper.Html);
            shopper.Get("AdvNotify.aspx");
            shopper.Upload("btnSubmit", new Dictionary<string, string> { { "txtAmount", "100" }, { "txtPayTime", "2026-12-15" }, { "txtRemark", remark } }, "uploadAttach", "slip.gif");
            Assert.Contains("操作成功", shopper.Html);
            Assert.EndsWith(".gif", Convert.ToString(Site.Scalar("SELECT Attach FROM AdvNotify WHERE Remark = @r", new SqlParameter("@r", remark))));
        }

        [Fact]
        public void OrderFeedbackIsListedOnTheMembersFeedbackPage()
        {
            Site admin = Shop.SignIn();
            Site shopper = Shop.Member(Shop.AddProduct(admin).Id);
            int oid = Shop.PlaceOrder(shopper, "1");
            string words = Shop.Unique("fast");
            shopper.Get("OrderFeedback.aspx?OrderID=" + oid + "&type=1");
            shopper.Submit("btnSent", new Dictionary<string, string> { { "txtContent", words } });
            Assert.Contains("alert(", shopper.Html);
            Assert.Contains(words, shopper.Get("OrderFeedback.aspx?NoCopyRight=1&OrderID=" + oid + "&type=1"));
            // Another member's feedback on this order is not kept.
            Site other = Shop.Register(Shop.Unique("m"));
            other.Get("OrderFeedback.aspx?OrderID=" + oid + "&type=1");
            other.Submit("btnSent", new Dictionary<string, string> { { "txtContent", words + "x" } });
            Assert.Equal(0L, Convert.ToInt64(Site.Scalar("SELECT COUNT(*) FROM OrderReview WHERE Body = @b", new SqlParameter("@b", words + "x"))));
        }
    }
}
