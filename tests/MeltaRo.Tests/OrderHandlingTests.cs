using System;
using System.Collections.Generic;
using Xunit;

namespace MeltaRo.Tests
{
    /// <summary>Order handling in the back office beyond the plain state steps: a refused change, an after-sales refund.</summary>
    public class OrderHandlingTests
    {
        /// <summary>A paid, confirmed and shipped order, through Manage/OrderModify.aspx as BackOfficeTests does it.</summary>
        private static int ShippedOrder(Site admin)
        {
            int pid = Shop.AddProduct(admin).Id;
            int oid = Shop.PlaceOrder(Shop.Member(pid), "2");
            admin.Get("Manage/OrderModify.aspx?OrderID=" + oid);
            admin.Submit("btnReceive", new Dictionary<string, string> { { "txtReceiveReceiverName", "Payer" } });
            admin.Submit("btnConfirm", new Dictionary<string, string> { { "confirmRemark", "ok" } });
            admin.Submit("btnSend", new Dictionary<string, string> { { "txtTransNum", "T123" }, { "orderQuantity", "1" } });
            Assert.Equal("已发货", Shop.OrderState(admin, oid));
            return oid;
        }

        [Fact]
        public void ShippedOrderCannotBeCancelled()
        {
            Site admin = Shop.SignIn();
            int oid = ShippedOrder(admin);
            admin.Get("Manage/OrderModify.aspx?OrderID=" + oid);
            admin.Submit("btnCancel", new Dictionary<string, string> { { "cancelRemark", "no" } });
            Assert.Contains("订单状态为已发货，不能取消", admin.Html); // XpProc_Order_Cancel's message
            Assert.Equal("已发货", Shop.OrderState(admin, oid));
        }

        [Fact]
        public void CompletedOrderRefundIsRecordedThroughAfterSalesForm()
        {
            Site admin = Shop.SignIn();
            int oid = ShippedOrder(admin);
            Assert.Equal("ok", admin.Get("Manage/OrderModify.aspx?type=1&Action=ConfirmReceived&oid=" + oid).Trim());
            Assert.Equal("ok", admin.Get("Manage/OrderModify.aspx?type=1&Action=OrderComplete&oid=" + oid).Trim());
            Assert.Equal("交易完成", Shop.OrderState(admin, oid));
            string orderNo = Convert.ToString(Site.Scalar("SELECT OrderNo FROM Orders WHERE OrderID = " + oid));

            // 退款 (type 4) back to a bank account; the page's script fills the hidden orderNo.
            admin.Get("Manage/AppFormAdd.aspx");
            admin.Submit("btnSubmit", new Dictionary<string, string> {
                { "txtOrderNo", orderNo }, { "orderNo", orderNo }, { "rblRepaireType", "4" }, { "rblRefundType", "2" }, { "txtReason", "broken" },
                { "txtBankName", "Bank" }, { "txtBankAccount", "6222000011112222" }, { "txtAccountName", "Buyer" }, { "txtMobile", "13800000000" } });
            Assert.Contains("提交成功", admin.Html);
            string ano = Convert.ToString(Site.Scalar("SELECT Ano FROM AppForm WHERE OrderID = " + oid));
            int aid = Convert.ToInt32(Site.Scalar("SELECT AID FROM AppForm WHERE OrderID = " + oid));
            string query = "?ano=" + Uri.EscapeDataString(ano) + "&aid=" + aid + "&type=4";

            admin.Get("Manage/AppFormModify.aspx" + query);
            admin.Submit("btnConfirm", new Dictionary<string, string> { { "confirm", "1" }, { "txtConfirmRemark", "approved" } });
            Assert.Contains("申请已通过", admin.Html);
            admin.Get("Manage/AppFormModify.aspx" + query);
            admin.Submit("btnRefund", new Dictionary<string, string> { { "txtDeductMoney", "0" }, { "txtRefundRemark", "refund" } });
            Assert.Contains("退款单已提交", admin.Html);

            admin.Get("Manage/AppRefundModify.aspx" + query);
            admin.Submit("btnRefund", new Dictionary<string, string> { { "rblPayMethod", "2" }, { "txtRefundPayerName", "Shop" }, { "txtRefundRemark", "paid back" } });
            Assert.Contains("退款已记录", admin.Html);
            decimal refunded = Convert.ToDecimal(Site.Scalar("SELECT Money FROM ReceivePay WHERE AID = " + aid + " AND IsReceive = 0"));
            Assert.True(refunded > 0);
            Assert.Equal(refunded, Convert.ToDecimal(Site.Scalar("SELECT refundmoney FROM AppForm WHERE AID = " + aid)));
            Assert.True(Convert.ToBoolean(Site.Scalar("SELECT IsRefunded FROM AppForm WHERE AID = " + aid)));
        }

        [Fact]
        public void SaleStatisticsCountTodaysOrders()
        {
            Site admin = Shop.SignIn();
            Func<int> today = () =>
            {
                admin.Get("Manage/SaleState.aspx");
                return int.Parse(System.Text.RegularExpressions.Regex.Match(admin.Html, "id=\"lblOrderCount\">(?:<[^>]*>)*(\\d+)").Groups[1].Value);
            };
            int before = today();
            Shop.PlaceOrder(Shop.Member(Shop.AddProduct(admin).Id), "2");
            Assert.True(today() > before);
        }
    }
}
