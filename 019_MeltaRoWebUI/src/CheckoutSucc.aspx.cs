/*
 * Shows a signed-in member the payment summary of one of their own orders. Page_Load reads OrderID
 * from the request, defaulting to -1. Anonymous visitors are sent to login. On the first load, it
 * fetches three tables for the order, checks that the order belongs to the current member, and
 * copies the first order row into the public fields.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Data;

using MeltaRo.Common;
using MeltaRo.Entity;
using MeltaRo.Utility;
using System.Web.UI.WebControls;

using PayPal.Web.Controls;

namespace MeltaRo.WebUI
{
    public class CheckoutSucc : WebUIBase
    {
        public DataTable dtOrder;
        public DataTable dtPayment;
        public DataTable dtZtd;
        public string OrderNo;
        public int PayType;
        public string PayTypeName;
        public decimal TotalPrice;
        public decimal PayedMoney;
        public decimal NeedPayMoney;

        protected System.Web.UI.WebControls.Literal ltrPayment;
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.Repeater rptOrderItems;
        protected PayPal.Web.Controls.UploadCompleteCartButton UploadCompleteCartButton1;
        protected Label lbHidden;

        protected void Page_Load(object sender, EventArgs e)
        {
            int orderID = Utils.ReqIntParams("OrderID", -1);

            if (CurrentUser == null)
            {
                // The return URL repeats the OrderID, so login leads back to this same order.
                Response.Redirect(webSite + "login.aspx?ReturnUrl=" + webSite + "CheckoutSucc.aspx?OrderID=" + orderID);
                return;
            }


            if (!IsPostBack)
            {
                // With no usable OrderID, the fields keep their defaults: null strings and zero
                // numbers.
                if (orderID.Equals(-1)) return;

                DataSet ds = OrderDB.GetOrderPaymentInfo(orderID);
                dtOrder = ds.Tables[0];
                dtPayment = ds.Tables[1];
                dtZtd = ds.Tables[2];

                // This assumes the first table has at least one row; an order owned by another
                // member sends the visitor to the index page.
                if (Utils.Parse<int>(dtOrder.Rows[0]["MemberID"], -1) != CurrentUser.MemberID)
                {
                    Response.Redirect(webSite + "index." + config.html);
                    return;
                }

                OrderNo = Utils.Parse<string>(dtOrder.Rows[0]["orderno"], "");

                // Unparsable values fall back to -1 for PayType and 0 for the money fields.
                PayType = Utils.Parse<int>(dtOrder.Rows[0]["PayType"], -1);

                PayTypeName = Utils.Parse<string>(dtOrder.Rows[0]["PayTypeName"], "");

                TotalPrice = Utils.Parse<decimal>(dtOrder.Rows[0]["totalprice"], 0);

                PayedMoney = Utils.Parse<decimal>(dtOrder.Rows[0]["payedmoney"], 0);

                NeedPayMoney = Utils.Parse<decimal>(dtOrder.Rows[0]["needPaymoney"], 0);



            }
        }
    }
}
