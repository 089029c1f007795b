/*
 * Receives the payment gateway's result callback for an order and rebuilds the signed plaintext
 * from the request fields in a fixed order. It then checks the Base64 signature against the RSA
 * public key in a certificate file, using SHA-1 with PKCS#1. A verified result of "10" for a known
 * order is recorded through OrderDB.OrderPayNotify, while any other verified result and any
 * signature mismatch is only logged. Both of those paths then write a result element of 1 with a
 * redirect address. An exception anywhere in the check is logged and leaves the reply empty.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;
using MeltaRo.Entity;
using MeltaRo.Common;
using MeltaRo.Logger;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using System.Text;

namespace MeltaRo.Payment 
{
    public class BillReceive : PaymentBase
    {
        protected HtmlForm Form1;
        protected Label Lab_orderid;
        protected Label Lab_amount;
        protected Label Lab_result;

        protected void Page_Load(object sender, EventArgs e)
        {
            // The callback is handled only on the first request; a postback of the page does
            // nothing.
            if (!IsPostBack)
            {
                //取得加密前的字符串
                string merchantAcctId = MeltaRo.Common.Utils.ReqStrParams("merchantAcctId", "");//商户代码
                string version = MeltaRo.Common.Utils.ReqStrParams("version", "");//版本号，固定为v2.0
                string language = MeltaRo.Common.Utils.ReqStrParams("language", "");//语言类型：1代表中文
                string signType = MeltaRo.Common.Utils.ReqStrParams("signType", "");//签名类型：4代表PKI数字签名方式
                string payType = MeltaRo.Common.Utils.ReqStrParams("payType", "");//支付方式：00：全部；01：银行卡支付；02：神州行卡支付
                string bankId = MeltaRo.Common.Utils.ReqStrParams("bankId", "");//银行编号：当payType为01时有效
                string orderId = MeltaRo.Common.Utils.ReqStrParams("orderId", "");//商户唯一订单号
                string orderTime = MeltaRo.Common.Utils.ReqStrParams("orderTime", "");//商户订单提交时间14位数字，年月日时分秒[YYYYMMDDHHMMSS]，China TimeZone
                string orderAmount = MeltaRo.Common.Utils.ReqStrParams("orderAmount", "");//商户订单总金额:整型数字，如1.00：只能为RMB 100
                string dealId = MeltaRo.Common.Utils.ReqStrParams("dealId", "");//快钱交易号
                string bankDealId = MeltaRo.Common.Utils.ReqStrParams("bankDealId", "");//银行交易号
                string dealTime = MeltaRo.Common.Utils.ReqStrParams("dealTime", "");//快钱交易时间14位数字，年月日时分秒[YYYYMMDDHHMMSS]
                string payAmount = MeltaRo.Common.Utils.ReqStrParams("payAmount", "");//实际支付金额:整型数字，如1.00：只能为RMB 100
                string fee = MeltaRo.Common.Utils.ReqStrParams("fee", "");//交易手续费
                string ext1 = MeltaRo.Common.Utils.ReqStrParams("ext1", "");//扩展字段1
                string ext2 = MeltaRo.Common.Utils.ReqStrParams("ext2", "");//扩展字段2
                string payResult = MeltaRo.Common.Utils.ReqStrParams("payResult", "");//处理结果：10支付成功；11支付失败
                string errCode = MeltaRo.Common.Utils.ReqStrParams("errCode", "");//错误代码
                string signMsg = MeltaRo.Common.Utils.ReqStrParams("signMsg", "");//加密签名串

                try
                {
                    //连接签名明文
                    string merchantSignMsgVal = "";
                    // appendParam is called in the exact field order the signature was made over,
                    // so reordering, adding or dropping a call changes the plaintext and makes
                    // every check fail; signMsg itself is not part of the plaintext.
                    KuaiQianPayment kp = new KuaiQianPayment();
                    merchantSignMsgVal = kp.appendParam(merchantSignMsgVal, "merchantAcctId", merchantAcctId);
                    merchantSignMsgVal = kp.appendParam(merchantSignMsgVal, "version", version);
                    merchantSignMsgVal = kp.appendParam(merchantSignMsgVal, "language", language);
                    merchantSignMsgVal = kp.appendParam(merchantSignMsgVal, "signType", signType);
                    merchantSignMsgVal = kp.appendParam(merchantSignMsgVal, "payType", payType);
                    merchantSignMsgVal = kp.appendParam(merchantSignMsgVal, "bankId", bankId);
                    merchantSignMsgVal = kp.appendParam(merchantSignMsgVal, "orderId", orderId);
                    merchantSignMsgVal = kp.appendParam(merchantSignMsgVal, "orderTime", orderTime);
                    merchantSignMsgVal = kp.appendParam(merchantSignMsgVal, "orderAmount", orderAmount);
                    merchantSignMsgVal = kp.appendParam(merchantSignMsgVal, "dealId", dealId);
                    merchantSignMsgVal = kp.appendParam(merchantSignMsgVal, "bankDealId", bankDealId);
                    merchantSignMsgVal = kp.appendParam(merchantSignMsgVal, "dealTime", dealTime);
                    merchantSignMsgVal = kp.appendParam(merchantSignMsgVal, "payAmount", payAmount);
                    merchantSignMsgVal = kp.appendParam(merchantSignMsgVal, "fee", fee);
                    merchantSignMsgVal = kp.appendParam(merchantSignMsgVal, "ext1", ext1);
                    merchantSignMsgVal = kp.appendParam(merchantSignMsgVal, "ext2", ext2);
                    merchantSignMsgVal = kp.appendParam(merchantSignMsgVal, "payResult", payResult);
                    merchantSignMsgVal = kp.appendParam(merchantSignMsgVal, "errCode", errCode);

                    

                    //校验前台数据
                    Byte[] merchantSignMsg = System.Text.Encoding.UTF8.GetBytes(merchantSignMsgVal);

                    // FromBase64String throws on an empty or malformed signMsg, which lands in the
                    // catch block, so nothing is recorded and no reply is written.
                    Byte[] signMsgBytes = System.Convert.FromBase64String(signMsg);

                    

                    // The certificate path is resolved against this page's directory and opened
                    // with an empty password; only its public key is used.
                    X509Certificate2 cert = new X509Certificate2(Server.MapPath("kuaiqian/99bill.cert.rsa.20140728.cer"), "");


                    RSACryptoServiceProvider r = (RSACryptoServiceProvider)cert.PublicKey.Key;
                    // Exports only the public parameters of the key and imports them back into the
                    // same provider before it is handed to the deformatter.
                    r.ImportCspBlob(r.ExportCspBlob(false));



                    RSAPKCS1SignatureDeformatter s = new RSAPKCS1SignatureDeformatter(r);

                    // The hash name set here must match the SHA-1 digest computed below over the
                    // UTF-8 plaintext.
                    s.SetHashAlgorithm("SHA1");

                    SHA1CryptoServiceProvider sha = new SHA1CryptoServiceProvider();
                    byte[] hashValue = sha.ComputeHash(merchantSignMsg);


                    if (s.VerifySignature(hashValue, signMsgBytes))
                    {
                        // Only "10" counts as paid; every other code goes to the default branch
                        // and is logged with the order data.
                        switch (payResult)
                        {
                            //在接收到异步返回结果后需回写success表示接收成功
                            case "10":
                                // The order must already exist; when the lookup returns no rows,
                                // the payment is neither recorded nor logged.
                                DataTable dt = MeltaRo.Utility.OrderDB.GetOrderPaymentType(orderId);
                                if (dt.Rows.Count > 0)
                                {
                                    PayNotify notify = new PayNotify();
                                    notify.OrderNo = orderId;
                                    // payAmount is an integer count of hundredths, so "100"
                                    // becomes 1.00; a non-numeric value throws and ends in the
                                    // catch block.
                                    notify.PayMoney = decimal.Parse(payAmount) / 100;
                                    notify.PayMethod = (int)PayMethod.PayOnline;
                                    notify.PaymentName = "快钱支付接口支付";
                                    notify.PayerName = MeltaRo.Common.Utils.Parse<string>(dt.Rows[0]["ReceiverName"]);
                                    notify.PayerBank = "快钱支付";
                                    notify.PayerAccount = "";
                                    notify.SellerBank = "快钱支付";
                                    notify.SellerAccount = merchantAcctId;
                                    notify.WorkPeople = "system";
                                    notify.PayTime = DateTime.Now.ToString();
                                    notify.OutTradeNo = "";
                                    notify.Remark = "快钱支付付款通知";
                                    notify.Status = Status.Normal;
                                    notify.OpRule = "系统";
                                    int errorFlag=0;
                                    OrderDB.OrderPayNotify(notify, ref errorFlag);
                                }
                                break;
                            default:
                                string res_s = "支付失败→订单编号：" + orderId + ",返回数据：merId:" + merchantAcctId + "|merOrdId:" + orderId + "|transAmt:" + payAmount + "|curyId:" + payType + "|merDate:" + orderTime;
                                MeltaRoLogger.AddNotifyLogger("快钱支付接口", res_s);
                                break;

                        }
                    }
                    else
                    {
                        // The log keeps both the rebuilt plaintext and the received signature so a
                        // mismatch can be compared afterwards.
                        string res = "验签失败→订单编号：" + orderId + ",返回数据：merId:" + merchantAcctId + "|merOrdId:" + orderId + "|transAmt:" + payAmount + "|curyId:" + payType + "|merDate:" + orderTime + "|merchantSignMsgVal:" + merchantSignMsgVal + "|signMsg" + signMsg;
                        MeltaRoLogger.AddNotifyLogger("快钱支付接口", res);
                    }

                    // This reply is written for both a verified and an unverified signature and
                    // tells the gateway where to send the payer.
                    Response.Write("<result>1</result><redirecturl>" + webSite + "payment/BillReceiveShow.aspx</redirecturl>");
                }
                catch (Exception err)
                {
                    // The catch also covers lookup and database errors, and since it writes no
                    // reply, the gateway receives an empty body in these cases.
                    string res = "页面错误→错误信息：" + err.Message + ";订单编号：" + orderId + ",返回数据：merId:" + merchantAcctId + "|merOrdId:" + orderId + "|transAmt:" + payAmount + "|curyId:" + payType + "|merDate:" + orderTime;
                    MeltaRoLogger.AddNotifyLogger("快钱支付接口", res);
                }
            }
        }

        /// <summary>
        /// Calls the empty InitializeComponent before the base initialization.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
        }
    }
}
