/*
 * Handles an ICBC payment notification. Page_Load reads merVAR, signMsg and notifyData, passes
 * notifyData through ICBC.ToBase64 and loads the output as XML. It copies the order number,
 * merchant account, amount, status and serial number from that XML into the public result. It then
 * loads the order's private key, initialises the COM B2CUtil with the three ICBC paths and that
 * key, and verifies the signature over the same XML text. A verified status of 1 records the
 * payment through OrderDB.OrderPayNotify; statuses 2 and 3, verification failures and exceptions
 * are logged.
 */
namespace MeltaRo.Payment
{
    using System;
    using System.Web.UI;
    using System.Xml;
    using System.Web;
    using System.Web.UI.WebControls;
    using System.Data;
    using MeltaRo.Utility;
    using MeltaRo.Entity;
    using System.Web;
    using ICBCEBANKUTILLib;
    /// <summary>
    /// ICBCReturn 的摘要说明
    /// </summary>
    public class ICBCReturn :PaymentBase
    {
        public MeltaRo.Entity.NetPayResult result = new MeltaRo.Entity.NetPayResult();
        
        protected void Page_Load(object sender, EventArgs e)
        {
            result.PrivateData = MeltaRo.Common.Utils.ReqStrParams("merVAR", "");
            result.Sign = MeltaRo.Common.Utils.ReqStrParams("signMsg", "");
            string notifyData = MeltaRo.Common.Utils.ReqStrParams("notifyData", "");

            try
            {
                // An empty notifyData or signMsg skips all processing and leaves result at its
                // defaults.
                if (notifyData.Length > 0 && result.Sign.Length > 0)
                {
                    //加密被解密转换            
                    string sNotifydata = ICBC.ToBase64(notifyData.ToString());
                    XmlDataDocument xmlDoc = new XmlDataDocument();
                    // Setting XmlResolver to null stops LoadXml from fetching external DTDs or
                    // entities referenced by the notice.
                    xmlDoc.XmlResolver = null;
                    xmlDoc.LoadXml(sNotifydata);
                    // Each loop keeps the text of the last matching element; a missing element
                    // leaves that field unchanged.
                    foreach (XmlNode node in xmlDoc.GetElementsByTagName("orderid"))
                    {
                        result.OrderNo = node.InnerXml;
                    }
                    foreach (XmlNode node in xmlDoc.GetElementsByTagName("merAcct"))
                    {
                        result.MerID = node.InnerXml;
                    }
                    foreach (XmlNode node in xmlDoc.GetElementsByTagName("amount"))
                    {
                        result.PayMoney = node.InnerXml;
                    }
                    foreach (XmlNode node in xmlDoc.GetElementsByTagName("tranStat"))
                    {
                        result.Status = node.InnerXml;
                    }
                    foreach (XmlNode node in xmlDoc.GetElementsByTagName("TranSerialNo"))
                    {
                        result.OutTradeNo = node.InnerXml;
                    }

                    DataTable dtPaymentType = OrderDB.GetOrderPaymentType(result.OrderNo);
                    // Rows[0] is read without a count check, so an unknown order number throws
                    // here and ends in the catch block's unknown-error log.
                    string userkey = MeltaRo.Common.Utils.Parse<string>(dtPaymentType.Rows[0]["PrivateKey"]).ToString();

                    B2CUtil b2cUtil = new B2CUtilClass();

                    ICBC icbcConfig = new ICBC();

                    // init must return 0 before verifySignC runs. Any other value skips
                    // verification and leaves result unset, with no log entry.
                    int loadConf = b2cUtil.init(icbcConfig.Path1, icbcConfig.Path2, icbcConfig.Path3, userkey);
                    if (loadConf == 0)
                    {
                        string signData = result.Sign;
                        // The signature is checked against the converted XML string, the same text
                        // the fields were read from. A return of 0 means verified.
                        int intResult = b2cUtil.verifySignC(sNotifydata, sNotifydata.Length, signData, signData.Length);

                        //验签成功
                        if (intResult == 0)
                        {
                            //如果交易成功返回主页面，并把支付成功标记
                            if (result.Status == "1")
                            {

                                // Status 1 is the only value that records a payment. The OrderID
                                // from the payment row goes into result, not into payNotify.
                                PayNotify payNotify = new PayNotify();
                                result.OrderID = MeltaRo.Common.Utils.Parse<int>(dtPaymentType.Rows[0]["OrderID"]).ToString();
                                payNotify.OrderNo = result.OrderNo;
                                // The amount is divided by 100 before recording, so "1050" is
                                // stored as 10.50. Non-numeric text throws into the catch block.
                                payNotify.PayMoney = decimal.Parse(result.PayMoney) / 100;
                                payNotify.PayMethod = (int)PayMethod.PayOnline;
                                payNotify.PaymentName = "工商银行支付接口";
                                payNotify.PayerName = MeltaRo.Common.Utils.Parse<string>(dtPaymentType.Rows[0]["ReceiverName"]);
                                payNotify.PayerBank = "工商银行";
                                payNotify.PayerAccount = "";
                                payNotify.SellerBank = "工商银行";
                                payNotify.SellerAccount = result.MerID;
                                payNotify.WorkPeople = "system";
                                payNotify.PayTime = DateTime.Now.ToString();
                                payNotify.OutTradeNo = result.OutTradeNo;
                                payNotify.Remark = "工商银行付款通知";
                                payNotify.Status = Status.Normal;
                                payNotify.OpRule = "系统";

                                int userPayMoneyFlag = 0;
                                // The ref flag is set by OrderPayNotify but not read here. Flag
                                // and Tooltip are set only after the call returns, so a throwing
                                // call leaves them unset and goes to the catch block.
                                OrderDB.OrderPayNotify(payNotify, ref userPayMoneyFlag);
                                result.Flag = 1;
                                result.Tooltip = "支付成功！";
                            }

                            // Statuses 2 and 3 are checked by separate ifs, not else branches. A
                            // status outside 1 to 3 leaves result with no flag or tooltip and
                            // writes no log.
                            if (result.Status == "2")
                            {
                                result.Flag = -1;
                                result.Tooltip = "支付失败！";
                                string logmessage = "支付失败->订单编号：" + result.OrderNo + ",返回数据：merId:" + result.MerID + "|merOrdId:" + result.OrderNo + "|transAmt:" + result.PayMoney + "|curyId:" + result.CuryID + "|merDate:" + result.OrderTime + "|transType:" + result.TransType + "|type:" + result.GateID + "|status:" + result.Status + "|signedDoc:" + result.Sign + "|NotifyData:" + notifyData;
                                Logger.MeltaRoLogger.AddNotifyLogger("工商银行支付接口", logmessage);
                            }

                            if (result.Status == "3")
                            {
                                result.Flag = -1;
                                result.Tooltip = "交易可疑！";
                                string logmessage = "交易可疑->订单编号：" + result.OrderNo + ",返回数据：merId:" + result.MerID + "|merOrdId:" + result.OrderNo + "|transAmt:" + result.PayMoney + "|curyId:" + result.CuryID + "|merDate:" + result.OrderTime + "|transType:" + result.TransType + "|type:" + result.GateID + "|status:" + result.Status + "|signedDoc:" + result.Sign + "|NotifyData:" + notifyData;
                                Logger.MeltaRoLogger.AddNotifyLogger("工商银行支付接口", logmessage);
                            }
                        }
                        //验签失败
                        else
                        {
                            result.Flag = -1;
                            result.Tooltip = "验签失败！";
                            // The value of b2cUtil.getRC() is logged together with the request
                            // data.
                            string logmessage = "验签失败->RC:" + b2cUtil.getRC() + ";订单编号：" + result.OrderNo + ",返回数据：merId:" + result.MerID + "|merOrdId:" + result.OrderNo + "|transAmt:" + result.PayMoney + "|curyId:" + result.CuryID + "|merDate:" + result.OrderTime + "|transType:" + result.TransType + "|type:" + result.GateID + "|status:" + result.Status + "|signedDoc:" + result.Sign + "|NotifyData:" + notifyData;
                            Logger.MeltaRoLogger.AddNotifyLogger("工商银行支付接口", logmessage);
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                // When the request carried data, the error is logged and result is marked failed;
                // otherwise the exception message and stack trace are written straight into the
                // response.
                if (notifyData.Length > 0 && result.Sign.Length > 0)
                {
                    result.Flag = -1;
                    result.Tooltip = "支付失败！";
                    string logmessage = "未知错误->错误信息：" + exp.Message + ",返回数据：merId:" + result.MerID + "|merOrdId:" + result.OrderNo + "|transAmt:" + result.PayMoney + "|curyId:" + result.CuryID + "|merDate:" + result.OrderTime + "|transType:" + result.TransType + "|type:" + result.GateID + "|status:" + result.Status + "|signedDoc:" + result.Sign + "|NotifyData:" + notifyData;
                    Logger.MeltaRoLogger.AddNotifyLogger("工商银行支付接口", logmessage);
                }
                else
                {
                    Response.Write(exp.Message + "</br>");
                    Response.Write(exp.StackTrace);
                }
            }
        }
    }
}
