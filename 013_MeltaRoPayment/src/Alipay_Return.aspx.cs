/*
 * Copies the gateway's return parameters from the request into protected fields. For each one it
 * passes an empty string, zero or DateTime.MinValue as the default, and Page_Load only assigns
 * these fields.
 */
namespace MeltaRo.Payment
{
    using System;
    using System.Web;
    using System.Web.SessionState;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using System.Net.Security;

    using MeltaRo;
    using MeltaRo.Common;
    using MeltaRo.Utility;

    public class Alipay_Return : PaymentBase
    {
        protected string outTradeNo = "";
        protected string orderNo = "";
        protected decimal orderPrice = 0;
        protected string buyerID = "";
        protected string buyerEmail = "";
        protected DateTime notifyTime = DateTime.MinValue;
        protected string trade_status = "";

        protected System.Web.UI.HtmlControls.HtmlForm Form1;

        protected void Page_Load(object sender, EventArgs e)
        {           
            // Note the mapping: outTradeNo takes trade_no and orderNo takes out_trade_no, so check
            // which one a caller needs before using either.
            outTradeNo = Utils.ReqStrParams("trade_no", "");
            orderNo = Utils.ReqStrParams("out_trade_no", "");
            orderPrice = Utils.ReqDecParams("total_fee", 0);
            buyerID = Utils.ReqStrParams("buyer_id", "");
            buyerEmail = Utils.ReqStrParams("buyer_email", "");
            notifyTime = Utils.ReqDTParams("notify_time", DateTime.MinValue);
            trade_status = Utils.ReqStrParams("trade_status", "");
        }
    }
}
