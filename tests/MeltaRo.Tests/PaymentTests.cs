using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using Xunit;

namespace MeltaRo.Tests
{
    /// <summary>Payment.aspx numbers a new gateway Max(PaymentID)+1 (PaymentDB.AddPayment): the tests that add gateways take turns.</summary>
    [CollectionDefinition("Payments")]
    public class PaymentsCollection { }

    [Collection("Payments")]
    public class PaymentTests
    {
        private static string Md5(string text)
        {
            using (var md5 = MD5.Create())
                return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(text))).Replace("-", "").ToLowerInvariant();
        }

        /// <summary>A gateway's Payment row through the back office's payment page (paid at once, with a merchant id and key); returns its id.</summary>
        private static string AddGateway(Site admin, string gatewayInterface, string key, string parentId = "")
        {
            string name = Shop.Unique("Gw");
            admin.Get("Manage/Payment.aspx?Action=Add");
            admin.Submit("btnSave", new Dictionary<string, string> {
                { "txtName", name }, { "ddlInterface", gatewayInterface }, { "txtUserID", "1001" }, { "txtPrivateKey", key }, { "txtParentID", parentId },
                { "ddlPayType", "1" }, { "cblSupportCoins$0", "CNY" } });
            Assert.Contains("成功保存支付方法", admin.Html);
            return Convert.ToString(Site.Scalar("SELECT PaymentID FROM Payment WHERE Name = @n", new System.Data.SqlClient.SqlParameter("@n", name)));
        }

        private static int Status(int orderId)
        {
            return Convert.ToInt32(Site.Scalar("SELECT Status FROM Orders WHERE OrderID = " + orderId));
        }

        private static string OrderNo(int orderId)
        {
            return Convert.ToString(Site.Scalar("SELECT OrderNo FROM Orders WHERE OrderID = " + orderId));
        }

        /// <summary>Where the pay page (Pay.aspx, the checkout page's 立即支付) sends the buyer: the gateway address with its query.</summary>
        private static string PayRequest(int orderId)
        {
            var req = (HttpWebRequest)WebRequest.Create(Site.Root + "Pay.aspx?OrderID=" + orderId);
            req.AllowAutoRedirect = false;
            using (var resp = (HttpWebResponse)req.GetResponse())
            {
                Assert.Equal(HttpStatusCode.Found, resp.StatusCode);
                return resp.Headers["Location"];
            }
        }

        /// <summary>The fields of an address's query, values unescaped.</summary>
        private static Dictionary<string, string> Query(string url)
        {
            var q = new Dictionary<string, string>();
            foreach (string pair in url.Substring(url.IndexOf('?') + 1).Split('&'))
            {
                int eq = pair.IndexOf('=');
                if (eq > 0) q[pair.Substring(0, eq)] = Uri.UnescapeDataString(pair.Substring(eq + 1).Replace('+', ' '));
            }
            return q;
        }

        /// <summary>A new member's order of a new product, paid with the given payment; the member's browser is handed back.</summary>
        private static int Order(Site admin, string payment, out Site shopper)
        {
            shopper = Shop.Member(Shop.AddProduct(admin).Id);
            return Shop.PlaceOrder(shopper, payment);
        }

        /// <summary>The order reads paid in the back office and on the member's order page.</summary>
        private static void AssertPaid(Site admin, Site shopper, int orderId)
        {
            Assert.Equal(2, Status(orderId));
            Assert.Equal("已付款", Shop.OrderState(admin, orderId));
            Assert.Contains("已付款", shopper.Get("OrderDetail.aspx?OrderID=" + orderId));
        }

        [Fact]
        public void GatewaySettingsAreEditedInTheBackOfficeAndAlipayWithoutPartnerIdIsRefused()
        {
            Site admin = Shop.SignIn();
            string payment = AddGateway(admin, "2", "key1", "2088");
            admin.Get("Manage/Payment.aspx?Action=Modify&PaymentID=" + payment);
            Assert.Equal(new[] { "1001", "key1", "2088", "1" }, new[] { admin.Field("txtUserID"), admin.Field("txtPrivateKey"), admin.Field("txtParentID"), admin.Field("ddlPayType") });
            admin.Submit("btnSave", new Dictionary<string, string> { { "txtParentID", "" } });
            Assert.Contains("ParentID必须提供", admin.Html);

            admin.Get("Manage/Payment.aspx?Action=Modify&PaymentID=" + payment);
            admin.Submit("btnSave", new Dictionary<string, string> { { "txtUserID", "seller2" }, { "txtPrivateKey", "key2" } });
            Assert.Contains("成功保存支付方法", admin.Html);
            Assert.Equal("seller2|2088", Convert.ToString(Site.Scalar("SELECT UserID FROM Payment WHERE PaymentID = " + payment)));
            Assert.Equal("key2", Convert.ToString(Site.Scalar("SELECT PrivateKey FROM Payment WHERE PaymentID = " + payment)));
        }

        [Fact]
        public void ChinaBankNoticeSignedWithWrongKeyLeavesOrderUnpaidAndWithPaymentKeyPaysIt()
        {
            Site admin = Shop.SignIn(), shopper;
            string key = Shop.Unique("key");
            string payment = AddGateway(admin, "3", key);
            int oid = Order(admin, payment, out shopper);
            shopper.Get("CheckoutSucc.aspx?OrderID=" + oid);
            Assert.Contains("Pay.aspx?OrderID=" + oid, shopper.Html);
            Assert.DoesNotContain(key, shopper.Html);
            string pay = PayRequest(oid);
            var q = Query(pay);
            Assert.StartsWith("https://pay3.chinabank.com.cn/PayGate?", pay);
            Assert.Equal(new[] { "25.00", "1001", oid.ToString() }, new[] { q["v_amount"], q["v_mid"], q["remark1"] });
            Assert.Equal(Md5(q["v_amount"] + q["v_moneytype"] + q["v_oid"] + q["v_mid"] + q["v_url"] + key).ToUpperInvariant(), q["v_md5info"]);

            var bank = new Site();
            Func<string, int, string> notice = (k, remark1) => bank.Post("chinabankautoreceive.aspx", new Dictionary<string, string> {
                { "v_oid", "CB" + oid }, { "v_pstatus", "20" }, { "v_amount", "25.00" }, { "v_moneytype", "CNY" }, { "remark1", remark1.ToString() }, { "remark2", "" },
                { "v_pstring", "ok" }, { "v_pmode", "card" }, { "v_md5str", Md5("CB" + oid + "20" + "25.00" + "CNY" + k).ToUpperInvariant() } });

            notice("wrong", oid);
            Assert.Equal(0, Status(oid));
            // the signed notice of 25.00 names in remark1 another order of 30.00: that order is left unpaid
            int dearer = Shop.PlaceOrder(Shop.Member(Shop.AddProduct(admin, 20m).Id), payment);
            notice(key, dearer);
            Assert.Equal(0, Status(dearer));
            notice(key, oid);
            Assert.Equal(200, bank.Status);
            AssertPaid(admin, shopper, oid);
            // the same notice sent again is received once
            notice(key, oid);
            Assert.Equal(1, Convert.ToInt32(Site.Scalar("SELECT COUNT(*) FROM ReceivePay WHERE OrderNo = @n", new System.Data.SqlClient.SqlParameter("@n", OrderNo(oid)))));
        }

        [Fact]
        public void IpsReturnSignedWithWrongKeyIsRefusedAndWithPaymentKeyPaysTheOrder()
        {
            Site admin = Shop.SignIn(), shopper;
            string key = Shop.Unique("key");
            string payment = AddGateway(admin, "13", key);
            int oid = Order(admin, payment, out shopper);
            string orderNo = OrderNo(oid);
            var q = Query(PayRequest(oid));
            Assert.Equal(new[] { orderNo, "25.00", Site.Root + "IspOrderReturnBy.aspx" }, new[] { q["BillNo"], q["Amount"], q["Merchanturl"] });
            Assert.Equal(Md5(orderNo + "25.00" + q["Date"] + "RMB" + key), q["SignMD5"]);

            var bank = new Site();
            Func<string, int, string, string, string> at = (page, id, k, amount) => bank.Get(page + "?billno=" + OrderNo(id) + "&amount=" + amount + "&date=20260101&succ=Y&ipsbillno=IPS" + id
                + "&retEncodeType=12&currency_type=RMB&signature=" + Md5(OrderNo(id) + amount + "20260101" + "Y" + "IPS" + id + "RMB" + k));
            Func<string, string> notice = k => at("IspOrderReturnBy.aspx", oid, k, "25.00");

            Assert.Contains("签名验证不正确", notice("wrong"));
            Assert.Equal(0, Status(oid));
            // a return signed for less than the order's 25.00 leaves it unpaid, here and on the Payment page, where 25.00 pays
            at("IspOrderReturnBy.aspx", oid, key, "0.01");
            int other = Shop.PlaceOrder(Shop.Member(Shop.AddProduct(admin).Id), payment);
            at("Payment/IspOrderReturnBy.aspx", other, key, "0.01");
            Assert.Equal(0, Status(oid) + Status(other));
            at("Payment/IspOrderReturnBy.aspx", other, key, "25.00");
            Assert.Equal(2, Status(other));
            notice(key);
            Assert.Equal(200, bank.Status);
            AssertPaid(admin, shopper, oid);
        }

        [Fact]
        public void YeepayCallbackWithForgedHmacOrWrongAmountIsRefusedAndGenuineOnePaysOnce()
        {
            Site admin = Shop.SignIn(), shopper;
            string key = Shop.Unique("key");
            string payment = AddGateway(admin, "8", key);
            int oid = Order(admin, payment, out shopper);
            string orderNo = OrderNo(oid);
            var bank = new Site();
            Func<string, int, string, string, string, string> at = (page, id, r6, k, amount) =>
            {
                string[] f = { "Buy", "1", "T" + id, amount, "RMB", "", r6, "", "", "2" };
                string hmac;
                using (var h = new HMACMD5(Encoding.UTF8.GetBytes(k)))
                    hmac = BitConverter.ToString(h.ComputeHash(Encoding.UTF8.GetBytes("1001" + string.Concat(f)))).Replace("-", "").ToLowerInvariant();
                return bank.Get(page + "?OrderID=" + id + "&r0_Cmd=Buy&r1_Code=1&r2_TrxId=T" + id + "&r3_Amt=" + amount
                    + "&r4_Cur=RMB&r5_Pid=&r6_Order=" + r6 + "&r7_Uid=&r8_MP=&r9_BType=2&hmac=" + hmac);
            };
            Func<string, string, string> callback = (k, amount) => at("Payment/CallbackYeepay.aspx", oid, orderNo, k, amount);

            Assert.Contains("交易签名被篡改", callback("wrong", "25.00"));
            Assert.Contains("交易签名被篡改", callback(key, "0.01"));
            Assert.Equal(0, Status(oid));
            // the shop's own callback page, whose r6_Order is the order id, pays the order's 25.00 only
            int other = Shop.PlaceOrder(Shop.Member(Shop.AddProduct(admin).Id), payment);
            Assert.Contains("交易签名被篡改", at("CallbackYeepay.aspx", other, other.ToString(), key, "0.01"));
            Assert.Equal(0, Status(other));
            Assert.Contains("SUCCESS", at("CallbackYeepay.aspx", other, other.ToString(), key, "25.00"));
            Assert.Equal(2, Status(other));
            Assert.Contains("SUCCESS", callback(key, "25.00"));
            callback(key, "25.00");
            AssertPaid(admin, shopper, oid);
            string history = Convert.ToString(Site.Scalar("SELECT ManageHistory FROM Orders WHERE OrderID = " + oid));
            Assert.Single(history.Split(new[] { "YeePay" }, StringSplitOptions.None).Skip(1));
        }

        [Fact]
        public void KuaiQianNoticeWithWrongMacFailsAndWithPaymentKeyPaysTheOrder()
        {
            Site admin = Shop.SignIn(), shopper;
            string key = Shop.Unique("key");
            string payment = AddGateway(admin, "7", key);
            int oid = Order(admin, payment, out shopper);
            string orderNo = OrderNo(oid);
            var bank = new Site();
            Func<string, string, string> notice = (page, k) => bank.Post(page, new Dictionary<string, string> {
                { "merchant_id", "1001" }, { "orderid", orderNo }, { "amount", "2500" }, { "date", "20260101" }, { "succeed", "Y" }, { "merchant_param", "" },
                { "mac", Md5("merchant_id=1001&orderid=" + orderNo + "&amount=2500&date=20260101&succeed=Y&merchant_key=" + k).ToUpperInvariant() } });

            Assert.Contains("失败", notice("BillReceive.aspx", "wrong"));
            notice("Payment/BillReceive.aspx", key);
            Assert.Equal(0, Status(oid));
            Assert.Contains("成功", notice("BillReceive.aspx", key));
            AssertPaid(admin, shopper, oid);
        }

        [Fact]
        public void AlipayRequestIsSignedWithPaymentKeyButNoticeIsRefusedWithoutTheGatewaysVerification()
        {
            Site admin = Shop.SignIn(), shopper;
            string key = Shop.Unique("key");
            string payment = AddGateway(admin, "2", key, "2088");
            int oid = Order(admin, payment, out shopper);
            string orderNo = OrderNo(oid), text = "订单：" + orderNo + "的费用";
            string signed = "_input_charset=utf-8&body=" + text + "&notify_url=" + Site.Root + "Alipay_Notify.aspx&out_trade_no=" + orderNo + "&partner=2088&payment_type=1&return_url="
                + Site.Root + "Alipay_Return.aspx&seller_email=1001&service=create_direct_pay_by_user&show_url=" + Site.Root + "CheckoutSucc.aspx?OrderID=" + oid
                + "&subject=" + text + "&total_fee=25.00";
            string pay = PayRequest(oid);
            Assert.StartsWith("https://www.alipay.com/cooperate/gateway.do?", pay);
            Assert.EndsWith("&sign=" + Md5(signed + key) + "&sign_type=MD5", pay);

            // The notice is genuine, but the code confirms it with a call to the gateway's own host (hard-coded): it cannot be had, so nothing is paid.
            var fields = new SortedDictionary<string, string>(StringComparer.Ordinal) {
                { "notify_id", "n" + oid }, { "out_trade_no", orderNo }, { "total_fee", "25.00" }, { "trade_no", "A" + oid }, { "trade_status", "TRADE_FINISHED" } };
            fields["sign"] = Md5(string.Join("&", fields.Select(f => f.Key + "=" + f.Value)) + key);
            var bank = new Site();
            bank.Post("Alipay_Notify.aspx", fields);
            Assert.Equal("fail", bank.Post("Payment/Alipay_Notify.aspx", fields).Trim().Split('<')[0].Trim());
            Assert.Equal(0, Status(oid));
        }

        [Fact]
        public void TenpayReturnSignedWithWrongKeyIsRefusedAndWithPaymentKeyPaysTheOrder()
        {
            Site admin = Shop.SignIn(), shopper;
            string key = Shop.Unique("key");
            string payment = AddGateway(admin, "10", key);
            int oid = Order(admin, payment, out shopper);
            string pay = PayRequest(oid);
            var q = Query(pay);
            Assert.StartsWith("https://www.tenpay.com/cgi-bin/v1.0/pay_gate.cgi?", pay);
            Assert.Equal(new[] { "1001", "2500", Site.Root + "PayResult.aspx", OrderNo(oid) }, new[] { q["bargainor_id"], q["total_fee"], q["return_url"], q["attach"] });
            string signed = string.Join("&", new[] { "cmdno", "date", "bargainor_id", "transaction_id", "sp_billno", "total_fee", "fee_type", "return_url", "attach", "spbill_create_ip" }
                .Select(n => n + "=" + q[n]));
            Assert.Equal(Md5(signed + "&key=" + key).ToUpperInvariant(), q["sign"]);

            string ret = "cmdno=1&pay_result=0&date=" + q["date"] + "&transaction_id=" + q["transaction_id"] + "&sp_billno=" + q["sp_billno"]
                + "&total_fee=2500&fee_type=1&attach=" + q["attach"];
            var bank = new Site();
            Func<string, string> back = k => bank.Get("PayResult.aspx?" + ret + "&sign=" + Md5(ret + "&key=" + k).ToUpperInvariant());

            back("wrong");
            Assert.Equal(0, Status(oid));
            Assert.Contains(OrderNo(oid), back(key));
            AssertPaid(admin, shopper, oid);
        }
    }
}
