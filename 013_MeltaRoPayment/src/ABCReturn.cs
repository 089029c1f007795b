/*
 * On the first load of the page, parses the gateway's MSG request value with PaymentResult and
 * copies the order number, amount and remarks into the public result. It then sets Flag to 1 with
 * a success tooltip, or to -1 with a failure tooltip, depending on isSuccess.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using com.hitrust.trustpay.client.b2c;
using com.hitrust.trustpay.client;
using MeltaRo.Common;
using MeltaRo.Utility;
using MeltaRo.Entity;
using MeltaRo.Logger;

namespace MeltaRo.Payment
{
    public class ABCReturn : PaymentBase
    {
        public NetPayResult result = new NetPayResult();
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                PaymentResult paymentResult = new PaymentResult();
                paymentResult.init(Utils.ReqStrParams("MSG", ""));
                result.OrderNo = paymentResult.getValue("OrderNo");
                // The order ID comes back in the MerchantRemarks field, not in OrderNo.
                result.OrderID = paymentResult.getValue("MerchantRemarks"); 
                result.PayMoney = paymentResult.getValue("Amount");
                if (paymentResult.isSuccess())
                {
                    result.Flag = 1;
                    result.Tooltip = "支付成功";

                }
                else
                {
                    result.Flag = -1;
                    result.Tooltip = "支付失败！";
                }     
            }
        }
    }

}
