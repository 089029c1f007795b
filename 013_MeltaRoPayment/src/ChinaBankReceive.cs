/*
 * Handles a payment return for an order. It fetches the order whose id is in remark1 and takes the
 * private key of that order's payment type. It then checks the posted MD5 digest over the order
 * id, status, amount and currency. The parsed status and the result of the check together choose
 * status_msg.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using cn.com.chinabank.CBSecurity;
using MeltaRo.Utility;

namespace MeltaRo.Payment
{
    public class ChinaBankReceive : PaymentBase
    {
        public OrderDetails order = new OrderDetails();
        protected string v_oid;
        protected string v_pstatus;
        protected string v_pstring;
        protected string v_pmode;
        protected string v_md5str;
        protected string v_amount;
        protected string v_moneytype;
        protected string remark1;
        protected string remark2;
        protected string status_msg;

        protected void Page_Load(object sender, EventArgs e)
        {
            OrderDB orderDb = new OrderDB();
            // Int32.Parse throws if remark1 is missing or not a number, so the request fails
            // before any posted field is read.
            int orderid = Int32.Parse(Request["remark1"]);
            order = orderDb.GetOrderDetails(orderid);

            PaymentDB paymentDb = new PaymentDB();
            PaymentDetails payMentDetails = paymentDb.GetPaymentDetails(order.PaymentType);

            string key = payMentDetails.PrivateKey;

            v_oid = Request["v_oid"];
            v_pstatus = Request["v_pstatus"];
            v_pstring = Request["v_pstring"];
            v_pmode = Request["v_pmode"];
            v_md5str = Request["v_md5str"];
            v_amount = Request["v_amount"];
            v_moneytype = Request["v_moneytype"];
            remark1 = Request["remark1"];
            remark2 = Request["remark2"];

            // The fields are joined with no separators, in this fixed order, with the key last.
            // For example, oid A1, status 20, amount 9.90, currency CNY and key K give
            // A1209.90CNYK.
            string md5string = v_oid + v_pstatus + v_amount + v_moneytype + key;
            bool checkResult = MD5Util.verifyMD5(md5string, v_md5str);

            int n = -1;
            try
            {
                // A failed check forces n to -1 even for a valid status, and a status that does
                // not parse stays -1 through the empty catch, so both show the MD5 error. Status
                // 20 with a passing check gives the success message, 30 sets nothing, and any
                // other value leaves status_msg null.
                n = Int32.Parse(v_pstatus);
                if (checkResult == false) n = -1;
            }
            catch
            {
            }
            switch (n)
            {
                case -1:
                    status_msg = "MD5校验码错误！";
                    break;
                case 20:
                    status_msg = "支付成功!";
                    break;
                case 30:
                    break;
            }
        }

        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
        }
    }
}
