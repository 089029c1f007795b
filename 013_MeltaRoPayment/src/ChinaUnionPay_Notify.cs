/*
 * Handles a ChinaUnionPay payment notice. It reads the fields listed in ChinaUnionPay.notifyVo in
 * that order, loads the order's merchant key, verifies the signature, and then either records the
 * payment or logs the returned values. Positions follow notifyVo: index 8 is used as the order
 * number, 6 as the amount, 5 as the seller account, 9 as the outside trade number and 10 as the
 * result code.
 */
using System;
using System.Text;

using MeltaRo.Entity;
using MeltaRo.Common;
using MeltaRo.Utility;
using MeltaRo.Logger;

namespace MeltaRo.Payment
{
    public class ChinaUnionPay_Notify : PaymentBase
    {

        protected System.Web.UI.HtmlControls.HtmlForm form1;

        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {
                // The encoding is set before any parameter is read so that the form fields are
                // decoded with the gateway charset.
                Request.ContentEncoding = Encoding.GetEncoding(ChinaUnionPay.charset);
                string[] notifyVos = new string[ChinaUnionPay.notifyVo.Length];
                for (int i = 0; i < ChinaUnionPay.notifyVo.Length; i++)
                {
                    notifyVos[i] = Utils.ReqStrParams(ChinaUnionPay.notifyVo[i], "");
                }
                
                string signature = Utils.ReqStrParams(ChinaUnionPay.signature, "");
                string signMethod = Utils.ReqStrParams(ChinaUnionPay.signMethod, "");
                // the merchant key of the order's Payment row checks the notice
                System.Data.DataTable payRow = OrderDB.GetOrderPaymentType(notifyVos[8]);
                // securityKey is a static field read by checkSign, so it must be assigned before
                // the check below. An order without a Payment row leaves it empty.
                ChinaUnionPay.securityKey = payRow.Rows.Count > 0 ? Utils.Parse<string>(payRow.Rows[0]["PrivateKey"]) : "";
                Response.ContentType = "text/html;charset=" + ChinaUnionPay.charset;
                Response.ContentEncoding = Encoding.GetEncoding(ChinaUnionPay.charset);
                
                bool checkResultBl = ChinaUnionPay.checkSign(notifyVos, signMethod, signature);
                // A notice that fails the signature check falls through with no record and no log
                // entry.
                if (checkResultBl)
                {
                    if (notifyVos[10] == "00")
                    {
                        #region 支付成功

                        PayNotify payNotifyVo = new PayNotify();
                        payNotifyVo.OrderNo = notifyVos[8];
                        // The amount is in cents, so "12345" becomes 123.45.
                        payNotifyVo.PayMoney = Decimal.Parse(notifyVos[6]) / 100;
                        payNotifyVo.SellerAccount = notifyVos[5];
                        payNotifyVo.OutTradeNo = notifyVos[9];
                        payNotifyVo.PayMethod = (int)PayMethod.PayOnline;
                        payNotifyVo.PaymentName = "中国银联支付接口";
                        payNotifyVo.PayerName = "";
                        payNotifyVo.PayerBank = "中国银联";
                        payNotifyVo.PayerAccount = "";
                        payNotifyVo.SellerBank = "中国银联";
                        payNotifyVo.WorkPeople = "system";
                        payNotifyVo.PayTime = DateTime.Now.ToString();
                        payNotifyVo.Remark = "中国银联付款通知";
                        payNotifyVo.Status = Status.Normal;
                        payNotifyVo.OpRule = "系统";
                        int result = 0;
                        OrderDB.OrderPayNotify(payNotifyVo, ref result);

                        #endregion
                    }
                    else
                    {
                        #region 返回支付失败
                        StringBuilder errorLogSb = new StringBuilder();
                        errorLogSb.Append("支付失败->返回数据：");
                        for (int i = 0; i < ChinaUnionPay.notifyVo.Length; i++)
                        {
                            errorLogSb.Append(ChinaUnionPay.notifyVo[i] + ":" + notifyVos[i] + "|");
                        }
                        MeltaRoLogger.AddNotifyLogger("中国银联支付接口", errorLogSb.ToString());
                        #endregion
                    }
                }

            }
            catch (Exception ex)
            {
                // Parse, lookup and database failures all end here and are logged by message only;
                // the page still returns normally.
                MeltaRoLogger.AddNotifyLogger("中国银联支付接口", ex.Message);
            }

        }
    }
}
