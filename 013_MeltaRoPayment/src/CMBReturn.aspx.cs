/*
 * Handles the browser return from a bank payment page. It reads the bank's fields into the
 * NetPayResult held in result, and checks the bank's signature with a public key file. On a
 * verified success it records the payment against the stored order. Only a first request is
 * processed, not a postback. The outcome is left in result.Flag (1 for success, -1 for failure)
 * and result.Tooltip, and failures are written to the notify log.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.Services;
using System.Xml.Serialization;
using MeltaRo.Utility;
using MeltaRo.Common;
using CMBCHINALib;
using MeltaRo.Entity;
using MeltaRo.Logger;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using com.yeepay;

namespace MeltaRo.Payment
{
    public partial class CMBReturn : PaymentBase
    {
        #region 绑定支付返回结果对象
        /// <summary>
        /// Public so the page can read it after Page_Load. When the signature passes but no order
        /// row is found, Page_Load leaves Flag and Tooltip unset.
        /// </summary>
        public NetPayResult result = new NetPayResult();
        #endregion

        #region Page_Load(object sender, System.EventArgs e)
        protected void Page_Load(object sender, System.EventArgs e)
        {
            if (!Page.IsPostBack)
            {

                // Msg is kept raw because it is both signed and parsed. It must hold at least 37
                // characters, since characters 17 through 36 become OutTradeNo below; a shorter or
                // missing Msg makes Substring throw before any check. Succeed defaults to "N", so
                // a request without it takes the failure branch.
                string Msg = Utils.ReqStrParams("Msg", "");
                result.Status = Utils.ReqStrParams("Succeed", "N");
                result.MerID = Utils.ReqStrParams("CoNo", "");
                result.PayMoney = Utils.ReqStrParams("Amount", "");
                result.OrderNo = Utils.ReqStrParams("BillNo", "");
                result.OrderTime = Utils.ReqStrParams("Date", "");
                result.PrivateData = Utils.ReqStrParams("MerchantPara", "");
                result.Sign = Utils.ReqStrParams("Signature", "");
                //商户前台返回的订单ID
                result.OutTradeNo = Msg.Substring(17, 20);

                // Only a reported success is verified. Any other Succeed value is logged as a
                // payment failure without checking the signature.
                if (result.Status == "Y")
                {
                    FirmClientClass firm = new FirmClientClass();
                    //顺序不能乱
                    string result1 = "Succeed=" + result.Status + "&CoNo=" + result.MerID + "&BillNo=" + result.OrderNo + "&Amount=" + result.PayMoney + "&Date=" + result.OrderTime + "&MerchantPara=" + result.PrivateData + "&Msg=" + Msg + "&signature=" + result.Sign;
                    // The rebuilt string carries the signature under the lowercase name signature
                    // and is checked against the public key under /payment/cmbkey. A return of 0
                    // is treated as a valid signature; any other value is passed to exGetLastErr
                    // for the log.
                    short retirnValue = firm.exCheckInfoFromBank(Server.MapPath("/payment/cmbkey/public.key"), result1);
                    if (retirnValue == 0) 
                    {
                        //获取订单支付方式
                        DataTable payType = OrderDB.GetOrderPaymentType(result.PrivateData); 
                        // The order is looked up by MerchantPara, not BillNo. If no row matches,
                        // nothing is recorded and no outcome is set.
                        if (payType.Rows.Count > 0)
                        {
                            result.OrderID = Utils.Parse<int>(payType.Rows[0]["OrderID"]).ToString();
                            PayNotify payondelivery = new PayNotify();
                            payondelivery.OrderNo = result.PrivateData;
                            // decimal.Parse throws if Amount is empty or not a plain number, so a
                            // verified but malformed amount aborts the page.
                            payondelivery.PayMoney = decimal.Parse(result.PayMoney);
                            payondelivery.PayMethod = (int)PayMethod.PayOnline;
                            payondelivery.PaymentName = "招商银行支付接口";
                            payondelivery.PayerName = Utils.Parse<string>(payType.Rows[0]["ReceiverName"]);
                            payondelivery.PayerBank = "招商银行";
                            payondelivery.PayerAccount = "";
                            payondelivery.SellerBank = "招商银行";
                            payondelivery.SellerAccount = result.MerID;
                            payondelivery.WorkPeople = "system";
                            payondelivery.PayTime = DateTime.Now.ToString();
                            payondelivery.OutTradeNo = result.OutTradeNo;
                            payondelivery.Remark = "招商银行付款通知";
                            payondelivery.Status = Status.Normal;
                            payondelivery.OpRule = "系统";
                            int returnValue = 0;
                            // Posts the payment notice built above. Success is reported to the
                            // page as soon as this call returns without throwing.
                            OrderDB.OrderPayNotify(payondelivery, ref returnValue);
                            result.Flag = 1;
                            result.Tooltip = "支付成功！";
                        }
                    }
                    else
                    {
                        result.Flag = -1;
                        result.Tooltip = "验签失败！";
                        // Besides the raw Msg and signature, the log line prints CuryID, TransType
                        // and GateID, which this page never assigns.
                        string logger = "验签失败->LastErr:" + firm.exGetLastErr(retirnValue) + ";订单编号：" + result.OrderNo + ",返回数据：merId:" + result.MerID + "|merOrdId:" + result.OrderNo + "|transAmt:" + result.PayMoney + "|curyId:" + result.CuryID + "|merDate:" + result.OrderTime + "|transType:" + result.TransType + "|type:" + result.GateID + "|status:" + result.Status + "|signedDoc:" + result.Sign + "|Msg:" + Msg;
                        MeltaRoLogger.AddNotifyLogger("招商银行支付接口", logger);
                    }
                }
                else
                {
                    result.Flag = -1;
                    result.Tooltip = "支付失败！";
                    string logger = "支付失败->订单编号：" + result.OrderNo + ",返回数据：merId:" + result.MerID + "|merOrdId:" + result.OrderNo + "|transAmt:" + result.PayMoney + "|curyId:" + result.CuryID + "|merDate:" + result.OrderTime + "|transType:" + result.TransType + "|type:" + result.GateID + "|status:" + result.Status + "|signedDoc:" + result.Sign + "|Msg:" + Msg;
                    MeltaRoLogger.AddNotifyLogger("招商银行支付接口", logger);
                }
            }
        }
        #endregion
    }
}
