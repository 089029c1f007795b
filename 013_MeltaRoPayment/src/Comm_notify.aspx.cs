/*
 * Handles the bank's payment notification. A COM client is initialised from the merchant XML under
 * the shop folder. The notifyMsg value is split into signed text and its final '|' segment, and
 * both are passed to Sign_detachverify. When both calls return 0 and field 9 of the text is "1",
 * the order is looked up by field 1 and the payment is recorded with OrderPayNotify; other
 * statuses are only logged.
 */
namespace MeltaRo.Payment
{
    using System;
    using System.Data;
    using System.Web;
    using System.Web.SessionState;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;

    using MeltaRo.Common;
    using MeltaRo.Utility;
    using MeltaRo.Logger;
    using B2CCLIENTCOMCTRLLib;

    public class CommPaymentNotify : PaymentBase
    {
        protected HtmlForm form1;
        protected void Page_Load(object sender, EventArgs e)
        {
            B2CClientCOM objB2CClient = new B2CClientCOMClass();
            // The variable i is reused: first for the Initialize result, then for the last '|'
            // position, then for the verification result. The code proceeds only when a call
            // returns 0.
            int i = objB2CClient.Initialize(Server.MapPath("/" + Utils.ShopFolder + "Payment/Comm/B2CMerchant.xml"));
            if (i == 0)
            {
                string cMsg = string.Empty;
                string certid = string.Empty;
                string msg = Utils.ReqStrParams("notifyMsg", "");
                if (msg.Length > 0)
                {
                    

                    // For "a|b|SIG", i is 3, certid is "SIG" and cMsg is "a|b|", keeping the
                    // trailing separator. With no '|' at all, i is -1, certid is the whole message
                    // and cMsg is empty.
                    i = msg.LastIndexOf("|");
                    certid = msg.Substring(i + 1);
                    cMsg = msg.Substring(0, i + 1);
                    i = objB2CClient.Sign_detachverify(cMsg.Trim(), certid.Trim());
                    if (i == 0)
                    {

                        // Fields are read by position: 0 is passed on as the payer account, 1 is
                        // the order number, 2 the amount, 8 the outside trade number and 9 the
                        // status.
                        string[] strs = cMsg.Split('|');
                        string transStatus = strs[9];
                        string orderId = strs[1];
                        string amount = strs[2];

                        if (transStatus == "1")
                        {
                            DataTable dt = OrderDB.GetOrderPaymentType(orderId);
                            if (dt.Rows.Count > 0)
                            {
                                string strUserID = Utils.Parse<string>(dt.Rows[0]["UserID"]);
                                // UserID must contain '|', since its second part is read.
                                string Key = strUserID.Split('|')[1].ToString();
                                string strPrivateKey = Utils.Parse<string>(dt.Rows[0]["PrivateKey"]);
                                int OrderID = Utils.Parse<int>(dt.Rows[0]["OrderID"]);
                                //订单价格
                                decimal TotalPrice = Utils.Parse<decimal>(dt.Rows[0]["TotalPrice"]);
                                string ReceiverName = Utils.Parse<string>(dt.Rows[0]["ReceiverName"]);
                                string ReceiverPhone = Utils.Parse<string>(dt.Rows[0]["ReceiverMobile"]);
                                string ReceiverTel = Utils.Parse<string>(dt.Rows[0]["ReceiverPhone"]);
                                string outTradeNO = strs[8];

                                DateTime EnterTime = DateTime.Now;

                                int errorFlag = 0;
                                // The amount recorded is the one from the message, parsed with
                                // decimal.Parse, not the stored TotalPrice.
                                OrderDB.OrderPayNotify(orderId, decimal.Parse(amount), (int)PayMethod.PayOnline, "交通银行支付接口支付",
                                                            ReceiverName, "交通银行", "",
                                                            "交通银行", strs[0], "system", 
                                                            EnterTime, outTradeNO, "交通银行付款通知", Status.Normal, "系统", ref errorFlag);
                            }

                        }
                        else
                        {
                            string backMsg = "订单编号：" + orderId + ",返回数据："+msg;
                            MeltaRoLogger.AddNotifyLogger("交通银行支付接口",backMsg);
                        }
                    }
                }
            }

           
        }
    }
}
