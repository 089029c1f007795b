/*
 * Shows one order to the member who owns it and lets that member cancel it. Page_Load turns away a
 * missing OrderID and anonymous visitors. It then loads one DataSet whose tables come in a fixed
 * order: main, invoice, items, gift items, operations, combine count, gifts and coupons. From
 * these it fills the public fields and repeaters. btnCancel_Click sends the cancel request and
 * reloads the page on success, and CreateCommentLink turns a review status code into link markup.
 */
namespace MeltaRo.WebUI
{
    using System;
    using System.Data;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    using MeltaRo.Common;
    using MeltaRo.Entity;
    using MeltaRo.Utility;
    using MeltaRo.WebUI.Modules;

    public class OrderDetail : WebUIBase
    {
        protected Button btnCancel;
        /// <summary>
        /// canCombine, havePdt and haveGift start false in the constructor and only Page_Load sets
        /// them true.
        /// </summary>
        public bool canCombine;
        protected MeltaRo.WebUI.Modules.Footer Footer1;
        protected MeltaRo.WebUI.Modules.Header Header1;
        protected MeltaRo.WebUI.Modules.Helper Helper1;
        public bool haveGift;
        public bool havePdt;
        protected HtmlForm Form1;
        protected MeltaRo.WebUI.Modules.MemberMenu MemberMenu1;
        protected Literal ltrPayment;
        public OrderInvoiceDetails orderInvoice;
        public OrderInfoDetails order;
        public string orderStatus;
        public string payOnline;
        protected Repeater rptGiftItems;
        protected Repeater rptOrderItems;
        protected Repeater rptOrderOpt;
        public DataTable dtSendCoupon;
        public string tips;

        public OrderDetail()
        {
            this.order = new OrderInfoDetails();
            this.orderStatus = "";
            this.tips = "";
            this.payOnline = "";
            this.canCombine = false;
            this.havePdt = false;
            this.haveGift = false;
            this.orderInvoice = new OrderInvoiceDetails();
        }

        protected void btnCancel_Click(object sender, EventArgs e)
        {
            // -1 when OrderID is missing; opRule defaults to 顾客 when not supplied.
            int orderID = Utils.ReqIntParams("OrderID", -1);
            string remark = Utils.ReqStrParams("cancelRemark", "");
            string opRule = Utils.ReqStrParams("opRule", "顾客");
            // Passed as 0 while the logged-in member's ID goes in its own argument.
            int memberID = 0;
            int state = 1;
            string msg = "";
            // state and msg come back by reference; state starts at 1, so only an explicit 0 from
            // OrderCancel counts as success.
            OrderDB.OrderCancel(orderID, base.CurrentUser.Name, base.CurrentUser.MemberID, opRule, memberID, remark, ref state, ref msg);
            // On success the message is shown and the browser goes back to this order so it
            // reloads with its new status; on failure only the message is written.
            if (state == 0)
            {
                base.Response.Write(Utils.ShowMsg(msg));
                base.Response.Write(Utils.Redirect(webSite + "OrderDetail.aspx?OrderID=" + orderID));
                base.Response.End();
            }
            else
            {
                base.Response.Write(Utils.ShowMsg(msg));
            }
        }

        /// <summary>
        /// Status "0" gives plain text. Status "1" gives an add-review link carrying pid, oid and
        /// opid. Status "2" gives a link to the product's review page. Any other value gives "".
        /// </summary>
        public string CreateCommentLink(string oid, string opid, string pid, string status)
        {
            string link = "";
            if (status == "0")
            {
                return "不可评价";
            }
            if (status == "1")
            {
                return ("<a href='ProductReview.aspx?pid=" + pid + "&action=Add&ReviewType=1&oid=" + oid + "&opid=" + opid + "' target=_blank>评价</a>");
            }
            if (status == "2")
            {
                link = "<a href='/Review-" + pid + "-1.html' target=_blank>查看评价</a>";
            }
            return link;
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            int orderID = Utils.ReqIntParams("OrderID", -1);
            // Response.End stops the request here, so the code below never runs without an order
            // ID.
            if (orderID.Equals(-1))
            {
                base.Response.Write(Utils.ShowMsg("订单不存在!"));
                base.Response.Write(Utils.Redirect("MyOrders.aspx"));
                base.Response.End();
            }
            // A user named anonymous is treated the same as no user and sent to login with a
            // return URL back to this order.
            if ((this.CurrentUser == null) || (this.CurrentUser.Name == "anonymous"))
            {
                string strUrl = webSite + "Login.aspx?ReturnUrl=/" + ShopFolder + "OrderDetail.aspx?OrderID=" + orderID;
                base.Response.Redirect(strUrl);
                base.Response.End();
            }
            int code = 0;
            string msg = string.Empty;
            // code 1 means the order could not be shown; msg then holds the reason.
            DataSet ds = OrderDB.GetOrderRelateInfo(orderID, this.CurrentUser.MemberID, 0, ref code, ref msg);
            // Links the items table (2) to gifts (6) and coupons (7) by ProductID. false means no
            // constraints are created, so child rows without a matching item are allowed.
            ds.Relations.Add("PdtGift", ds.Tables[2].Columns["ProductID"], ds.Tables[6].Columns["ProductID"], false);
            ds.Relations.Add("PdtCoupon", ds.Tables[2].Columns["ProductID"], ds.Tables[7].Columns["ProductID"], false);
            if (code == 1)
            {
                base.Response.Write(Utils.ShowMsg(msg));
                base.Response.Write(Utils.Redirect("MyOrders.aspx"));
                base.Response.End();
            }
            DataTable dtMain = ds.Tables[0];
            DataTable dtInvoice = ds.Tables[1];
            DataTable dtItems = ds.Tables[2];
            DataTable dtGiftItems = ds.Tables[3];
            DataTable dtOpds = ds.Tables[4];
            DataTable dtP = ds.Tables[5];
            DataTable dtGifts = ds.Tables[6];
            this.order = OrderDB.GetOrderInfoDetails(dtMain);
            this.dtSendCoupon = ds.Tables[7];
            // The cancel button is left visible only for orders with status 0.
            if (this.order.Status != 0)
            {
                this.btnCancel.Visible = false;
            }
            if (this.order.NeedInvoice)
            {
                this.orderInvoice = OrderInvoiceDB.GetOrderInvoiceDetails(dtInvoice);
            }
            // Combining is offered when the first row of table 5 has a total above zero.
            if ((dtP.Rows.Count > 0) && (Convert.ToInt32(dtP.Rows[0]["total"]) > 0))
            {
                this.canCombine = true;
            }
            if (dtItems.Rows.Count > 0)
            {
                this.havePdt = true;
            }
            this.rptOrderItems.DataSource = dtItems;
            this.rptOrderItems.DataBind();
            if (dtGiftItems.Rows.Count > 0)
            {
                this.haveGift = true;
            }
            this.rptGiftItems.DataSource = dtGiftItems;
            this.rptGiftItems.DataBind();
            this.rptOrderOpt.DataSource = dtOpds;
            this.rptOrderOpt.DataBind();
            // The status text is wrapped in square brackets.
            this.orderStatus = "[" + new OrderDB().GetStatusString(this.order.OrderID, this.order.PayType, this.order.PaymentType, this.order.Status) + "]";
            this.tips = OrderDB.Tips(this.order.PayType, this.order.Status);
        }
    }
}
