/*
 * Shows one order to the logged-in supplier and lets them confirm it, ship it or cancel it. On
 * first load, Page_Load checks the session and the numeric OrderID, then GetOrderRelateInfo loads
 * a seven-table DataSet scoped to the current supplier, binds the repeaters and the express list,
 * and fills the order and orderInvoice fields. The markup helpers (GetPay, GetPayType,
 * CreateSelect, GetShippingName) read those fields while rendering. The button handlers run on
 * postback, where those fields are not refilled; each handler reads posted values, calls an
 * OrderDB procedure that reports back through ref reVal and message, and ends the response with a
 * message script.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using MeltaRo.Common;

namespace MeltaRo.Supplier
{
    public class OrderDetailView : SupplierBase
    {
        /// <summary>
        /// Filled only when the loaded order needs an invoice; otherwise it stays the empty
        /// instance created here.
        /// </summary>
        public MeltaRo.Utility.OrderInvoiceDetails orderInvoice = new MeltaRo.Utility.OrderInvoiceDetails();
        /// <summary>
        /// Replaced by GetOrderInfoDetails on first load, and its PayType, Status and price fields
        /// then drive BindExpress, GetPay and the procedure tip; on postback it keeps this default
        /// instance.
        /// </summary>
        protected MeltaRo.Utility.OrderInfoDetails order = new MeltaRo.Utility.OrderInfoDetails();
        protected DataSet dsRelateInfo;
        protected DataSet dsSendInfo;
        protected DataTable dtOpLog;
        protected DataTable dtOrderInfo;
        protected DataTable dtProduct;
        protected DataTable dtInvoice;
        protected DataTable dtGift;
        protected DataTable dtSendProduct;
        protected DataTable dtExpress;
        protected MeltaRo.Supplier.Modules.Header Header1;
        protected Label lblTitleInfo;
        protected MeltaRo.Supplier.Modules.SupplierMenu SupplierMenu1;
        protected Label lblProcedure;
        protected Repeater rptOrderOpt;
        protected Repeater rptProduct;
        protected UserControl Helper;
        protected UserControl Footer;
        protected HtmlForm Form1;
        protected Button btnConfirm;
        protected DropDownList ddlExpress;
        protected TextBox txtTransNum;
        protected DropDownList ddlShippingName;
        protected Repeater rptSendProduct;
        protected Button btnSend;
        protected Button btnCancel;
        /// <summary>
        /// 页面加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {                       
            // Without a supplier session, an alert and a client-side redirect to the login page
            // are written, and Response.End stops the request so nothing below runs.
            if (CurrentSupplier == null)
            {
                Response.Write(Utils.ShowMsg("请先登录"));
                Response.Write(Utils.Redirect(webSite + "SupplierLogin.aspx"));
                Response.End();             
            }
            if (!Page.IsPostBack)
            {
                // The ID must pass both the Utils.request and Utils.IsInt checks; otherwise a
                // not-found alert and a history.go(-1) script are written instead of the details.
                if (Utils.request(Request.QueryString["OrderID"]) && Utils.IsInt(Request.QueryString["OrderID"]))
                {
                    lblTitleInfo.Text = "订单详情(" + Request.QueryString["OrderID"] + ")";
                    GetOrderRelateInfo();
                    // Runs after GetOrderRelateInfo because the tip depends on order.PayType and
                    // order.Status, which are only set there.
                    lblProcedure.Text = Utility.OrderDB.Tips(order.PayType, order.Status);
                }
                else
                {
                    Response.Write(Utils.ShowMsg("订单不存在"));
                    Response.Write("<script>javascript:history.go(-1)</script>");
                    Response.End();
                }
            }
        }
        /// <summary>
        /// 获得订单相关信息
        /// </summary>
        private void GetOrderRelateInfo()
        {
            int reVal = 0;
            string message = string.Empty;
            // Passing CurrentSupplier.SupplierID ties the lookup to the owning supplier, and a
            // missing OrderID becomes -1; only reVal 1 counts as found, and any other value ends
            // the response before any table is read.
            dsRelateInfo = Utility.OrderDB.GetOrderRelateInfo(Utils.ReqIntParams("OrderID", -1), CurrentSupplier.SupplierID, 1, ref reVal, ref message);
            if (reVal != 1)
            {
                Response.Write(Utils.ShowMsg("订单不存在或订单不属于这个商家!"));
                Response.Write("<script>javascript:history.go(-1)</script>");
                Response.End();
            }
            else
            {
                //获得订单基本信息
                dtOrderInfo = dsRelateInfo.Tables[0];

                //开发票信息
                dtInvoice = dsRelateInfo.Tables[1];

                //订单产品信息
                dtProduct = dsRelateInfo.Tables[2];

                //订单赠品信息
                dtGift = dsRelateInfo.Tables[3];

                //订单操作日志
                dtOpLog = dsRelateInfo.Tables[4];

                //订单发货信息
                dtSendProduct = dsRelateInfo.Tables[5];

                //获得配送方式
                dtExpress = dsRelateInfo.Tables[6];

                rptOrderOpt.DataSource = dtOpLog;
                rptOrderOpt.DataBind();             

                rptProduct.DataSource = dtProduct;
                rptProduct.DataBind();

                // Must run before BindExpress and the NeedInvoice check, both of which read order.
                order = Utility.OrderDB.GetOrderInfoDetails(dtOrderInfo);

                rptSendProduct.DataSource = dtSendProduct;
                rptSendProduct.DataBind();

                BindExpress();

                if (order.NeedInvoice)
                {
                    orderInvoice = MeltaRo.Utility.OrderInvoiceDB.GetOrderInvoiceDetails(dtInvoice);
                }
            }
        }
        /// <summary>
        /// 校验订单属于当前商家
        /// </summary>
        /// <param name="orderID"></param>
        private void CheckOrderOfSupplier(int orderID)
        {
            // Repeats the ownership lookup from GetOrderRelateInfo but discards the data; the send
            // and cancel handlers call it before changing anything, and a failure ends the
            // response with only the alert.
            int reVal = 0;
            string message = string.Empty;
            Utility.OrderDB.GetOrderRelateInfo(orderID, CurrentSupplier.SupplierID, 1, ref reVal, ref message);
            if (reVal != 1)
            {
                Response.Write(Utils.ShowMsg("订单不存在或订单不属于这个商家!"));
                Response.End();
            }
        }
        private void BindExpress()
        {
            // Pay type 6, which GetPayType shows as store pickup, gets only the prompt and a
            // store-pickup item; every other pay type gets the prompt followed by the rows of the
            // express table.
            if (order.PayType == 6)
            {
                ddlExpress.Items.Clear();
                // AppendDataBoundItems keeps the prompt item with value "0" at the top when
                // DataBind adds the express rows after it.
                ddlExpress.AppendDataBoundItems = true;

                ListItem item1 = new ListItem("请选择物流公司", "0");
                ListItem item2 = new ListItem("门店自提", "门店自提");

                ddlExpress.Items.Add(item1);
                ddlExpress.Items.Add(item2);

            }
            else
            {
                ddlExpress.Items.Clear();
                ddlExpress.AppendDataBoundItems = true;

                ListItem item1 = new ListItem("请选择物流公司", "0");
                ddlExpress.Items.Add(item1);
                ddlExpress.DataSource = dtExpress;
                // Each item's value is the company's query URL rather than an ID, so the selected
                // value carries the tracking link.
                ddlExpress.DataValueField = "QueryUrl";
                ddlExpress.DataTextField = "ExpressName";

                ddlExpress.DataBind();
            }
            
        }
        /// <summary>
        /// 配送方式
        /// </summary>
        /// <param name="shippingID"></param>
        /// <returns></returns>
        public string GetShippingName(int shippingID)
        {
            // Loads one shipping record per call, so a markup row that calls this costs one lookup
            // per row.
            MeltaRo.Utility.ShippingDB dal = new Utility.ShippingDB();
            MeltaRo.Utility.ShippingDetails model = dal.GetShippingDetails(shippingID);
            return model.Name;
        }
        /// <summary>
        /// 付款金额
        /// </summary>
        /// <returns></returns>
        public string GetPay()
        {
            decimal payPrice = 0;
            // An order with Status below 2 shows the amount still due, e.g. total 100.00, advance
            // 30.00 and score 10.00 give "60.00"; any later status shows "0.00".
            if (order.Status < 2)
            {
                payPrice = order.TotalPrice - order.AdvancePayment - order.ScoreAmount;
            }
            else
            {
                payPrice = 0;
            }
            // The "f" format gives two decimals in the current culture.
            return string.Format("{0:f}", payPrice);
        }
        /// <summary>
        /// 支付方式
        /// </summary>
        /// <param name="paytype"></param>
        /// <returns></returns>
        public string GetPayType(int paytype)
        {
            string paytypeValue = "";
            // Codes outside 1 to 6 return an empty string.
            switch (paytype)
            {
                case 1: paytypeValue = "在线支付"; break;
                case 2: paytypeValue = "银行卡转账"; break;
                case 3: paytypeValue = "邮局汇款"; break;
                case 4: paytypeValue = "公司转账"; break;
                case 5: paytypeValue = "货到付款"; break;
                case 6: paytypeValue = "门店自提"; break;
            }
            return paytypeValue;
        }
        /// <summary>
        /// 库存数量
        /// </summary>
        /// <param name="paytype"></param>
        ///  <param name="quantity"></param>
        /// <returns></returns>
        protected string CreateSelect(int paytype, int quantity)
        {
            System.Text.StringBuilder st = new System.Text.StringBuilder();
            // Pay types 4 and below offer every count from 0 up to quantity, with quantity
            // preselected; e.g. quantity 3 gives options 0, 1, 2 and 3 with 3 selected, so a
            // smaller count can be shipped. A negative quantity yields an empty select.
            if (paytype <= 4)
            {
                // Every product row renders a select with this same name, so the browser posts all
                // the chosen values as one comma-joined pdtQuantity field, which btnSend_Click
                // splits.
                st.Append("<select id=\"pdtQuantity\" name=\"pdtQuantity\">");
                for (int i = 0; i <= quantity; i++)
                {
                    if (i == quantity)
                    {
                        st.Append("<option selected=\"selected\" value=\"" + i + "\">" + i + "</option>");
                    }
                    else
                    {
                        st.Append("<option value=\"" + i + "\">" + i + "</option>");
                    }
                }
                st.Append("</select>");
            }
            else if (paytype >= 5)
            {

                // Pay types 5 and above allow only the full quantity as the single option.
                st.Append("<select id=\"pdtQuantity\" name=\"pdtQuantity\">");
                st.Append("<option selected=\"selected\" value=\"" + quantity + "\">" + quantity + "</option>");
                st.Append("</select>");
            }
            return st.ToString();
        }

        /// <summary>
        /// 确认订单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnConfirm_Click(object sender, EventArgs e)
        {
            string remark = System.Convert.ToString(Utils.ReqStrParams("confirmRemark", "备注"));
            int orderID = Utils.ReqIntParams("OrderID", -1);
            string opRule = Utils.ReqStrParams("oprule", "商家");

            int reVal = 1;
            string message = "";

            // The supplier ID fills two arguments. Here reVal 0 means success, unlike the lookup,
            // where 1 means found.
            Utility.OrderDB.OrderConfirm(orderID, CurrentSupplier.Username, CurrentSupplier.SupplierID, CurrentSupplier.SupplierID, opRule, remark, ref reVal, ref message);

            // On success the page is reloaded by a redirect so the new status shows; on failure
            // only the message is written before the response ends.
            if (reVal == 0)
            {
                Response.Write(Utils.ShowMsg(message));
                Response.Write(Utils.Redirect("OrderDetailView.aspx?OrderID=" + orderID));
                Response.End();
            }
            else
            {
                Response.Write(Utils.ShowMsg(message));
                Response.End();
            }
        }
        /// <summary>
        /// 产品发货
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnSend_Click(object sender, EventArgs e)
        {
            // Query-string keys are case-insensitive, so "orderID" reads the same value as
            // "OrderID" does elsewhere.
            int orderID = Convert.ToInt32(Request.QueryString["orderID"]);
            CheckOrderOfSupplier(orderID);
            int orderQuantity = Convert.ToInt32(Request.Form["orderQuantity"]);
            int shippingType = Utils.ReqIntParams("txtShippingType", -1);
            // The company name is the dropdown's visible text, while the tracking URL comes from
            // the separate txtQueryUrl form field.
            string ExpressName = ddlExpress.SelectedItem.Text;
            string QueryUrl = Utils.ReqStrParams("txtQueryUrl", "");
            string transNum = txtTransNum.Text.Trim();
            decimal shippingPrice = Convert.ToDecimal(Request.Form["txtSendShippingPrice"]);
            string receiverName = Request.Form["txtSendReceiverName"];
            string receiverEmail = Request.Form["txtSendReceiverEmail"];
            string receiverPhone = Request.Form["txtSendReceiverPhone"];
            string receiverPostalCode = Request.Form["txtSendReceiverPostalCode"];
            string receiverAddress = Request.Form["txtSendReceiverAddress"];
            string remark = Request.Form["tarSendShippingRemark"];
            string operator_u = CurrentSupplier.RealName;
            int sendAdmin = CurrentSupplier.ID;
            string sendManager = "";
            string opRule = Utils.ReqStrParams("opRule", "商家");

            string pdtQuantity = Request.Form["pdtQuantity"];
            string pdtID = Request.Form["pdtID"];
            string goodsID = Request.Form["goodsID"];
            string pdtName = Request.Form["pdtName"];

            //获得产品总数量
            string[] pdtQuantiyArray = pdtQuantity.Split(',');
            // Sums the comma-joined per-row counts; e.g. "2,1,0" totals 3. Any entry that is not a
            // number makes Convert.ToInt32 throw.
            int totalQuantity = 0;
            foreach (string quantity in pdtQuantiyArray)
            {
                totalQuantity = totalQuantity + Convert.ToInt32(quantity);
            }

            //判断是否产品全部发货
            int sendType;
            // A total equal to the posted order quantity marks the shipment as complete (1); any
            // other total marks it as partial (0). E.g. a total of 3 against an order quantity of
            // 3 gives 1.
            if (totalQuantity == orderQuantity)
            {
                sendType = 1;  //全部发货
            }
            else
            {
                sendType = 0; //部分发货
            }

            int reVal = 1;
            string message = "发货失败";
            // pdtQuantity, pdtID, goodsID and pdtName are all passed as comma-joined form values,
            // so their entries must line up by position across the product rows.
            Utility.OrderDB.OrderSendGoods(orderID, shippingType, ExpressName, transNum, QueryUrl, shippingPrice, receiverName, receiverEmail, receiverPhone, receiverPostalCode, receiverAddress, remark, operator_u, sendAdmin, sendManager, opRule, pdtQuantity, pdtID, goodsID, pdtName, sendType, ref reVal, ref message);
            if (reVal == 0)
            {
                // On success a fixed message is shown and the page reloads; on failure the
                // procedure's message is shown, and it stays the preset failure text if the call
                // leaves it unchanged.
                Response.Write(Utils.ShowMsg("发货成功"));
                Response.Write(Utils.Redirect("OrderDetailView.aspx?OrderID=" + orderID));
                Response.End();
            }
            else
            {
                Response.Write(Utils.ShowMsg(message));
                Response.End();
            }
        }
        /// <summary>
        /// 取消订单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            string remark = Utils.ReqStrParams("cancelRemark", "");
            int orderID = Utils.ReqIntParams("OrderID", -1);
            // The ownership check runs before the cancel, so an order of another supplier stops
            // the request here.
            CheckOrderOfSupplier(orderID);
            string opRule = Utils.ReqStrParams("opRule", "商家");

            // This page always passes 1 as the cancel status.
            int cancelStatus = 1;
            int reVal = 1;
            string message = "";
            // Cancel identifies the operator by RealName and ID, as sending does, while confirm
            // passes Username and SupplierID.
            Utility.OrderDB.OrderCancel(orderID, CurrentSupplier.RealName, CurrentSupplier.ID, opRule, cancelStatus, remark, ref reVal, ref message);
            if (reVal == 0)
            {
                Response.Write(Utils.ShowMsg(message));
                Response.Write(Utils.Redirect("OrderDetailView.aspx?OrderID=" + orderID));
                Response.End();
            }
            else
            {
                Response.Write(Utils.ShowMsg(message));
                Response.End();
            }

        }
    }
}
