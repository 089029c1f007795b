/*
 * Declares a payment return page class that only holds a result label; its Page_Load handler is
 * empty, so a request to it does no processing.
 */
namespace MeltaRo.Payment
{
    using System;
    using System.Web;
    using System.Web.UI.WebControls;
    /// <summary>
    /// Bankofshanghai_Return 的摘要说明
    /// </summary>
    public class Bankofshanghai_Return : MeltaRo.Payment.PaymentBase
    {
        public Bankofshanghai_Return()
        {
        }

        protected Label lbTradeResult;

        protected void Page_Load(object sender, EventArgs e)
        {


        }
    }
}
