/*
 * Handles the payment gateway's notify request for an order. The page reads the posted fields,
 * checks the signature through Bankofshanghai.check, and records the payment with
 * OrderDB.OrderPayNotify only when status is "1001" and OrderNo matches Priv1. Any failed
 * condition writes the raw fields to the notify log instead.
 */
using System;
using System.Data;

using MeltaRo.Entity;
using MeltaRo.Common;
using MeltaRo.Utility;
using MeltaRo.Logger;

namespace MeltaRo.Payment
{
    public class Bankofshanghai_Notify : PaymentBase
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            string MerId = Request["MerId"];
            string OrderNo = Request["OrderNo"];
            string Amount = Request["Amount"];
            string CurrencyCode = Request["CurrencyCode"];
            string TransDate = Request["TransDate"];
            string TransType = Request["TransType"];
            string Priv1 = Request["Priv1"];
            string GateId = Request["GateId"];
            string status = Request["status"];
            string CheckValue = Request["checkvalue"];

            // Priv1 is null-checked before PadRight. OrderNo must equal Priv1 right-padded with
            // '0' to 16 characters, so Priv1 "12345" needs OrderNo "1234500000000000".
            if (Bankofshanghai.check(MerId, OrderNo, Amount, CurrencyCode, TransDate, TransType, status, CheckValue) && status == "1001" && Priv1 != null && OrderNo == Priv1.PadRight(16, '0'))
            {
                DataTable dt = OrderDB.GetOrderPaymentType(Priv1);
                // If no order row is found, nothing is recorded or logged.
                if (dt.Rows.Count > 0)
                {
                    string receivename = Utils.Parse<string>(dt.Rows[0]["ReceiverName"]);
                    DateTime paytime = DateTime.Now;
                    // Amount arrives in hundredths and is divided by 100 below, so "12345" is
                    // recorded as 123.45. The notify call fills result through ref.
                    int result = 0;
                    //订单支付信息
                    OrderDB.OrderPayNotify(Priv1,Decimal.Parse(Amount)/100, (int)PayMethod.PayOnline, "上海银联支付接口支付", receivename, "上海银联", "", "上海银联", MerId, "system", paytime, GateId, "上海银联付款通知", Status.Normal, "系统", ref result);
                }
            }
            else
            {
                // The log entry keeps every received field and the signature.
                string strRec = "订单编号：" + Priv1 + ",返回数据：" + MerId + "|" + OrderNo + "|" + Amount + "|" + CurrencyCode + "|" + TransDate + "|" + TransType + "|" + Priv1 + "|" + GateId + "|" + status + ",数字签名：" + CheckValue;
                MeltaRoLogger.AddNotifyLogger("上海银联支付接口", strRec);
                
            }
        }
  }
}
