/*
 * Answers AJAX calls for an order's payments, refunds and shipping. Page_Load dispatches on the
 * "Action" query value and always ends the response afterwards, so only the written fragment is
 * returned. Lookup actions write <option> lists for dropdowns or a total with two decimals.
 * AddReceivePay and AddRefund record money movements through OrderDB and write "1" or "0".
 * AddShippingInvoice writes "SHIPPED" when the order's last shipment already has the requested
 * type, and otherwise writes the new invoice's result. The three write actions catch any exception
 * and return its text.
 */
using System;
using System.Data;
using System.Text;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;
using MeltaRo.Entity;
using MeltaRo.DBUtility;

namespace MeltaRo.Manage
{
    /// <summary>
    /// Receipt 的摘要说明。
    /// </summary>
    public partial class Receipt : AdminBase
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;

        protected void Page_Load(object sender, System.EventArgs e)
        {
            // 在此处放置用户代码以初始化页面
            if (Request.QueryString["Action"] != null)
            {
                switch (Request.QueryString["Action"])
                { 
                    #region 收款业务
                    case "GetPayment": 
                            GetPayment();
                        break;
                    case "GetExistedBank":
                            GetExistedBank();
                        break;
                    case "AddReceivePay":
                            AddReceivePay();
                        break;
                    case "GetLeftReceivTotal":
                            // The key is spelled "GetLeftReceivTotal", and callers must use that
                            // exact spelling. {0:f2} always gives two decimals, so 12.5 is written
                            // as "12.50".
                            Response.Write(string.Format("{0:f2}", GetLeftReceiveTotal()));
                        break;
                    case "GetReceivedTotal":
                            Response.Write(string.Format("{0:f2}", GetReceivedTotal()));
                        break;
                    #endregion
                    #region 退款业务
                    case "AddRefund":
                            AddRefund();
                        break;
                    #endregion
                    #region 发货业务
                    case "AddShippingInvoice":
                            AddShippingInvoice();
                        break;
                    case "GetShippings":
                            GetShippings();
                        break;
                    case "GetShipCompany":
                            GetShipCompany();
                        break;
                    #endregion
                }
                // An unrecognised Action still ends here with an empty body.
                Response.End();
            }
        }

        #region Web 窗体设计器生成的代码
        override protected void OnInit(EventArgs e)
        {
            base.OnInit(e);
            InitializeComponent();
        }

        private void InitializeComponent()
        {
        }
        #endregion

        #region 收款业务
        private void GetPayment()
        {
            PaymentDB pDB = new PaymentDB();
            // The fixed prepayment option always comes first, followed by the public payment
            // methods.
            string exmethods = "<option value='预付款支付'>预付款支付</option>";
            SqlDataReader methods = pDB.GetPublicPayments();
            while (methods.Read())
            {
                // Column 1 is the method name, used as both the option value and its text.
                exmethods += "<option value='" + methods.GetString(1) + "'>" + methods.GetString(1) + "</option>";
            }
            methods.Close();
            Response.Write(exmethods);
        }

        private void GetExistedBank()
        {
            string exMethod = "";
            SqlDataReader exBanks = new ReceivePayDB().GetExistBankAccount();
            while (exBanks.Read())
            {
                // The value is Bank]-[Account without the outer brackets, while the text adds
                // them. Bank X with account 123 gives value X]-[123 and text [X]-[123].
                exMethod += "<option value='" + exBanks["Bank"] + "]-[" + exBanks["BankAccount"] + "'>[" + exBanks["Bank"] + "]-[" + exBanks["BankAccount"] + "]</option>";
            }
            exBanks.Close();
            Response.Write(exMethod);
        }

        private void AddReceivePay()
        {
            try
            {
                // Missing fields fall back to empty strings, a price of 0.00 and the prepayment
                // interface as the payment ID.
                string orderno = Common.Utils.ReqStrParams("orderno", "");
                string PayerName = Common.Utils.ReqStrParams("txtPayerName", "");
                string recBank = Common.Utils.ReqStrParams("txtReceiveBank", "");
                string recBankAccount = Common.Utils.ReqStrParams("txtReceiveAccount", "");
                decimal recPrice = Common.Utils.ReqDecParams("txtReceivePrice", 0.00M);
                DateTime addtime = DateTime.Now;
                int paymentId = Common.Utils.ReqIntParams("paytmethod", (int)EnumManager.PaymentInterface.PreOrderPayment);
                string paymentName = Common.Utils.ReqStrParams("txtPaymentName", "");
                string remark = Common.Utils.ReqStrParams("txtReceivePayRemark", "");
                string tradeno = "";
                // The payment is always recorded as paid off, whatever the amount.
                int payStatus = (int)EnumManager.OrderPayStatus.PayOffCompleted;
                int addUserId = 0;
                // addUserId is filled by reference. 0 makes the response "1"; any other value
                // makes it "0".
                OrderDB.OrderPayNotify(orderno, recPrice, paymentId, paymentName, PayerName, "", "", recBank, recBankAccount, CurrentAdmin.AdminName, addtime, tradeno, remark, payStatus, "管理员", ref addUserId);

                if (addUserId == 0)
                {
                    Response.Write("1");
                }
                else
                {
                    Response.Write("0");
                }
            }
            catch (Exception err)
            {
                // Writes the message, the failing method's name and the full exception text as the
                // response body.
                Response.Write(err.Message + " | " + err.TargetSite.Name + " | " + err.ToString());
            }
        }

