using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using Xunit;

namespace MeltaRo.Tests
{
    public class PaymentTests
    {
        private static string Md5(string text)
        {
            using (var md5 = MD5.Create())
                return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(text))).Replace("-", "").ToLowerInvariant();
        }

        /// <summary>A gateway's Payment row through the back office's payment page (paid at once, with a merchant id and key); returns its id.</summary>
        private static string AddGateway(Site admin, string gatewayInterface, string key)
        {
            string name = Shop.Unique("Gw");
            admin.Get("Manage/Payment.aspx?Action=Add");
            admin.Submit("btnSave", new Dictionary<string, string> {
                { "txtName", name }, { "ddlInterface", gatewayInterface }, { "txtUserID", "1001" }, { "txtPrivateKey", key }, { "ddlPayType", "1" }, { "cblSupportCoins$0", "CNY" } });
            Assert.Contains("成功保存支付方法", admin.Html);
            return Convert.ToString(Site.Scalar("SELECT PaymentID FROM Payment WHERE Name = @n", new System.Data.SqlClient.SqlParameter("@n", name)));
        }

        private static int Status(int orderId)
        {
            return Convert.ToInt32(Site.Scalar("SELECT Status FROM Orders WHERE OrderID = " + orderId));
        }

        [Fact]
        public void ChinaBankNoticeSignedWithWrongKeyLeavesOrderUnpaidAndWithPaymentKeyPaysIt()
        {
            Site admin = Shop.SignIn();
            string key = Shop.Unique("key");
            string payment = AddGateway(admin, "3", key);
            int oid = Shop.PlaceOrder(Shop.Member(Shop.AddProduct(admin).Id), payment);
            var bank = new Site();
            Func<string, string> notice = k => bank.Post("chinabankautoreceive.aspx", new Dictionary<string, string> {
                { "v_oid", "CB" + oid }, { "v_pstatus", "20" }, { "v_amount", "25.00" }, { "v_moneytype", "CNY" }, { "remark1", oid.ToString() }, { "remark2", "" },
                { "v_pstring", "ok" }, { "v_pmode", "card" }, { "v_md5str", Md5("CB" + oid + "20" + "25.00" + "CNY" + k).ToUpperInvariant() } });

            notice("wrong");
            Assert.Equal(0, Status(oid));
            notice(key);
            Assert.Equal(200, bank.Status);
            Assert.Equal(2, Status(oid));
        }

        [Fact]
        public void IpsReturnSignedWithWrongKeyIsRefusedAndWithPaymentKeyPaysTheOrder()
        {
            Site admin = Shop.SignIn();
            string key = Shop.Unique("key");
            string payment = AddGateway(admin, "9", key);
            int oid = Shop.PlaceOrder(Shop.Member(Shop.AddProduct(admin).Id), payment);
            admin.Get("Manage/OrderModify.aspx?OrderID=" + oid);
            string orderNo = admin.Field("txtReceiveOrderNo");
            var bank = new Site();
            Func<string, string> notice = k => bank.Get("IspOrderReturnBy.aspx?billno=" + orderNo + "&amount=25.00&date=20260101&succ=Y&ipsbillno=IPS" + oid
                + "&retEncodeType=12&currency_type=RMB&signature=" + Md5(orderNo + "25.00" + "20260101" + "Y" + "IPS" + oid + "RMB" + k));

            Assert.Contains("签名验证不正确", notice("wrong"));
            Assert.Equal(0, Status(oid));
            notice(key);
            Assert.Equal(200, bank.Status);
            Assert.Equal(2, Status(oid));
        }
    }
}
