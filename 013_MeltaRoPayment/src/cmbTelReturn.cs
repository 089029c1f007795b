/*
 * Handles the bank's telephone-payment return request and copies the query fields into a public
 * NetPayResult. When Succeed is "Y", the response string is rebuilt and checked with the bank's
 * COM client against a public key file. A verified payment for a known order is recorded through
 * OrderDB.OrderPayNotify and marked with Flag 1. A failed check or a non-"Y" status sets Flag -1
 * with a tooltip and is logged.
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

using CMBCHINALib;
using MeltaRo.Utility;
using MeltaRo.Payment;
using MeltaRo.Entity;
using MeltaRo.Common;
using MeltaRo.Logger;

namespace MeltaRo.Payment
{
    public class cmbTelReturn : PaymentBase
    {
        protected HtmlForm form1;

        /// <summary>
        /// Holds the parsed fields plus Flag and Tooltip after Page_Load; Flag is not set here when
        /// the check passes but the order is not found.
        /// </summary>
        public NetPayResult result = new NetPayResult();

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                string orderid = MeltaRo.Common.Utils.ReqStrParams("Msg", "");

                // Succeed defaults to "N", so a request without it is treated as a failed payment.
                result.Status = MeltaRo.Common.Utils.ReqStrParams("Succeed", "N");
                result.MerID = MeltaRo.Common.Utils.ReqStrParams("CoNo", "");
                result.PayMoney = MeltaRo.Common.Utils.ReqStrParams("Amount", "");
                result.OrderNo = MeltaRo.Common.Utils.ReqStrParams("BillNo", "");
                result.OrderTime = MeltaRo.Common.Utils.ReqStrParams("Date", "");
                result.PrivateData = MeltaRo.Common.Utils.ReqStrParams("MerchantPara", "");
                result.Sign = MeltaRo.Common.Utils.ReqStrParams("Signature", "");


                // Takes the 20 characters from index 17 of Msg as the bank trade number; Msg must
                // be at least 37 characters or Substring throws, and this happens before any
                // status check.
                result.OutTradeNo = orderid.Substring(17, 20);

                if (result.Status == "Y")
                {
                    CMBCHINALib.FirmClientClass objFirmClient = new CMBCHINALib.FirmClientClass();
                    
                    string b;
                    short retCode;
                    
                    //******构造真正签名明文***********/
                    b = "Succeed={0}&CoNo={1}&BillNo={2}&Amount={3}&Date={4}&MerchantPara={5}&Msg={6}&signature={7}";
                    // The plaintext lists the fields in this exact order with the raw Msg value
                    // and ends with the received Signature; any change in order or content makes
                    // the check fail.
                    b = string.Format(b, result.Status, result.MerID, result.OrderNo, result.PayMoney,
                       result.OrderTime, result.PrivateData, orderid, result.Sign);

                    /*******开始验证招行返回URL响应信息***********
                      参数：
                      BankPublicKeyFile: 传入招行公钥文件的绝对路径
                      ResponseInfo: 输入签名明文
                    ******************************************/
                    retCode = objFirmClient.exCheckInfoFromBank(Server.MapPath("/payment/cmbkey/public.key"), b);
                    //验签成功
                    if (retCode == 0)
                    {
                        // Reached only when the check returned 0. The stored order number is the
                        // characters at indexes 2 and 3 of Date followed by BillNo, so Date
                        // "12345678" with BillNo "000123" gives "34000123"; the same value becomes
                        // notify.OrderNo.
                        DataTable dt = MeltaRo.Utility.OrderDB.GetOrderPaymentType(result.OrderTime.Substring(2, 2) + result.OrderNo);
                        if (dt.Rows.Count > 0)
                        {
                            result.OrderID = Common.Utils.Parse<int>(dt.Rows[0]["OrderID"]).ToString();
                            PayNotify notify = new PayNotify();
                            notify.OrderNo = result.OrderTime.Substring(2, 2) + result.OrderNo;
                            // Amount is parsed unchanged, and a non-numeric value throws with no
                            // handler on this page.
                            notify.PayMoney = decimal.Parse(result.PayMoney);
                            notify.PayMethod = (int)PayMethod.PayOnline;
                            notify.PaymentName = "招商银行电话支付接口";
                            notify.PayerName = MeltaRo.Common.Utils.Parse<string>(dt.Rows[0]["ReceiverName"]);
                            notify.PayerBank = "招商银行";
                            notify.PayerAccount = "";
                            notify.SellerBank = "招商银行";
                            notify.SellerAccount = result.MerID;
                            notify.WorkPeople = "system";
                            notify.PayTime = DateTime.Now.ToString();
                            notify.OutTradeNo = result.OutTradeNo;
                            notify.Remark = "招商银行付款通知";
                            notify.Status = Status.Normal;
                            notify.OpRule = "系统";
                            int errorFlag = 0;
                            OrderDB.OrderPayNotify(notify, ref errorFlag);
                            result.Flag = 1;
                            result.Tooltip = "支付成功！";
                        }
                    }
                    else
                    {
                        result.Flag = -1;
                        result.Tooltip = "验签失败！";
                        // exGetLastErr turns the nonzero return code into the client's error text
                        // for the log.
                        string res = "验签失败->LastErr:" + objFirmClient.exGetLastErr(retCode) + ";订单编号："+result.OrderNo + ",返回数据：merId:" + result.MerID + "|merOrdId:" + result.OrderNo + "|transAmt:" + result.PayMoney + "|curyId:" + result.CuryID + "|merDate:" + result.OrderTime + "|transType:" + result.TransType + "|type:" + result.GateID + "|status:" + result.Status + "|signedDoc:" + result.Sign + "|Msg:" + orderid;
                        MeltaRoLogger.AddNotifyLogger("招商银行电话支付接口", res);
                    }
                }
                else
                {
                    result.Flag = -1;
                    result.Tooltip = "支付失败！";
                    // CuryID, TransType and GateID are never assigned on this page, so the log
                    // shows whatever NetPayResult holds for them.
                    string res =  "支付失败->订单编号："+result.OrderNo + ",返回数据：merId:" + result.MerID + "|merOrdId:" + result.OrderNo + "|transAmt:" + result.PayMoney + "|curyId:" + result.CuryID + "|merDate:" + result.OrderTime + "|transType:" + result.TransType + "|type:" + result.GateID + "|status:" + result.Status + "|signedDoc:" + result.Sign + "|Msg:" + orderid;
                    MeltaRoLogger.AddNotifyLogger("招商银行电话支付接口", res);
                }
            }
        }
    }
}
