using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace MeltaRo.Tests
{
    /// <summary>
    /// The bank gateways: an order paid through each, the notice the bank would send signed with the test's own key
    /// (kept where the gateway's code reads the bank's key or certificate), and a forged one.
    /// </summary>
    [Collection("Payments")]
    public class BankPaymentTests
    {
        /// <summary>The site's folder (SITE_ROOT; by default web/ beside tests/).</summary>
        private static readonly string Root = Environment.GetEnvironmentVariable("SITE_ROOT")
            ?? Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(BankPaymentTests).Assembly.Location), "../../../web"));

        private class Order { public int Id; public string No; public decimal Need; public Site Shopper; }

        /// <summary>A gateway's Payment row (online, shown), an on-sale product, and a member's order paid through it.</summary>
        private static Order PlaceOrder(int gatewayInterface, string userId, string key)
        {
            string name = Shop.Unique("Bank");
            Site.Scalar("INSERT INTO Payment (Name, InterfaceID, UserID, PrivateKey, SupportCoins, Description, Sort, Status, PayType) VALUES (@n, @i, @u, @k, 'CNY', '', 9, 1, 1)",
                new SqlParameter("@n", name), new SqlParameter("@i", gatewayInterface), new SqlParameter("@u", userId), new SqlParameter("@k", key));
            string payment = Convert.ToString(Site.Scalar("SELECT PaymentID FROM Payment WHERE Name = @n", new SqlParameter("@n", name)));
            var o = new Order { Shopper = Shop.Member(Shop.AddProduct(Shop.SignIn()).Id) };
            o.Id = Shop.PlaceOrder(o.Shopper, payment);
            o.No = Convert.ToString(Site.Scalar("SELECT OrderNo FROM Orders WHERE OrderID = " + o.Id));
            o.Need = Convert.ToDecimal(Site.Scalar("SELECT NeedPayMoney FROM Orders WHERE OrderID = " + o.Id));
            return o;
        }

        private static int Status(int orderId)
        {
            return Convert.ToInt32(Site.Scalar("SELECT Status FROM Orders WHERE OrderID = " + orderId));
        }

        private static int Receipts(string orderNo)
        {
            return Convert.ToInt32(Site.Scalar("SELECT COUNT(*) FROM ReceivePay WHERE OrderNo = @n", new SqlParameter("@n", orderNo)));
        }

        private static string Md5(string text)
        {
            using (var md5 = MD5.Create())
                return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(text))).Replace("-", "").ToLowerInvariant();
        }

        /// <summary>
        /// A key pair and self-signed certificate in the site's folder (made with openssl the first time, kept after):
        /// name.pem (certificate), name.cer (DER), name.pfx (certificate and key, under the password). Returns the pfx's.
        /// </summary>
        private static X509Certificate2 Keys(string folder, string name, string password)
        {
            string dir = Path.Combine(Root, folder), pfx = Path.Combine(dir, name + ".pfx");
            Directory.CreateDirectory(dir);
            if (!File.Exists(pfx))
            {
                string tmp = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
                OpenSsl("req -x509 -newkey rsa:1024 -nodes -sha1 -days 3650 -subj /CN=bank-test -keyout " + tmp + ".key -out " + tmp + ".pem");
                OpenSsl("x509 -in " + tmp + ".pem -outform DER -out " + tmp + ".cer");
                OpenSsl("pkcs12 -export -keypbe PBE-SHA1-3DES -certpbe PBE-SHA1-3DES -macalg sha1 -in " + tmp + ".pem -inkey " + tmp + ".key -out " + tmp + ".pfx -passout pass:" + password);
                foreach (string ext in new[] { ".pem", ".cer" })
                    File.Copy(tmp + ext, Path.Combine(dir, name + ext), true);
                File.Copy(tmp + ".pfx", pfx, true);
            }
            return new X509Certificate2(pfx, password, X509KeyStorageFlags.Exportable);
        }

        private static void OpenSsl(string args)
        {
            using (var p = Process.Start(new ProcessStartInfo("openssl", args) { UseShellExecute = false, RedirectStandardError = true }))
            {
                string err = p.StandardError.ReadToEnd();
                p.WaitForExit();
                Assert.True(p.ExitCode == 0, "openssl " + args + ": " + err);
            }
        }

        /// <summary>Base64 of the RSA (PKCS#1, SHA-1) signature of the UTF-8 text with the certificate's key.</summary>
        private static string Sign(X509Certificate2 cert, string text)
        {
            var rsa = (RSACryptoServiceProvider)cert.PrivateKey;
            return Convert.ToBase64String(rsa.SignData(Encoding.UTF8.GetBytes(text), new SHA1CryptoServiceProvider()));
        }

        [Fact]
        public void UnionPayNoticeSignedWithPaymentKeyPaysOnceAndForgedOneIsRefused()
        {
            string key = Shop.Unique("key");
            Order o = PlaceOrder(40, "898000000001|", key);
            string cents = (o.Need * 100).ToString("f0");
            o.Shopper.Get("Pay.aspx?OrderID=" + o.Id);
            Assert.Contains("name=\"orderAmount\" id=\"orderAmount\" value=\"" + cents + "\"", o.Shopper.Html);
            var request = Regex.Matches(o.Shopper.Html, "name=\"(\\w+)\" id=\"\\w+\" value=\"([^\"]*)\"").Cast<Match>().ToList();
            string signedText = string.Concat(request.Where(m => m.Groups[1].Value != "signature" && m.Groups[1].Value != "signMethod").Select(m => m.Groups[1].Value + "=" + m.Groups[2].Value + "&"));
            Assert.Equal(Md5(signedText + Md5(key)), request.Single(m => m.Groups[1].Value == "signature").Groups[2].Value);

            var bank = new Site();
            Func<string, string, string> notice = (k, sentAmount) =>
            {
                var f = new SortedDictionary<string, string>(StringComparer.Ordinal) {
                    { "charset", "UTF-8" }, { "cupReserved", "" }, { "exchangeDate", "" }, { "exchangeRate", "" }, { "merAbbr", "shop" }, { "merId", "898000000001" },
                    { "orderAmount", cents }, { "orderCurrency", "156" }, { "orderNumber", o.No }, { "qid", "Q" + o.Id }, { "respCode", "00" }, { "respMsg", "" },
                    { "respTime", "20261215000000" }, { "settleAmount", cents }, { "settleCurrency", "156" }, { "settleDate", "1215" }, { "traceNumber", "1" },
                    { "traceTime", "1215000000" }, { "transType", "01" }, { "version", "1.0.0" } };
                var text = new StringBuilder();
                foreach (var kv in f) text.Append(kv.Key).Append('=').Append(kv.Value).Append('&');
                var form = new Dictionary<string, string>(f) { { "signMethod", "MD5" }, { "signature", Md5(text + Md5(k)) } };
                form["orderAmount"] = sentAmount;
                return bank.Post("Payment/ChinaUnionPay_Notify.aspx", form);
            };

            notice("wrong", cents);
            notice(key, "1");
            Assert.Equal(0, Status(o.Id));
            notice(key, cents);
            notice(key, cents);
            Assert.Equal(2, Status(o.Id));
            Assert.Equal(1, Receipts(o.No));
        }

        [Fact]
        public void KuaiQianRequestIsSignedWithMerchantKeyAndBankSignedNoticePays()
        {
            X509Certificate2 merchant = Keys("Payment/kuaiqian", "tester-rsa", "kq-pass");
            X509Certificate2 bankCert = Keys("Payment/kuaiqian", "99bill", "kq-pass");
            File.Copy(Path.Combine(Root, "Payment/kuaiqian/99bill.cer"), Path.Combine(Root, "Payment/kuaiqian/99bill.cert.rsa.20140728.cer"), true);
            Order o = PlaceOrder(7, "1001|", "kq-pass");
            string cents = (o.Need * 100).ToString("f0");
            o.Shopper.Get("Pay.aspx?OrderID=" + o.Id);
            var fields = Regex.Matches(o.Shopper.Html, "name='(\\w+)' value='([^']*)'").Cast<Match>().ToDictionary(m => m.Groups[1].Value, m => m.Groups[2].Value);
            Assert.Equal(new[] { o.No, cents, Site.Root + "Payment/BillReceive.aspx" }, new[] { fields["orderId"], fields["orderAmount"], fields["bgUrl"] });
            string signed = string.Join("&", fields.Where(f => f.Key != "signMsg" && f.Value != "").Select(f => f.Key + "=" + f.Value));
            Assert.True(((RSACryptoServiceProvider)merchant.PublicKey.Key).VerifyData(Encoding.UTF8.GetBytes(signed), new SHA1CryptoServiceProvider(),
                Convert.FromBase64String(fields["signMsg"])), o.Shopper.Html);

            var bank = new Site();
            Func<X509Certificate2, string, string> notice = (key, sentAmount) =>
            {
                var f = new[] { "merchantAcctId=1001", "version=v2.0", "language=1", "signType=4", "payType=00", "orderId=" + o.No, "orderTime=" + fields["orderTime"],
                    "orderAmount=" + cents, "dealId=KQ" + o.Id, "dealTime=20261215120000", "payAmount=" + cents, "fee=0", "payResult=10" };
                var form = f.ToDictionary(p => p.Split('=')[0], p => p.Split('=')[1]);
                form["payAmount"] = sentAmount;
                form["signMsg"] = Sign(key, string.Join("&", f));
                return bank.Post("Payment/BillReceive.aspx", form);
            };

            notice(merchant, cents);
            notice(bankCert, "1");
            Assert.Equal(0, Status(o.Id));
            Assert.Contains("<result>1</result>", notice(bankCert, cents));
            Assert.Equal(2, Status(o.Id));
        }

        [Fact]
        public void CiticRequestIsSignedWithMerchantKeyAndReturnSignedWithBankCertificateKeyPays()
        {
            X509Certificate2 bankCert = Keys("Payment/ChinaCiticBank", "server", "citic"), merchant = Keys("Payment/ChinaCiticBank", "test", "citic");
            Order o = PlaceOrder(36, "CITIC01|", "citic");
            string cents = (o.Need * 100).ToString("f0").PadLeft(13, '0');
            // The bank's login service (web.config's CITIC service address): the test answers the one login with a token.
            string login = null;
            var service = new HttpListener();
            service.Prefixes.Add("http://127.0.0.1:8836/Payment/services/");
            service.Start();
            var answer = System.Threading.Tasks.Task.Run(() =>
            {
                HttpListenerContext c = service.GetContext();
                using (var r = new StreamReader(c.Request.InputStream)) login = r.ReadToEnd();
                byte[] soap = Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>"
                    + "<ns2:loginResponse xmlns:ns2=\"http://services.payment.citic.com/\"><return>&lt;message&gt;&lt;retCode&gt;0000000&lt;/retCode&gt;&lt;resParam&gt;&lt;token&gt;T"
                    + o.Id + "&lt;/token&gt;&lt;/resParam&gt;&lt;/message&gt;</return></ns2:loginResponse></soap:Body></soap:Envelope>");
                c.Response.ContentType = "text/xml; charset=utf-8";
                c.Response.OutputStream.Write(soap, 0, soap.Length);
                c.Response.Close();
            });
            try { o.Shopper.Get("Pay.aspx?OrderID=" + o.Id); answer.Wait(10000); }
            finally { service.Close(); }
            Assert.Contains("merchantID&gt;CITIC01&lt;", login);
            string paReq = Encoding.UTF8.GetString(Convert.FromBase64String(Regex.Match(o.Shopper.Html, "name='PaReq' type='hidden' value='([^']*)'").Groups[1].Value));
            Func<string, string> field = n => Regex.Match(paReq, "<" + n + ">([^<]*)</" + n + ">").Groups[1].Value;
            Assert.Equal(new[] { o.No, cents, "T" + o.Id }, new[] { field("orderID"), field("purchAmount"), field("token") });
            Assert.True(((RSACryptoServiceProvider)merchant.PublicKey.Key).VerifyData(Encoding.UTF8.GetBytes(o.No.PadRight(19, ' ') + field("batchNo") + field("posID") + cents
                + field("timeStamp")), new SHA1CryptoServiceProvider(), Convert.FromBase64String(field("signature"))), paReq);
            var bank = new Site();
            Func<string, string, string> paRes = (signedAmount, sentAmount) =>
            {
                string sig = Sign(bankCert, o.No.PadRight(19, ' ') + "000002" + "123456" + signedAmount + "0000000" + "00000000012345678");
                string xml = "<?xml version=\"1.0\"?><message><orderID>" + o.No + "</orderID><batchNo>000002</batchNo><posID>123456</posID><totalAmt>" + sentAmount
                    + "</totalAmt><retCode>0000000</retCode><timeStamp>00000000012345678</timeStamp><signature>" + sig + "</signature></message>";
                return bank.Post("Payment/ChinaCiticBankReturn.aspx", new Dictionary<string, string> { { "PaRes", Convert.ToBase64String(Encoding.UTF8.GetBytes(xml)) } });
            };

            Assert.Contains("验签失败", paRes(cents, "0000000000001"));
            Assert.Equal(0, Status(o.Id));
            Assert.Contains("支付成功", paRes(cents, cents));
            Assert.Equal(2, Status(o.Id));
        }

        [Fact]
        public void CmbReturnSignedWithBankKeyPaysAndForgedOnesAreRefused()
        {
            X509Certificate2 bankCert = Keys("Payment/cmbkey", "public", "cmb");
            File.Copy(Path.Combine(Root, "Payment/cmbkey/public.pem"), Path.Combine(Root, "Payment/cmbkey/public.key"), true);
            Order o = PlaceOrder(34, "0010|", "cmbkey");
            string amount = o.Need.ToString("f2");
            o.Shopper.Get("Pay.aspx?OrderID=" + o.Id);
            Assert.Contains("name='billno' value='" + o.No.Substring(2, 10) + "'", o.Shopper.Html);
            Assert.Contains("name='amount' value='" + amount + "'", o.Shopper.Html);

            var bank = new Site();
            Func<Order, string, string, string, string> notice = (ord, page, signedAmount, sentAmount) =>
            {
                string msg = "0010" + ord.No.Substring(2, 10) + "000" + "CMB" + ord.Id.ToString().PadLeft(17, '0');
                string text = "Succeed=Y&CoNo=0010&BillNo=" + ord.No.Substring(2, 10) + "&Amount=" + signedAmount + "&Date=20261215&MerchantPara=" + ord.No + "&Msg=" + msg;
                byte[] sig = Convert.FromBase64String(Sign(bankCert, text));
                return bank.Get("Payment/" + page + "?Succeed=Y&CoNo=0010&BillNo=" + ord.No.Substring(2, 10) + "&Amount=" + sentAmount + "&Date=20261215&MerchantPara=" + ord.No
                    + "&Msg=" + msg + "&Signature=" + BitConverter.ToString(sig).Replace("-", ""));
            };

            Assert.Contains("验签失败", notice(o, "CMBReturn.aspx", amount, "0.01"));
            Assert.Contains("验签失败", notice(o, "CMBTelReturn.aspx", amount, "0.01"));
            Assert.Equal(0, Status(o.Id));
            Assert.Contains("支付成功", notice(o, "CMBReturn.aspx", amount, amount));
            notice(o, "CMBReturn.aspx", amount, amount);
            Assert.Equal(2, Status(o.Id));

            // phone pay (39) finds the order by the year's two digits and BillNo
            Order t = PlaceOrder(39, "0010|", "cmbkey");
            Assert.Contains("支付成功", notice(t, "CMBTelReturn.aspx", t.Need.ToString("f2"), t.Need.ToString("f2")));
            Assert.Equal(2, Status(t.Id));
            Assert.Equal(1, Receipts(o.No));
        }

        [Fact]
        public void BankOfShanghaiRequestIsSignedWithMerchantKeyAndGatewaySignedNoticePays()
        {
            var merchant = (RSACryptoServiceProvider)Keys("Payment/Bankofshanghai", "merchant", "boc").PrivateKey;
            var gateway = (RSACryptoServiceProvider)Keys("Payment/Bankofshanghai", "gateway", "boc").PrivateKey;
            File.WriteAllText(Path.Combine(Root, "Payment/Bankofshanghai/MerKey_808080.xml"), merchant.ToXmlString(true));
            File.WriteAllText(Path.Combine(Root, "Payment/Bankofshanghai/GatewayPublicKey.xml"), gateway.ToXmlString(false));
            Order o = PlaceOrder(33, "808080|", "");
            string cents = (o.Need * 100).ToString("f0").PadLeft(12, '0');
            o.Shopper.Get("Pay.aspx?OrderID=" + o.Id);
            string signed = Regex.Match(o.Shopper.Html, "name='ChkValue' value='([0-9A-F]{256})'").Groups[1].Value;
            string date = Regex.Match(o.Shopper.Html, "name='TransDate' value='(\\d{8})'").Groups[1].Value;
            string ordId = o.No.PadRight(16, '0');
            Assert.True(merchant.VerifyData(Encoding.UTF8.GetBytes("808080" + ordId + cents + "156" + date + "0001" + o.No), new SHA1CryptoServiceProvider(),
                Enumerable.Range(0, 128).Select(i => Convert.ToByte(signed.Substring(2 * i, 2), 16)).ToArray()), o.Shopper.Html);

            var bank = new Site();
            Action<RSACryptoServiceProvider, string, string> notice = (key, sentAmount, priv1) =>
            {
                byte[] sig = key.SignData(Encoding.UTF8.GetBytes("808080" + ordId + cents + "156" + date + "0001" + "1001"), new SHA1CryptoServiceProvider());
                bank.Post("Payment/Bankofshanghai_Notify.aspx", new Dictionary<string, string> {
                    { "MerId", "808080" }, { "OrderNo", ordId }, { "Amount", sentAmount }, { "CurrencyCode", "156" }, { "TransDate", date }, { "TransType", "0001" },
                    { "Priv1", priv1 }, { "GateId", "G" + o.Id }, { "status", "1001" }, { "checkvalue", BitConverter.ToString(sig).Replace("-", "") } });
                Assert.Equal(200, bank.Status);
            };

            notice(merchant, cents, o.No);
            notice(gateway, "000000000001", o.No);
            Assert.Equal(0, Status(o.Id));
            // this order's signed notice, sent with another order's number in Priv1, leaves that order unpaid
            Order other = PlaceOrder(33, "808080|", "");
            notice(gateway, cents, other.No);
            Assert.Equal(0, Status(other.Id));
            notice(gateway, cents, o.No);
            Assert.Equal(2, Status(o.Id));
        }

        [Fact]
        public void IcbcRequestIsSignedWithMerchantKeyAndBankSignedNoticePaysOnce()
        {
            X509Certificate2 cert = Keys("Payment/ICBCKey", "solvevio", "icbc-pass");
            File.Copy(Path.Combine(Root, "Payment/ICBCKey/solvevio.pem"), Path.Combine(Root, "Payment/ICBCKey/solvevio.crt"), true);
            File.Copy(Path.Combine(Root, "Payment/ICBCKey/solvevio.pfx"), Path.Combine(Root, "Payment/ICBCKey/solvevio.key"), true);
            Order o = PlaceOrder(35, "6222000000000001|MER001", "icbc-pass");
            o.Shopper.Get("Pay.aspx?OrderID=" + o.Id);
            string tranData = Encoding.UTF8.GetString(Convert.FromBase64String(Regex.Match(o.Shopper.Html, "name='tranData' type='hidden' value='([^']*)'").Groups[1].Value));
            string merSign = Regex.Match(o.Shopper.Html, "name='merSignMsg' type='hidden' value='([^']*)'").Groups[1].Value;
            Assert.Contains("<orderid>" + o.No + "</orderid>", tranData);
            Assert.True(((RSACryptoServiceProvider)cert.PublicKey.Key).VerifyData(Encoding.UTF8.GetBytes(tranData), new SHA1CryptoServiceProvider(), Convert.FromBase64String(merSign)));

            var bank = new Site();
            Func<string, string, string> notice = (amount, signature) =>
                bank.Post("Payment/ICBCReturn.aspx", new Dictionary<string, string> { { "merVAR", "test" },
                    { "notifyData", Convert.ToBase64String(Encoding.UTF8.GetBytes(Notify(amount))) }, { "signMsg", signature } });
            string cents = (o.Need * 100).ToString("f0");
            string good = Sign(cert, Notify(cents));

            Assert.Contains("验签失败", notice("1", good));
            Assert.Equal(0, Status(o.Id));
            Assert.Contains("支付成功", notice(cents, good));
            notice(cents, good);
            Assert.Equal(2, Status(o.Id));
            Assert.Equal(1, Receipts(o.No));

            string Notify(string amount) => "<?xml version=\"1.0\" encoding=\"GBK\"?><B2CRes><orderInfo><orderid>" + o.No + "</orderid><amount>" + amount
                + "</amount><merAcct>6222000000000001</merAcct></orderInfo><bank><TranSerialNo>ICBC" + o.Id + "</TranSerialNo><tranStat>1</tranStat></bank></B2CRes>";
        }

        [Fact]
        public void CommRequestIsSignedWithMerchantKeyAndBankSignedNoticePays()
        {
            X509Certificate2 merchant = Keys("Payment/Comm", "merchant", "comm-pass");
            X509Certificate2 bankCert = Keys("Payment/Comm", "bank", "comm-pass");
            File.WriteAllText(Path.Combine(Root, "Payment/Comm/B2CMerchant.xml"), "<?xml version=\"1.0\"?><B2CMerchant><merchantID>301310000000001</merchantID>"
                + "<orderURL>http://127.0.0.1/comm/order</orderURL><merchantCertFile>merchant.pfx</merchantCertFile><merchantCertPassword>comm-pass</merchantCertPassword>"
                + "<bankCertFile>bank.cer</bankCertFile></B2CMerchant>");
            Order o = PlaceOrder(32, "301310000000001|", "");
            o.Shopper.Get("Pay.aspx?OrderID=" + o.Id);
            var fields = Regex.Matches(o.Shopper.Html, "name = '(\\w+)' value ?= ?'([^']*)'").Cast<Match>().ToDictionary(m => m.Groups[1].Value, m => m.Groups[2].Value);
            Assert.Equal(o.No, fields["orderid"]);
            string signed = string.Join("|", new[] { "interfaceVersion", "merID", "orderid", "orderDate", "orderTime", "tranType", "amount", "curType", "orderContent",
                "orderMono", "phdFlag", "notifyType", "merURL", "goodsURL", "jumpSeconds", "payBatchNo", "proxyMerName", "proxyMerType", "proxyMerCredentials", "netType" }
                .Select(f => fields[f]));
            Assert.True(((RSACryptoServiceProvider)merchant.PublicKey.Key).VerifyData(Encoding.UTF8.GetBytes(signed), new SHA1CryptoServiceProvider(),
                Convert.FromBase64String(fields["merSignMsg"])), o.Shopper.Html);

            var bank = new Site();
            string amount = o.Need.ToString("f2");
            Func<string, string, string> notice = (sentAmount, signature) => bank.Post(fields["merURL"], new Dictionary<string, string> { { "notifyMsg",
                "301310000000001|" + o.No + "|" + sentAmount + "|CNY|20261215|120000|0|20261215|COMM" + o.Id + "|1|0.00|1|||" + signature } });
            string good = Sign(bankCert, "301310000000001|" + o.No + "|" + amount + "|CNY|20261215|120000|0|20261215|COMM" + o.Id + "|1|0.00|1|||");

            notice("0.01", good);
            notice(amount, Sign(merchant, "301310000000001|" + o.No + "|" + amount + "|CNY|20261215|120000|0|20261215|COMM" + o.Id + "|1|0.00|1|||"));
            Assert.Equal(0, Status(o.Id));
            notice(amount, good);
            notice(amount, good);
            Assert.Equal(2, Status(o.Id));
            Assert.Equal(1, Receipts(o.No));
        }

        [Fact]
        public void AbcNoticeSignedWithBankKeyPaysAndForgedOneIsRefused()
        {
            X509Certificate2 bankCert = Keys("Payment/ABC", "TrustPay", "abc");
            Order o = PlaceOrder(38, "103881000000001|", "");
            o.Shopper.Get("Pay.aspx?OrderID=" + o.Id);
            Assert.Contains("ReturnCode   = [9999]", o.Shopper.Html);

            var bank = new Site();
            string amount = o.Need.ToString("f2");
            Func<string, string> message = sentAmount => "<Message><TrxResponse><ReturnCode>0000</ReturnCode><OrderNo>" + o.No + "</OrderNo><Amount>" + sentAmount
                + "</Amount><VoucherNo>ABC" + o.Id + "</VoucherNo><MerchantRemarks>" + o.Id + "</MerchantRemarks></TrxResponse></Message>";
            Func<string, string, string> notice = (page, msg) => bank.Post("Payment/" + page, new Dictionary<string, string> {
                { "MSG", Convert.ToBase64String(Encoding.UTF8.GetBytes("<MSG>" + msg + "<Signature>" + Sign(bankCert, message(amount)) + "</Signature></MSG>")) } });

            Assert.Contains("ABCReturn.aspx</URL>", notice("ABCNotify.aspx", message("0.01")));
            Assert.Contains("支付失败", notice("ABCReturn.aspx", message("0.01")));
            Assert.Equal(0, Status(o.Id));
            Assert.Contains("支付成功", notice("ABCReturn.aspx", message(amount)));
            notice("ABCNotify.aspx", message(amount));
            notice("ABCNotify.aspx", message(amount));
            Assert.Equal(2, Status(o.Id));
            Assert.Equal(1, Receipts(o.No));
        }

        /// <summary>
        /// Gateways whose bank library can't be had: CMB's credit-card notice is checked by a native library (CDPayLib.dll), Everbright's by
        /// CFCA's kit, which stays uninitialised without its licence. Their requests are still built; their notices leave the order unpaid.
        /// </summary>
        [Fact]
        public void CmbCreditAndEverbrightBuildRequestsButTheirNoticesAreRefused()
        {
            Order cmb = PlaceOrder(31, "000123|", "cmbcredit-key");
            cmb.Shopper.Get("Pay.aspx?OrderID=" + cmb.Id);
            string request = Regex.Match(cmb.Shopper.Html, "name='Request' value='([^']*)'").Groups[1].Value;
            string head = request.Substring(request.IndexOf("<$Head$>"), request.IndexOf("</$Body$>") + 9 - request.IndexOf("<$Head$>"));
            using (var sha1 = SHA1.Create())
                Assert.Contains("<$Signature$>" + BitConverter.ToString(sha1.ComputeHash(Encoding.UTF8.GetBytes("cmbcredit-key" + head))).Replace("-", "").ToLowerInvariant(), request);
            var bank = new Site();
            string amount = cmb.Need.ToString();
            bank.Get("CMBPaymentReturn.aspx?Notice=" + Uri.EscapeDataString("<$ResultFlag$>Y</$ResultFlag$><$MchMchNbr$>000123</$MchMchNbr$><$MchBllNbr$>" + cmb.No.Substring(2, 10)
                + "</$MchBllNbr$><$MchBllDat$>20261215</$MchBllDat$><$MchBllTim$>120000</$MchBllTim$><$TrxBllAmt$>" + amount + "</$TrxBllAmt$><$TrxPedCnt$>1</$TrxPedCnt$><$MchNtfPam$>"
                + cmb.No + "</$MchNtfPam$><$TrxTrxCcy$>156</$TrxTrxCcy$><$CrdBllNbr$>C" + cmb.Id + "</$CrdBllNbr$><$CrdBllRef$>R</$CrdBllRef$><$CrdAutCod$>A</$CrdAutCod$><$Signature$>forged</$Signature$>"));
            Assert.Equal(0, Status(cmb.Id));

            Order eb = PlaceOrder(37, "303584093990001|", "");
            Assert.Contains("请选择签名证书", eb.Shopper.Get("Pay.aspx?OrderID=" + eb.Id));
            bank.Post("Payment/EverbrightBrankReturn.aspx", new Dictionary<string, string> { { "signMsg", Convert.ToBase64String(Encoding.UTF8.GetBytes("<stream><TranResult>0</TranResult><OriOrderNo>"
                + eb.No + "</OriOrderNo><OrderAmt>" + eb.Need + "</OrderAmt><PayNo>EB" + eb.Id + "</PayNo></stream>")) } });
            Assert.Equal(0, Status(eb.Id));
        }
    }
}
