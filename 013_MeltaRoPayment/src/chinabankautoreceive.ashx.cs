/*
 * Handles the gateway's payment notification. It loads the order named by remark1, takes the
 * private key of that order's payment type, and reads the posted gateway fields. The MD5 of the
 * order id, status, amount, currency and key must match v_md5str, and the amount must equal the
 * order's amount due. A verified status 20 records a PayNotify when the order's payment-type row
 * exists; other outcomes only set status_msg.
 */
namespace MeltaRo.Payment
{
    using System;
    using System.Web.UI;
    using System.Web;
    using System.Web.UI.WebControls;
    using System.Data;
    using MeltaRo.Utility;
    using MeltaRo.Entity;
    using cn.com.chinabank.CBSecurity;//for dll
    /// <summary>
    /// chinabankautoreceive 的摘要说明
    /// </summary>
    public class chinabankautoreceive : MeltaRo.Payment.PaymentBase
    {
        protected string v_oid;        //商户发送的v_oid定单编号
        protected string v_pstatus;    //支付状态 ，20（支付成功）30（支付失败）
        protected string v_pstring;    //支付结果信息 ，支付完成（当v_pstatus为20时）；失败原因（当v_pstatus为30时）；
        protected string v_pmode;      //支付方式 （字符串）
        public OrderDetails order = new OrderDetails();
        protected string v_md5str;     //网银在线拼凑的加密数据
        protected string v_amount;     //商户发送的v_amount订单实际支付金额
        protected string v_moneytype;  //商户发送的v_moneytype币种
        protected string remark1;      //备注字段1
        protected string remark2;      //备注字段2
        protected string status_msg;   //MD5校验码结果

        protected void Page_Load(object sender, EventArgs e)
        {
            //定义对象
            OrderDB orderDB = new OrderDB();
            // remark1 carries the local order id; if it is missing or not numeric, int.Parse
            // throws and the request ends before any gateway field is read.
            int orderid = int.Parse(Request["remark1"]);
            order = orderDB.GetOrderDetails(orderid);

            //获得支付接口信息
            PaymentDB paymentDB = new PaymentDB();
            // The signing key comes from the order's own payment type, so the order must be loaded
            // first.
            PaymentDetails paymentDetails = paymentDB.GetPaymentDetails(order.PaymentType);
            string key = paymentDetails.PrivateKey;

            v_oid = Request["v_oid"];
            v_pstatus = Request["v_pstatus"];
            v_pstring = Request["v_pstring"];
            v_pmode = Request["v_pmode"];
            v_md5str = Request["v_md5str"];
            v_amount = Request["v_amount"];
            v_moneytype = Request["v_moneytype"];
            remark1 = Request["remark1"];
            remark2 = Request["remark2"];

            // The fields are joined with no separators, in the order the gateway signs them, e.g.
            // "1001"+"20"+"99.50"+"CNY"+key.
            string md5String = v_oid + v_pstatus + v_amount + v_moneytype + key;
            bool md5Verified = MD5Util.verifyMD5(md5String, v_md5str);
            int p = -1;
            try
            {
                p = int.Parse(v_pstatus);
                // The "f" format uses the culture's decimal digits, typically two, so 99.5m
                // becomes "99.50" and must match v_amount exactly. A failed check sets p to -1,
                // and so does an unparsable status, because the empty catch leaves p at -1.
                if (!md5Verified || v_amount != string.Format("{0:f}", order.NeedPayMoney)) p = -1;
            }
            catch { }

            switch (p)
            {
                // This case covers a bad signature, an amount mismatch and an unreadable status
                // alike.
                case -1:
                    status_msg = "MD5校验码错误！";
                    break;
                case 20:    // ------支付成功
                    status_msg = "支付成功!";
                    // A payment record is written only when this query returns a row, and the
                    // payer name comes from that first row.
                    DataTable order_types = OrderDB.GetOrderPaymentType(order.OrderNo);
                    if (order_types.Rows.Count > 0)
                    {
                        PayNotify paynotify = new PayNotify();
                        paynotify.OrderNo = order.OrderNo;
                        paynotify.PayMoney = decimal.Parse(v_amount);
                        paynotify.PayMethod = (int)PayMethod.PayOnline;
                        paynotify.PaymentName = "网银在线支付接口";
                        paynotify.PayerName = MeltaRo.Common.Utils.Parse<string>(order_types.Rows[0]["ReceiverName"]);
                        paynotify.PayerBank = "网银在线";
                        paynotify.PayerAccount = "";
                        paynotify.SellerBank = "网银在线";
                        paynotify.SellerAccount = "";
                        paynotify.WorkPeople = "system";
                        paynotify.PayTime = DateTime.Now.ToString();
                        paynotify.OutTradeNo = v_oid;
                        paynotify.Remark = "网银在线付款通知";
                        paynotify.Status = Status.Normal;
                        paynotify.OpRule = "系统";

                        int errorFlag = 0;
                        // errorFlag is passed by reference, but its value is not examined
                        // afterwards.
                        OrderDB.OrderPayNotify(paynotify, ref errorFlag);
                    }
                    break;
                case 30:    // ------支付失败
                    // A failed payment records nothing, and any status other than 20 or 30 matches
                    // no case.
                    break;
            }
        }
    }
}
