/*
 * Handles the return request for a payment. It reads the posted gateway fields and rebuilds from
 * them the string that was signed, then checks the posted signature against the public key of a
 * certificate file stored next to the page. The outcome goes only into the result object: Flag is
 * 1 for a verified payment whose payResult is 10, and -1 otherwise, with a matching tooltip.
 * PayMoney is copied from payAmount before any check, so it holds the posted amount even when
 * verification fails.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using MeltaRo.Common;
using MeltaRo.Entity;

namespace MeltaRo.Payment
{
    public class BillReceiveShow : PaymentBase
    {
        protected Label Lab_orderId;
        protected Label Lab_orderAmount;
        protected Label Lab_msg;

        /// <summary>
        /// Holds the outcome of Page_Load. Flag and Tooltip are set on every path that reaches the
        /// signature check, and PayMoney is set before that check.
        /// </summary>
        public NetPayResult result = new NetPayResult();

        protected void Page_Load(object sender, EventArgs e)
        {
            string merchant_id = Utils.ReqStrParams("merchantAcctId", "");
            string version = Utils.ReqStrParams("version", "");
            string language = Utils.ReqStrParams("language", "");
            string signType = Utils.ReqStrParams("signType", "");
            string pay_type = Utils.ReqStrParams("payType", "");
            string bank_id = Utils.ReqStrParams("bankId", "");
            string order_no = Utils.ReqStrParams("orderId", "");
            string order_time = Utils.ReqStrParams("orderTime", "");
            string order_amount = Utils.ReqStrParams("orderAmount", "");
            string deal_id = Utils.ReqStrParams("dealId", "");
            string bank_deal_id = Utils.ReqStrParams("bankDealId", "");
            string deal_time = Utils.ReqStrParams("dealTime", "");
            // Only payAmount defaults to 0 rather than empty, so a missing value appears as 0 in
            // PayMoney and is also passed to appendParam as 0.
            string pay_amount = Utils.ReqStrParams("payAmount", "0");
            string fee = Utils.ReqStrParams("fee", "");
            string ext1 = Utils.ReqStrParams("ext1", "");
            string ext2 = Utils.ReqStrParams("ext2", "");
            string pay_result = Utils.ReqStrParams("payResult", "");
            string err_code = Utils.ReqStrParams("errCode", "");
            string sign_msg = Utils.ReqStrParams("signMsg", "");

            string merchant_signMsgVal = "";
            result.PayMoney = pay_amount;

            KuaiQianPayment kq = new KuaiQianPayment();
            // This field order is the layout the signature was made over. The SHA1 digest covers
            // these exact bytes, so adding, dropping or reordering a parameter makes every
            // signature fail. signMsg is left out because it is the signature being checked.
            merchant_signMsgVal = kq.appendParam(merchant_signMsgVal, "merchantAcctId", merchant_id);
            merchant_signMsgVal = kq.appendParam(merchant_signMsgVal, "version", version);
            merchant_signMsgVal = kq.appendParam(merchant_signMsgVal, "language", language);
            merchant_signMsgVal = kq.appendParam(merchant_signMsgVal, "signType", signType);
            merchant_signMsgVal = kq.appendParam(merchant_signMsgVal, "payType", pay_type);
            merchant_signMsgVal = kq.appendParam(merchant_signMsgVal, "bankId", bank_id);
            merchant_signMsgVal = kq.appendParam(merchant_signMsgVal, "orderId", order_no);
            merchant_signMsgVal = kq.appendParam(merchant_signMsgVal, "orderTime", order_time);
            merchant_signMsgVal = kq.appendParam(merchant_signMsgVal, "orderAmount", order_amount);
            merchant_signMsgVal = kq.appendParam(merchant_signMsgVal, "dealId", deal_id);
            merchant_signMsgVal = kq.appendParam(merchant_signMsgVal, "bankDealId", bank_deal_id);
            merchant_signMsgVal = kq.appendParam(merchant_signMsgVal, "dealTime", deal_time);
            merchant_signMsgVal = kq.appendParam(merchant_signMsgVal, "payAmount", pay_amount);
            merchant_signMsgVal = kq.appendParam(merchant_signMsgVal, "fee", fee);
            merchant_signMsgVal = kq.appendParam(merchant_signMsgVal, "ext1", ext1);
            merchant_signMsgVal = kq.appendParam(merchant_signMsgVal, "ext2", ext2);
            merchant_signMsgVal = kq.appendParam(merchant_signMsgVal, "payResult", pay_result);
            merchant_signMsgVal = kq.appendParam(merchant_signMsgVal, "errCode", err_code);

            Byte[] merchant_bMsg = System.Text.Encoding.UTF8.GetBytes(merchant_signMsgVal);   //商户自行组织的MSG
            // Convert.FromBase64String throws FormatException when signMsg is not valid Base64,
            // which ends the request before result.Flag is set.
            Byte[] instruct_bSign = System.Convert.FromBase64String(sign_msg);                //快钱返回加密的数据原文 解base64
            // The path is mapped relative to the page's directory and opened with an empty
            // password, and a missing file throws here.
            X509Certificate2 objCert = new X509Certificate2(Server.MapPath("kuaiqian/99bill.cert.rsa.20140728.cer"), "");                //读取证书

            // The cast throws InvalidCastException unless the certificate carries an RSA key. Only
            // the public key is needed, because verifying a signature uses no private key.
            RSACryptoServiceProvider objRSA = (RSACryptoServiceProvider)objCert.PublicKey.Key;      //读取证书公钥
            // Round-trips the key through a public-only CSP blob before it is handed to the
            // deformatter.
            objRSA.ImportCspBlob(objRSA.ExportCspBlob(false));
            RSAPKCS1SignatureDeformatter objRSAPKCS1SignatureDeformatter = new RSAPKCS1SignatureDeformatter(objRSA); //创建用于解密签名的RSAPKCS1SignatureDeformatter对象 
            // SHA1 here must match the digest computed below, since VerifySignature checks the
            // PKCS#1 signature against that digest under this algorithm.
            objRSAPKCS1SignatureDeformatter.SetHashAlgorithm("SHA1");       //设置签名的摘要算法为SHA1
            Byte[] bInput;
            SHA1CryptoServiceProvider sha = new SHA1CryptoServiceProvider();       //签名摘要的HASH值验证
            bInput = sha.ComputeHash(merchant_bMsg);

            //进行签名验证
            if (objRSAPKCS1SignatureDeformatter.VerifySignature(bInput, instruct_bSign))
            {
                // Only payResult 10 counts as success. Any other code, including an empty one, is
                // reported as a failed payment with Flag -1.
                switch (pay_result)
                {
                    case "10":
                        result.Flag = 1;
                        result.Tooltip = "支付成功！";
                        break;
                    default:
                        result.Flag = -1;
                        result.Tooltip = "支付失败！";
                        break;
                }
            }
            else
            {
                // A bad signature gives the same Flag -1 as a failed payment, so only the Tooltip
                // tells the two apart.
                result.Flag = -1;
                result.Tooltip = "签名错误！";
            }
        }

        protected override void OnInit(EventArgs e)
        {
            // base.OnInit runs before InitializeComponent here, the reverse of ChinaBankReceive,
            // but with an empty InitializeComponent the order has no effect.
            base.OnInit(e);
            InitializeComponent();
        }

        private void InitializeComponent()
        {
        }
    }
}
