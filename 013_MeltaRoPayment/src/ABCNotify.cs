/*
 * Handles the bank's server-to-server payment notification. The MSG request parameter is parsed
 * and checked by a PaymentResult. On success, the payment is recorded against the order through
 * OrderDB.OrderPayNotify; on failure, it is only logged. Both paths answer with the same URL
 * element, which points the bank at the return page.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using MeltaRo.Entity;
using MeltaRo.Logger;
using MeltaRo.Common;
using com.hitrust.trustpay.client.b2c;
using MeltaRo.Utility;

namespace MeltaRo.Payment
{
    public class ABCNotify : PaymentBase
    {
        protected HtmlForm form1;

        protected void Page_Load(object sender, EventArgs e)
        {
            PaymentResult result = new PaymentResult();
            result.init(MeltaRo.Common.Utils.ReqStrParams("MSG", ""));
            if (result.isSuccess())
            {
                PayNotify notify = new PayNotify();
                notify.OrderNo = result.getValue("OrderNo");
                // decimal.Parse throws on an empty or non-numeric Amount, and nothing here catches
                // it, so the page fails before the database call and before the URL reply is
                // written.
                notify.PayMoney = decimal.Parse(result.getValue("Amount"));
                notify.PayMethod = (int)PayMethod.PayOnline;
                notify.PaymentName = "农业银行支付接口";
                notify.PayerName = "";
                notify.PayerBank = "农业银行";
                notify.PayerAccount = "";
                notify.SellerBank = "农业银行";
                notify.SellerAccount = "";
                notify.WorkPeople = "system";
                notify.PayTime = DateTime.Now.ToString();
                notify.OutTradeNo = result.getValue("VoucherNo");
                notify.Remark = "农业银行付款通知";
                notify.Status = Status.Normal;
                notify.OpRule = "系统";
                int errorFlag = 0;
                OrderDB.OrderPayNotify(notify, ref errorFlag);
                // The reply body is the URL element the bank reads for the redirect; Response.End
                // stops the page so nothing further is appended to it.
                Response.Write("<URL>" + MeltaRo.Common.Utils.webSite + "payment/ABCReturn.aspx</URL> ");
                Response.End();
            }
            else
            {
                string res = "支付失败->订单编号：" + result.getValue("OrderNo") + ",ReturnCode：" + result.ReturnCode;
                MeltaRoLogger.AddNotifyLogger("农业银行支付接口", res);
                Response.Write("<URL>" + MeltaRo.Common.Utils.webSite + "payment/ABCReturn.aspx</URL> ");
                Response.End();
            }
        }
    }
}
