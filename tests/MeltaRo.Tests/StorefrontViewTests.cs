using System;
using System.Collections.Generic;
using Xunit;

namespace MeltaRo.Tests
{
    /// <summary>Storefront views show their page's own rows and values: an order's print, an after-sales request's status.</summary>
    public class StorefrontViewTests
    {
        [Fact]
        public void OrderPrintShowsTheOrdersBuyerShippingPaymentAndItems()
        {
            Site admin = Shop.SignIn();
            Shop.Product p = Shop.AddProduct(admin, 12.5m);
            Site member = Shop.Member(p.Id);
            int oid = Shop.PlaceOrder(member, "2");
            string buyer = Convert.ToString(Site.Scalar("SELECT m.Name FROM Member m JOIN Orders o ON o.MemberID = m.MemberID WHERE o.OrderID = " + oid));
            string shipping = Convert.ToString(Site.Scalar("SELECT s.Name FROM Shipping s JOIN Orders o ON o.ShippingType = s.ShippingID WHERE o.OrderID = " + oid));
            string payment = Convert.ToString(Site.Scalar("SELECT pm.Name FROM Payment pm JOIN Orders o ON o.PaymentType = pm.PaymentID WHERE o.OrderID = " + oid));

            string page = Shop.Text(member.Get("OrderPrint.aspx?OrderID=" + oid));
            Assert.Contains(buyer, page);
            Assert.Contains(shipping, page);
            Assert.Contains(payment, page);
            Assert.Contains(p.Name, page);
            Assert.Contains("12.50", page);
        }

        [Fact]
        public void RefundAndRepairDetailsShowTheirOwnStatus()
        {
            Site admin = Shop.SignIn();
            Shop.Product p = Shop.AddProduct(admin);
            Site member = Shop.Member(p.Id);
            int oid = Shop.PlaceOrder(member, "2");
            string orderNo = Convert.ToString(Site.Scalar("SELECT OrderNo FROM Orders WHERE OrderID = " + oid));
            member.Get("MyRefund.aspx");
            member.Submit("btnSubmit", new Dictionary<string, string> { { "txtOrderNo", orderNo }, { "rblRefundType", "1" }, { "txtReason", "changed my mind" } });
            member.Get("MyRepaire.aspx");
            member.Submit("btnSubmit", new Dictionary<string, string> {
                { "txtOrderNo", orderNo }, { "orderNo", orderNo }, { "rblRepaireType", "3" }, { "txtReason", "broken" }, { "rblRefundType", "1" },
                { "txtReceiverName", "Me" }, { "txtReceiverAddress", "Road 2" }, { "txtMobile", "13900000000" }, { "pid", p.Id.ToString() }, { "pname", p.Name }, { "pnum", "1" } });
            string refund = Convert.ToString(Site.Scalar("SELECT Ano FROM AppForm WHERE OrderID = " + oid + " AND Type = 4"));
            string repair = Convert.ToString(Site.Scalar("SELECT Ano FROM AppForm WHERE OrderID = " + oid + " AND Type = 3"));

            admin.Get("Manage/AppFormModify.aspx?ano=" + refund + "&type=4");
            admin.Submit("btnConfirm", new Dictionary<string, string> { { "confirm", "1" }, { "txtConfirmRemark", "approved" } });
            Assert.Contains("申请已通过", admin.Html);

            Assert.Contains("申请通过", Shop.Text(member.Get("MyRefundDetail.aspx?ano=" + refund)));
            Assert.Contains("未确认", Shop.Text(member.Get("MyRepairDetail.aspx?ano=" + repair + "&type=3")));
        }
    }
}