        private decimal GetLeftReceiveTotal()
        {
            ReceivePayDB rDB = new ReceivePayDB();
            // The order number comes from the OrderNo query key here, while the write actions read
            // "orderno" through ReqStrParams.
            string orderno = Request.QueryString["OrderNo"];

            return rDB.GetLeftTotal(orderno);
        }

        private decimal GetReceivedTotal()
        {
            ReceivePayDB rDB = new ReceivePayDB();
            string orderno = Request.QueryString["OrderNo"];

            return rDB.GetReceivedTotal(orderno);
        }
        #endregion

        #region 退款业务
        /// <summary>
        /// Follows AddReceivePay's steps with refund fields, but calls OrderRefundNotify instead.
        /// </summary>
        private void AddRefund()
        {
            try
            {
                string orderno = Common.Utils.ReqStrParams("orderno", "");
                string PayeeName = Common.Utils.ReqStrParams("txtReceiverName", "");
                string refundBank = Common.Utils.ReqStrParams("txtRefundBank", "");
                string refundBankAccount = Common.Utils.ReqStrParams("txtRefundAccount", "");
                decimal refundPrice = Common.Utils.ReqDecParams("txtRefundPrice", 0.00M);
                DateTime addtime = DateTime.Now;
                int paymentId = Common.Utils.ReqIntParams("paytmethod", (int)EnumManager.PaymentInterface.PreOrderPayment);
                string paymentName = Common.Utils.ReqStrParams("txtRefundPaymentName", "");
                string remark = Common.Utils.ReqStrParams("txtRefunRemark", "");
                string tradeno = "";
                int payStatus = (int)EnumManager.OrderPayStatus.PayOffCompleted;
                int addUserId = 0;
                // The amount is negated before it is recorded, so a refund of 50.00 is stored as
                // -50.00.
                OrderDB.OrderRefundNotify(orderno, -refundPrice, paymentId, paymentName, PayeeName, "", "", refundBank, refundBankAccount, CurrentAdmin.AdminName, addtime, tradeno, remark, payStatus, "管理员", ref addUserId);

                if (addUserId == 0)
                {
                    Response.Write("1");
                }
                else
                {
                    Response.Write("0");
                }
            }
            catch (Exception err)
            {
                Response.Write(err.Message + " | " + err.TargetSite.Name + " | " + err.ToString());
            }
        }
        #endregion

        #region 发货
        private void AddShippingInvoice()
        {
            try
            {
                ShippingInvoiceDB siDB = new ShippingInvoiceDB();
                // A form value of exactly "1" marks the invoice as a return shipment.
                bool IsReturn = Request.Form["IsReturn"] == "1";

                // The last shipment type's text is compared with the raw IsReturn value. A match
                // means the order's latest invoice already has this type, so nothing is added; a
                // last type of 0 with IsReturn "0" writes "SHIPPED". int.Parse throws on a missing
                // orderid, and the catch below reports it.
                if (siDB.GetLastShipType(int.Parse(Request.Form["orderid"])).ToString() == Request.Form["IsReturn"])
                {
                    Response.Write("SHIPPED");
                }
                else
                {
                    // Every numeric form field is parsed here, so a bad value throws into the
                    // catch. The invoice is stored with status Shipped, the current admin and the
                    // current time.
                    int i = new ShippingInvoiceDB().AddShippingInvoice(
                        int.Parse(Request.Form["orderid"]),
                        Request.Form["membername"],
                        decimal.Parse(Request.Form["txtShippingPrice"]),
                        int.Parse(Request.Form["ddlShippingName"]),
                        Request.Form["txtCompanyName"],
                        Request.Form["txtShippingNo"],
                        Request.Form["txtReceiverName"],
                        Request.Form["txtAdress"],
                        Request.Form["txtPostalCode"],
                        Request.Form["txtTel"],
                        Request.Form["txtEmail"],
                        CurrentAdmin.AdminName,
                        DateTime.Now,
                        Request.Form["txtShippingRemark"],
                        (int)EnumManager.OrderShippingStatus.Shipped,
                        IsReturn);

                    // The integer returned by AddShippingInvoice is the entire response.
                    Response.Write(i);
                }
            }
            catch (Exception err)
            {
                Response.Write(err.Message + " | " + err.TargetSite.Name + " | " + err.ToString());
            }
        }

        private void GetShippings()
        {
            string shippings = "";
            SqlDataReader ships = new ShippingDB().GetShippings();
            while (ships.Read())
            {
                // The Name column is used as both the option value and its text.
                shippings += "<option value=\"" + ships["Name"] + "\">" + ships["Name"] + "</option>";
            }
            ships.Close();
            Response.Write(shippings);
        }

        private void GetShipCompany()
        {
            string shipCompany = "";
            SqlDataReader schipArea = new ShippingInvoiceDB().GetShipCompany();
            while (schipArea.Read())
            {
                // Column 0 of each row is used as both the option value and its text.
                shipCompany += "<option value='" + schipArea[0] + "'>" + schipArea[0] + "</option>";
            }
            schipArea.Close();
            Response.Write(shipCompany);
        }
        #endregion
    }
}
