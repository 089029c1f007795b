/*
 * Serves the admin order detail page and its AJAX actions. Page_Load first checks the order-view
 * power. When both "type" and "Action" are in the query string, it runs one action, writes a bare
 * text, JSON or HTML fragment and ends the response. Otherwise, on the first load, one data call
 * returns a DataSet of order-related tables, which are stored in private fields and bound to
 * repeaters and dropdowns according to the order's Status and PayType. The button handlers each
 * check a power, read form and query values, call an OrderDB operation that reports back through
 * ref error number and message, then write a message script and usually redirect back here.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using MeltaRo.Common;
using MeltaRo.Utility;

namespace MeltaRo.Manage
{
    /// <summary>
    /// OrderModify 的摘要说明
    /// </summary>
    public class OrderModify : AdminBase
    {
        /// <summary>
        /// Filled from OrderDB.Tips at the end of the first load; public so the page markup can
        /// print it.
        /// </summary>
        public string tips = "";
        /// <summary>
        /// Starts as an empty details object and is replaced only when the first-load path reads
        /// the order table, so postback handlers see the empty default.
        /// </summary>
        public OrderDetails order = new OrderDetails();
        public OrderInvoiceDetails orderInvoice = new OrderInvoiceDetails();
        /// <summary>
        /// Holds the status text wrapped in square brackets, e.g. "[text]", built from PayType,
        /// PaymentType and Status.
        /// </summary>
        public string orderStatus = "";
        MemberDB memberDB = new MemberDB();
        ShippingDB shippingDB = new ShippingDB();
        PaymentDB paymentDB = new PaymentDB();
        public string disalbeAddReceivepay = "";
        public string disableAddRefund = "";
        public string disableAddShippingGoods = "";
        public string disableAddReturnGoods = "";
        /// <summary>
        /// Row counts of the product and gift tables; the repeaters are bound only when these are
        /// above zero.
        /// </summary>
        public int pnum = 0;
        public int gnum = 0;
        /// <summary>
        /// Stays 0 unless the order has gift rows, in which case it is fetched separately.
        /// </summary>
        public int giftscore = 0;
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.Repeater rptOrderOpLog;
        protected System.Web.UI.WebControls.Label Label1;
        protected System.Web.UI.WebControls.Label lblTitleInfo;
        protected System.Web.UI.WebControls.Repeater rptOrderItems;
        protected System.Web.UI.WebControls.Repeater rptGiftItems;
        protected System.Web.UI.WebControls.Label Label2;
        protected System.Web.UI.WebControls.TextBox txtRemark;
        protected System.Web.UI.WebControls.Repeater rptReceivePay;
        protected System.Web.UI.WebControls.Repeater rptRefund;
        protected System.Web.UI.WebControls.Repeater rptShippingGoods;
        protected System.Web.UI.WebControls.Repeater rptReturnGoods;
        protected System.Web.UI.WebControls.Repeater rptReview;
        protected System.Web.UI.WebControls.DropDownList ddlExpress;
        protected System.Web.UI.WebControls.TextBox txtTransNum;
        protected System.Web.UI.WebControls.Repeater rptSendProduct;
        protected System.Web.UI.WebControls.Button btnSend;
        protected System.Web.UI.WebControls.Button btnCancel;
        protected System.Web.UI.WebControls.Button btnConfirm;
        protected System.Web.UI.WebControls.TextBox txtPaid;
        protected System.Web.UI.WebControls.DropDownList ddlRefundPayment;
        protected System.Web.UI.WebControls.Button btnRefund;
        protected System.Web.UI.WebControls.TextBox txtNeedPay;
        protected System.Web.UI.WebControls.DropDownList ddlReceivePayment;
        protected System.Web.UI.WebControls.Button btnReceive;
        protected System.Web.UI.WebControls.Button btnSave;
        protected System.Web.UI.WebControls.DropDownList ddlShipping;
        protected System.Web.UI.WebControls.DropDownList ddlOnlinePayment;
        protected System.Web.UI.WebControls.DropDownList ddlZtds;
        /// <summary>
        /// Filled only in the non-postback load, in the fixed table order of the related-info
        /// DataSet. The Bind methods read these fields, so they must run after that assignment in
        /// the same request. Some fields share one table: dtShipping and dtShippingName both use
        /// table 6, and dtRefundPaymen and dtReceivePaymnet both use table 18.
        /// </summary>
        private DataTable dtOrderInfo, dtInvoice, dtProduct, dtGift, dtOpLog, dtPayType, dtShipping, dtPayment, dtZtd, dtReceivePay, dtRefund, dtShipments, dtReturn, dtReview, dtPresent, dtSendProduct, dtExpress, dtShippingName, dtPaid, dtRefundPaymen, dtReceivePaymnet, dtReceiveBank, dtReceivePayBank;
        /// <summary>
        /// Public so markup can read the coupon rows (table 21), which are linked to products
        /// through the "PdtCoupon" relation.
        /// </summary>
        public DataTable dtSendCoupon;
        protected void Page_Load(object sender, System.EventArgs e)
        {
            // 在此处放置用户代码以初始化页面;
            CheckPower(CurrentAdmin.Powers.OrderView);
            // Only whether "type" is non-empty matters here; its value is not read again in this
            // method.
            string type = Utils.ReqStrParams("type", "");
            string act = Utils.ReqStrParams("Action", "");
            if (type.Length > 0 && act.Length > 0)
            {
                // Each case writes its own reply; an Action value that matches no case writes
                // nothing and still reaches Response.End below.
                switch (act)
                {
                    case "QueryProduct":
                        ProductDB pdb = new ProductDB();
                        // Default reply when no product is found or the resolved ID is 0.
                        string prdStatus = "{'Exist':'false','Product':[]}";

                        string QueryType = Request.QueryString["QueryType"];
                        string QueryKey = Request.QueryString["QueryKey"];
                        int pId = 0;
                        // QueryType "1" treats QueryKey as a product number and looks up its ID.
                        // Any other value parses QueryKey as the ID itself, and int.Parse throws
                        // on non-numeric or missing input.
                        if (QueryType == "1")
                            pId = pdb.GetProductIDByNo(QueryKey);
                        else
                            pId = int.Parse(QueryKey);


                        if (pId != 0)
                        {
                            string GroupID = "0";
                            if (Request.QueryString["MemberID"] != null)
                            {
                                MemberDB mdb = new MemberDB();
                                GroupID = mdb.GetMemberValues(int.Parse(Request.QueryString["MemberID"]), "GroupId");
                            }
                            ProductDetails pd = pdb.GetProductDetails(pId);
                            // A returned ProductID of 0 signals that no product exists, so the
                            // "not found" reply is sent.
                            if (pd.ProductID == 0)
                                prdStatus = "{'Exist':'false','Product':[]}";
                            else
                            {
                                // Double quotes in ProductName are backslash-escaped so the name
                                // cannot close its string early; the other fields are inserted as
                                // their ToString values.
                                prdStatus = "{'Exist':'true',\"Product\":[{\"ProductID\":\"" + pd.ProductID +
                                            "\",\"ProductName\":\"" + pd.ProductName.Replace("\"", "\\\"") +
                                            "\",\"ProductNo\":\"" + pd.ProductNo + "\",\"MemberPrice\":\"" + pd.MemberPrice +
                                            "\",\"Storage\":\"" + pd.Storage +
                                            "\",\"IsDiscount\":\"" + pd.IsDiscount +
                                            "\",\"MiniBuyNum\":\"" + pd.MiniBuyNum +
                                            "\",\"Status\":\"" + pd.Status +
                                            "\",\"Spec\":\"" + pd.Spec +
                                            "\",\"SpecDesc\":\"" + pd.SpecDesc +
                                            "\"}]}";
                            }
                        }
                        Response.Write(prdStatus);
                        break;
                    case "GetPayments":
                        // Returns option tags for a client-side select: a placeholder with value
                        // 0, then one option per payment of the given PayType, valued by PaymentID
                        // and labelled by Name.
                        string ret = "<option value='0'>选择支付方式</option>";
                        int PayType = int.Parse(Request.QueryString["PayType"]);
                        DataTable dt = new PaymentDB().GetPaymentsByType(PayType);
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            ret += "<option value='" + dt.Rows[i]["PaymentID"] + "'>" + dt.Rows[i]["Name"] + "</option>";
                        }
                        Response.Write(ret);
                        break;
                    case "ReviewReply":
                        string ReviewReply = Request.QueryString["Reply"];
                        int ReviewID = int.Parse(Request.QueryString["ReviewID"]);
                        // Whatever UpdateOrderReview returns is written straight to the response
                        // as the reply text.
                        Response.Write(new OrderReviewDB().UpdateOrderReview(ReviewID, ReviewReply));
                        break;
                    case "ChangeOrderPrice":
                        ChangeOrderPrice();
                        break;
                    case "ConfirmReceived":
                        ConfirmReceived();
                        break;
                    case "OrderComplete":
                        OrderComplete();
                        break;
                    case "UpdateOrderRemark":
                        UpdateOrderRemark();
                        break;
                }
                // Stops page processing so no page markup is appended after the fragment.
                Response.End();
            }

            if (!IsPostBack)
            {
                if (Request.QueryString["OrderID"] != null)
                {
                    OrderDB odb = new OrderDB();
                    // Prev/next navigation: PreNext "1" passes true to GetPreNextOrderID, and any
                    // other value passes false. GetKeys rebuilds the list filter so the neighbour
                    // is taken from the same filtered list.
                    if (Request.QueryString["PreNext"] != null)
                    {
                        string keys = GetKeys();
                        int id = odb.GetPreNextOrderID(int.Parse(Request.QueryString["OrderID"]), keys, Request.QueryString["PreNext"] == "1");
                        if (id != 0)
                        {
                            string _url = Request.QueryString.ToString();
                            // Rewrites the raw query string. For example,
                            // "from=list&OrderID=12&PreNext=1" with neighbour 15 becomes
                            // "from=list&OrderID=15". The "&PreNext=" removal only matches when
                            // PreNext is not the first parameter.
                            _url = _url.Replace("OrderID=" + Request.QueryString["OrderID"], "OrderID=" + id);
                            _url = _url.Replace("&PreNext=" + Request.QueryString["PreNext"], "");
                            Response.Redirect("OrderModify.aspx?" + _url);
                        }
                        else
                        {
                            // No neighbour was found; PreNext "0" reports that this is already the
                            // first order, and any other value reports that it is already the
                            // last. The page then reloads without the PreNext parameter.
                            if (Request.QueryString["PreNext"] == "0")
                                Response.Write(Utils.ShowMsg("已是第一个订单"));
                            else
                                Response.Write(Utils.ShowMsg("已是最后一个订单"));
                            Response.Write(Utils.Redirect("OrderModify.aspx?" + Request.QueryString.ToString().Replace("&PreNext=" + Request.QueryString["PreNext"], "")));
                        }
                        // Ends the response here so the order detail is not rendered in the same
                        // request as the redirect or message.
                        Response.End();
                    }
                    int Error_Num = 0;
                    string strMessage = string.Empty;
                    // Error_Num and strMessage are filled by the call, but the code below reads
                    // the DataSet tables directly by index.
                    DataSet ds = OrderDB.GetOrderRelateInfo(int.Parse(Request.QueryString["OrderID"]), CurrentAdmin.AdminID, 3, ref Error_Num, ref strMessage);
                    // Links product rows (table 2) to present rows (table 14) and coupon rows
                    // (table 21) by ProductID. createConstraints is false, so no unique or
                    // foreign-key constraints are added, and product rows can reach their matches
                    // through the relation names.
                    ds.Relations.Add("PdtGift", ds.Tables[2].Columns["ProductID"], ds.Tables[14].Columns["ProductID"], false);
                    ds.Relations.Add("PdtCoupon", ds.Tables[2].Columns["ProductID"], ds.Tables[21].Columns["ProductID"], false);

                    // These indexes must match the table order returned by GetOrderRelateInfo; a
                    // shift in that order would bind the wrong data to every section.
                    dtOrderInfo = ds.Tables[0];
                    dtInvoice = ds.Tables[1];
                    dtProduct = ds.Tables[2];
                    dtGift = ds.Tables[3];
                    dtOpLog = ds.Tables[4];
                    dtPayType = ds.Tables[5];
                    dtShipping = ds.Tables[6];
                    dtPayment = ds.Tables[7];
                    dtZtd = ds.Tables[8];
                    dtReceivePay = ds.Tables[9];
                    dtRefund = ds.Tables[10];
                    dtShipments = ds.Tables[11];
                    dtReturn = ds.Tables[12];
                    dtReview = ds.Tables[13];
                    dtPresent = ds.Tables[14];
                    dtSendProduct = ds.Tables[15];
                    dtExpress = ds.Tables[16];
                    dtShippingName = ds.Tables[6];
                    dtPaid = ds.Tables[17];
                    dtRefundPaymen = ds.Tables[18];
                    dtReceivePaymnet = ds.Tables[18];
                    dtReceiveBank = ds.Tables[19];
                    dtReceivePayBank = ds.Tables[20];
                    dtSendCoupon = ds.Tables[21];
                    order = OrderDB.GetOrderDetails(dtOrderInfo);
                    // The invoice is read only when NeedInvoice is set; otherwise orderInvoice
                    // keeps its empty default.
                    if (order.NeedInvoice)
                        orderInvoice = OrderInvoiceDB.GetOrderInvoiceDetails(dtInvoice);
                    pnum = dtProduct.Rows.Count;
                    gnum = dtGift.Rows.Count;
                    if (pnum > 0)
                    {
                        rptOrderItems.DataSource = dtProduct;
                        rptOrderItems.DataBind();
                    }
                    if (gnum > 0)
                    {
                        rptGiftItems.DataSource = dtGift;
                        rptGiftItems.DataBind();
                        // The gift score needs its own query and is only fetched when the order
                        // has gift rows.
                        giftscore = odb.GetGiftScore(int.Parse(Request.QueryString["OrderID"]));
                    }
                    orderStatus = "[" + odb.GetStatusString(0, order.PayType, order.PaymentType, order.Status) + "]";

                    // The history repeaters and the operation log are bound for every status; the
                    // sections below depend on Status and PayType.
                    BindInvoices();
                    BindReviews();
                    BindOpLog();

                    // Receive-payment section, shown for Status below 2 with PayType up to 4. The
                    // non-short-circuit & is harmless because both sides are plain comparisons.
                    // Amount still due = TotalPrice minus the first "paid" value; e.g. 100 total
                    // with 30 paid shows 70, and with no paid row it shows 100.
                    if (order.Status < 2 & order.PayType <= 4)
                    {
                        BindReceivePayment();
                        txtNeedPay.Text = Convert.ToString(order.TotalPrice - (dtPaid.Rows.Count > 0 ? Convert.ToDecimal(dtPaid.Rows[0]["paid"]) : 0));
                    }
                    // Shipping controls are bound only for Status 2 through 5.
                    if (order.Status >= 2 && order.Status <= 5)
                    {
                        BindSendGoods();
                        BindExpress();
                    }
                    // Refund section for Status 8; the paid box shows the recorded paid sum, or
                    // "0" when table 17 has no row.
                    if (order.Status == 8)
                    {
                        BindRefundPayment();
                        txtPaid.Text = dtPaid.Rows.Count > 0 ? dtPaid.Rows[0]["paid"].ToString() : "0";
                    }
                    tips = OrderDB.Tips(order.PayType, order.Status);
                }
                else
                {
                    // With no OrderID in the query string, the page shows a "no such order"
                    // message and sends the user back to OrderList.aspx.
                    Response.Write(Utils.ShowMsg("不存在该订单"));
                    Response.Write(Utils.Redirect("OrderList.aspx"));
                    Response.End();
                }
            }
        }
        /// <summary>
        /// AJAX action that changes an order's amounts. Without the collection power, it writes a
        /// plain refusal message and returns instead of throwing. oid defaults to -1, and dprice
        /// and sprice default to 0 when they are missing or unparsable. The reply is "ok" when ret
        /// comes back 0, otherwise the message from ChangeOrderMoney.
        /// </summary>
        private void ChangeOrderPrice()
        { 
            if (!CurrentAdmin.Powers.OrderCollection)
            { Response.Write("您没有修改订单金额的权限"); return; }
            int orderID = Utils.ReqIntParams("oid", -1);
            decimal dprice = Utils.ReqDecParams("dprice", 0),
                    sprice = Utils.ReqDecParams("sprice", 0);
            string remark = Utils.ReqStrParams("remark", "");
            int ret = 0;
            string msg = string.Empty;
            OrderDB2.ChangeOrderMoney(orderID, CurrentAdmin.AdminID, CurrentAdmin.RealName, dprice, sprice, remark,ref  ret,ref  msg);
            Response.Write(ret.Equals(0) ? "ok" : msg);
        }
        /// <summary>
        /// AJAX action that stores an admin remark together with the caller's IP. opRule defaults
        /// to "管理员" when not supplied. The reply is "ok" on Error_Num 0, otherwise the returned
        /// message.
        /// </summary>
        private void UpdateOrderRemark()
        {
            int orderID = Utils.ReqIntParams("oid", -1);
            string opRule = Utils.ReqStrParams("opRule", "管理员");
            string ip = Utils.GetIP();

            string remark = Utils.ReqStrParams("remark", "");
            int Error_Num = 0;
            string strMessage = string.Empty;

            OrderDB2.UpdateOrderRemark(orderID, CurrentAdmin.AdminID, CurrentAdmin.RealName, opRule, ip, remark, ref Error_Num, ref strMessage);

            Response.Write(Error_Num.Equals(0) ? "ok" : strMessage);

        }
        /// <summary>
        /// 签收
        /// </summary>
        private void ConfirmReceived()
        {
            if (!CurrentAdmin.Powers.OrderDelivery)
            { Response.Write("您没有签收的权限"); return; }
            int orderId = Utils.ReqIntParams("oid", -1);
            string oprule = Utils.ReqStrParams("oprule", "管理员");
            // Starting at 1 means the result counts as a failure unless OrderConfirmReceived sets
            // it to 0.
            int Error_Num = 1;
            string strMessage = string.Empty;
            OrderDB.OrderConfirmReceived(orderId, CurrentAdmin.RealName, CurrentAdmin.AdminID, oprule, ref Error_Num, ref strMessage);

            Response.Write(Error_Num.Equals(0) ? "ok" : strMessage);
        }
        /// <summary>
        /// 订单归档
        /// </summary>
        private void OrderComplete()
        {
            // Requires the completion power. Its refusal is plain text because this runs as an
            // AJAX action.
            if (!CurrentAdmin.Powers.OrderComplete)
            { Response.Write("您没有归档的权限"); return; }
            int orderId = Utils.ReqIntParams("oid", -1);
            int Error_Num = 1;
            string strMessage = string.Empty;
            // The operator role and the log remark are fixed strings here; the caller cannot
            // supply them.
            OrderDB.OrderComplete(orderId, CurrentAdmin.AdminID, CurrentAdmin.RealName, "管理员", "管理员完成订单", ref Error_Num, ref strMessage);

            Response.Write(Error_Num.Equals(0) ? "ok" : strMessage);
        }
        private void BindRefundPayment()
        {
            // AppendDataBoundItems keeps the manually added placeholder (value "0") at the top
            // when DataBind adds the payment rows. SelectedValue set before DataBind is applied
            // once binding finishes. If the order's PaymentType is not among the bound values,
            // DataBind throws.
            ddlRefundPayment.AppendDataBoundItems = true;
            ListItem liRP = new ListItem("请选择支付方式", "0");
            ddlRefundPayment.Items.Add(liRP);
            ddlRefundPayment.DataSource = dtRefundPaymen;
            ddlRefundPayment.DataValueField = "PaymentID";
            ddlRefundPayment.DataTextField = "Name";
            ddlRefundPayment.SelectedValue = order.PaymentType.ToString();
            ddlRefundPayment.DataBind();
        }
        /// <summary>
        /// Same pattern as BindRefundPayment and the same source table (dtRefundPaymen), with the
        /// order's PaymentType preselected.
        /// </summary>
        private void BindReceivePayment()
        {
            ddlReceivePayment.AppendDataBoundItems = true;
            ListItem liRP = new ListItem("请选择支付方式", "0");
            ddlReceivePayment.Items.Add(liRP);
            ddlReceivePayment.DataSource = dtRefundPaymen;
            ddlReceivePayment.DataValueField = "PaymentID";
            ddlReceivePayment.DataTextField = "Name";
            ddlReceivePayment.SelectedValue = order.PaymentType.ToString();
            ddlReceivePayment.DataBind();
        }
        private void BindExpress()
        {
            // PayType 6 offers only the placeholder and a store-pickup entry whose value equals
            // its text. Other pay types list couriers, with QueryUrl as the value and ExpressName
            // as the text. Items.Clear runs first in both branches so repeated calls never
            // duplicate entries.
            if (order.PayType == 6)
            {
                ddlExpress.Items.Clear();
                ddlExpress.AppendDataBoundItems = true;
                ListItem li1 = new ListItem("请选择物流公司", "0");
                ListItem li2 = new ListItem("门店自提", "门店自提");
                ddlExpress.Items.Add(li1);
                ddlExpress.Items.Add(li2);
            }
            else
            {
                ddlExpress.Items.Clear();
                ddlExpress.AppendDataBoundItems = true;
                ListItem li = new ListItem("请选择物流公司", "0");
                ddlExpress.Items.Add(li);
                ddlExpress.DataSource = dtExpress;
                ddlExpress.DataValueField = "QueryUrl";
                ddlExpress.DataTextField = "ExpressName";
                ddlExpress.DataBind();
            }
        }
        private void BindSendGoods()
        {
            // Lists the product lines still available for shipping; each row is expected to render
            // a pdtQuantity select through CreateSelect.
            rptSendProduct.DataSource = dtSendProduct;
            rptSendProduct.DataBind();
        }

        private void BindOpLog()
        {
            rptOrderOpLog.DataSource = dtOpLog;
            rptOrderOpLog.DataBind();
        }
        private void BindReviews()
        {
            rptReview.DataSource = dtReview;
            rptReview.DataBind();
        }
        /// <summary>
        /// Binds the four document histories in turn: receipts, refunds, shipments and returns.
        /// </summary>
        public void BindInvoices()
        {
            rptReceivePay.DataSource = dtReceivePay;
            rptReceivePay.DataBind();

            rptRefund.DataSource = dtRefund;
            rptRefund.DataBind();

            rptShippingGoods.DataSource = dtShipments;
            rptShippingGoods.DataBind();

            rptReturnGoods.DataSource = dtReturn;
            rptReturnGoods.DataBind();
        }
        public string bShow(object lee)
        {
            // Exposed for data-binding expressions in the markup and simply delegates to
            // Utils.bShow.
            return Utils.bShow(lee);
        }
        /// <summary>
        /// Performs its own product lookup on every call. int.Parse throws if id is not numeric.
        /// </summary>
        public string GetProductNo(string id)
        {
            ProductDB pdb = new ProductDB();
            ProductDetails pd = pdb.GetProductDetails(int.Parse(id));
            return pd.ProductNo;
        }
        /// <summary>
        /// Builds the option lines for one order product. Column 4 is read as the item name and
        /// column 5 as its extra charge, and a zero charge adds no suffix. For example, a name X
        /// with charge 5.00 becomes "X(加收 5.00 元)&lt;br&gt;". With no rows, the result is an empty
        /// string.
        /// </summary>
        public string GetItemNames(string orderProductID)
        {
            string items = "";
            OrderDB odb = new OrderDB();
            System.Data.SqlClient.SqlDataReader reader = odb.GetOrderProductItems(int.Parse(orderProductID));
            if (reader.HasRows)
            {
                items = "<font color=blue>";
                while (reader.Read())
                {
                    items += reader.GetString(4) + (reader.GetDecimal(5) == 0 ? "" : "(加收 " + reader.GetDecimal(5).ToString() + " 元)") + "<br>";
                }
            }
            // The reader comes from GetOrderProductItems and is closed here once all rows are
            // read.
            reader.Close();
            return items;
        }
        public string GetMemberName(int memberID)
        {
            // Loads the full member details on each call just to return the Name.
            return memberDB.GetMemberDetails(memberID).Name;
        }
        public string GetShippingName(int shippingID)
        {
            // Likewise loads the full shipping details on each call just to return the Name.
            return shippingDB.GetShippingDetails(shippingID).Name;
        }

        /// <summary>
        /// Returns the fallback text "无订单处理记录" (no processing records) when the query string has no
        /// OrderID; otherwise int.Parse runs on the raw value.
        /// </summary>
        public string GetManageHistory()
        {
            if (Request.QueryString["OrderID"] != null)
            {
                int orderID = int.Parse(Request.QueryString["OrderID"].ToString());

                OrderDB odb = new OrderDB();
                return odb.GetOrderManageHistory(orderID);
            }
            else
                return "无订单处理记录";
        }
        #region Web 窗体设计器生成的代码
        /// <summary>
        /// Calls base.OnInit first, then InitializeComponent, which has no body.
        /// </summary>
        override protected void OnInit(EventArgs e)
        {
            base.OnInit(e);
            InitializeComponent();
        }

        private void InitializeComponent()
        {

        }
        #endregion
        /// <summary>
        /// Writes nothing to the order; it only shows a "saved" message and reloads the page with
        /// the same query string.
        /// </summary>
        protected void btnSave_Click(object sender, System.EventArgs e)
        {
            Response.Write(Utils.ShowMsg("保存成功"));
            Response.Write(Utils.Redirect("OrderModify.aspx?" + Request.QueryString.ToString()));
            Response.End();
        }
        /// <summary>
        /// Left-pads with zeros up to the given width; e.g. Cover("42", 5) gives "00042". Strings
        /// already at or above that width are returned unchanged.
        /// </summary>
        private string Cover(string str, int place)
        {
            while (str.Length < place) str = "0" + str;
            return str;
        }
        /// <summary>
        /// Cancels the order using the remark and role read from the request. CurrentAdmin.AdminID
        /// and the local adminID (fixed at 1) are passed as separate arguments.
        /// </summary>
        protected void btnCancel_Click(object sender, System.EventArgs e)
        {
            CheckPower(CurrentAdmin.Powers.OrderCancel);
            string remark = Utils.ReqStrParams("cancelRemark", "");
            int orderID = Utils.ReqIntParams("OrderID", -1);
            string opRule = Utils.ReqStrParams("opRule", "管理员");
            int adminID = 1;
            int Error_Num = 1;
            string strMessage = "";

            OrderDB.OrderCancel(orderID, CurrentAdmin.RealName, CurrentAdmin.AdminID, opRule, adminID, remark, ref Error_Num, ref strMessage);
            // On success, the page reloads with from=list for the same order. On failure, only the
            // message is shown and the response ends without a redirect.
            if (Error_Num == 0)
            {
                Response.Write(Utils.ShowMsg(strMessage));
                Response.Write(Utils.Redirect("OrderModify.aspx?from=list&OrderID=" + orderID));
                Response.End();
            }
            else
            {
                Response.Write(Utils.ShowMsg(strMessage));
                Response.End();
            }

        }
        /// <summary>
        /// Confirms the order. sid defaults to 0 and the remark defaults to "备注" when the form
        /// omits them.
        /// </summary>
        protected void btnConfirm_Click(object sender, System.EventArgs e)
        {
            CheckPower(CurrentAdmin.Powers.OrderConfirm);
            string remark = Utils.ReqStrParams("confirmRemark", "备注");
            int orderID = Utils.ReqIntParams("OrderID", -1);
            string opRule = Utils.ReqStrParams("opRule", "管理员");
            int sid = Utils.ReqIntParams("sid", 0);
            int Error_Num = 1;
            string strMessage = "";
            OrderDB.OrderConfirm(orderID, CurrentAdmin.RealName, CurrentAdmin.AdminID, sid, opRule, remark, ref Error_Num, ref strMessage);
            if (Error_Num == 0)
            {
                Response.Write(Utils.ShowMsg(strMessage));
                Response.Write(Utils.Redirect("OrderModify.aspx?from=list&OrderID=" + orderID));
                Response.End();
            }
            else
            {
                Response.Write(Utils.ShowMsg(strMessage));
                Response.End();
            }
        }
        protected void btnReceive_Click(object sender, System.EventArgs e)
        {
            CheckPower(CurrentAdmin.Powers.OrderCollection);
            // Form values are read directly. Convert.ToInt32 and Convert.ToDecimal return 0 for an
            // absent (null) field but throw on an empty or non-numeric string.
            int receivePayMethod = Convert.ToInt32(Request.Form["receivePayMethod"]);
            string receiverName = Request.Form["txtReceiveReceiverName"];
            string payName = Request.Form["txtReceivePaymentName"];
            string payBank = Request.Form["txtReceivePayBank"];
            string payAccount = Request.Form["txtReceivePayAccount"];
            decimal price = Convert.ToDecimal(Request.Form["txtReceivePrice"]);
            string remitBank = Request.Form["txtReceiveBank"];
            string remitAccount = Request.Form["txtReceiveAccount"];
            string outTradeNo = Request.Form["txtReceiveOutTradeNo"];
            // An empty pay-time field falls back to today. An absent field is null, which does not
            // equal "", so Convert.ToDateTime(null) yields DateTime.MinValue.
            DateTime payTime = Convert.ToDateTime((Request.Form["txtReceivePayTime"] == "" ? DateTime.Today.ToString() : Request.Form["txtReceivePayTime"]));
            string memo = Request.Form["txtReceiveRemark"];
            string orderNo = Request.Form["txtReceiveOrderNo"];
            int Error_Num = 1;

            // The order ID from the query string is used only for the redirect; the receipt itself
            // is matched by the posted order number.
            int orderID = int.Parse(Request.QueryString["OrderID"]);
            OrderDB.OrderReceive(orderNo, receiverName, payBank, payAccount, remitBank, remitAccount, CurrentAdmin.RealName, payTime, receivePayMethod, payName, price, outTradeNo, 1, memo, "管理员", ref Error_Num);
            // Both outcomes redirect back to this order and differ only in the message, so a
            // failed receipt gives no error detail beyond that message.
            if (Error_Num == 0)
            {
                Response.Write(Utils.ShowMsg("已确认收款成功"));
                Response.Write(Utils.Redirect("OrderModify.aspx?from=list&OrderID=" + orderID));
            }
            else {
                Response.Write(Utils.ShowMsg("提交收款单失败"));
                Response.Write(Utils.Redirect("OrderModify.aspx?from=list&OrderID=" + orderID));
            }
            Response.End();
        }
        /// <summary>
        /// Records a refund with the same form layout as receiving, plus the caller's IP address
        /// and the opRule parameter.
        /// </summary>
        protected void btnRefund_Click(object sender, System.EventArgs e)
        {
            CheckPower(CurrentAdmin.Powers.OrderCollection);
            int refundpaymethod = Convert.ToInt32(Request.Form["refundpaymethod"]);
            string receiverName = Request.Form["txtRefundReceiverName"];
            string payName = Request.Form["txtRefundPaymentName"];
            string payBank = Request.Form["txtRefundPayBank"];
            string payAccount = Request.Form["txtRefundPayAccount"];
            decimal price = Convert.ToDecimal(Request.Form["txtRefundPrice"]);
            string remitBank = Request.Form["txtRefundBank"];
            string remitAccount = Request.Form["txtRefundAccount"];
            string outTradeNo = Request.Form["txtRefundOutTradeNo"];
            // Unlike the receive handler, IsNullOrEmpty is used here, so an absent pay-time field
            // also falls back to today.
            DateTime payTime = Convert.ToDateTime((string.IsNullOrEmpty(Request.Form["txtRefundPayTime"]) ? DateTime.Today.ToString() : Request.Form["txtRefundPayTime"]));
            string memo = Request.Form["txtRefundRemark"];
            int orderID = int.Parse(Request.QueryString["OrderID"]);
            string opRule = Utils.ReqStrParams("opRule", "管理员");
            int Error_Num = 1;
            string strMessage = "";
            OrderDB.OrderRefund(orderID, CurrentAdmin.RealName, CurrentAdmin.AdminID, opRule, Utils.GetIP(), receiverName, payBank, payAccount, remitBank, remitAccount, payTime, refundpaymethod, payName, price, outTradeNo, 1, memo, ref Error_Num, ref strMessage);
            if (Error_Num == 0)
            {
                Response.Write(Utils.ShowMsg(strMessage));
                Response.Write(Utils.Redirect("OrderModify.aspx?from=list&OrderID=" + orderID));
                Response.End();
            }
            else
            {
                Response.Write(Utils.ShowMsg(strMessage));
                Response.End();
            }
        }
        protected void btnSend_Click(object sender, System.EventArgs e)
        {
            CheckPower(CurrentAdmin.Powers.OrderDelivery);
            // NameValueCollection lookups ignore case, so "orderID" finds the OrderID parameter
            // used by the other handlers.
            int orderID = Convert.ToInt32(Request.QueryString["orderID"]);
            int orderQuantity = Convert.ToInt32(Request.Form["orderQuantity"]);
            int shippingtype = Utils.ReqIntParams("txtShippingType", -1);
            string expressname = ddlExpress.SelectedItem.Text;
            string remark = txtTransNum.Text.Trim();
            string QueryUrl = Utils.ReqStrParams("txtQueryUrl", "");
            decimal price = Convert.ToDecimal(Request.Form["txtSendShippingPrice"]);
            string receiverName = Request.Form["txtSendReceiverName"];
            string receiverEmail = Request.Form["txtSendReceiverEmail"];
            string receiverPhone = Request.Form["txtSendReceiverPhone"];
            string receiverPostalCode = Request.Form["txtSendReceiverPostalCode"];
            string receiverAddress = Request.Form["txtSendReceiverAddress"];
            string shippingRemark = Request.Form["tarSendShippingRemark"];
            string adminRealName = CurrentAdmin.RealName;
            int adminID = CurrentAdmin.AdminID;
            string ipAddress = "";
            string opRule = Utils.ReqStrParams("opRule", "管理员");
            // Same-named form fields are posted comma-joined, so pdtQuantity, pdtID, goodsID and
            // pdtName each hold one entry per product line, all in the same order.
            string pdtquantity = Request.Form["pdtQuantity"];
            string pdtid = Request.Form["pdtID"];
            string goodsid = Request.Form["goodsID"];
            string pdtname = Request.Form["pdtName"];


            #region 判断发货数量是否和订单数量一样,一样则表示全部发货,否则则是部分发货
            // Split throws if pdtQuantity was not posted, and each part must convert to an
            // integer. For example, "2,1,3" sums to 6; if orderQuantity is also 6, sendtype
            // becomes 1 (a full shipment), otherwise it is 0 (partial).
            string[] count = pdtquantity.Split(',');
            int intCount = 0;
            foreach (string item in count)
            {
                intCount += Convert.ToInt32(item);
            }

            int sendtype;
            if (intCount == orderQuantity)
            {
                sendtype = 1;
            }
            else
            {
                sendtype = 0;
            }   
            #endregion

            int Error_Num = 1;
            string strMessage = "发货失败";
            // Error_Num starts at 1 and strMessage starts as the failure text "发货失败", so both
            // describe a failure unless OrderSendGoods overwrites them.
            OrderDB.OrderSendGoods(orderID, shippingtype, expressname, remark, QueryUrl, price, receiverName, receiverEmail, receiverPhone, receiverPostalCode, receiverAddress, shippingRemark, adminRealName, adminID, ipAddress, opRule, pdtquantity, pdtid, goodsid, pdtname, sendtype, ref Error_Num, ref strMessage);
            if (Error_Num == 0)
            {
                Response.Write(Utils.ShowMsg(strMessage));
                Response.Write(Utils.Redirect("OrderModify.aspx?from=list&OrderID=" + orderID));
                Response.End();
            }
            else
            {
                Response.Write(Utils.ShowMsg(strMessage));
                Response.End();
            }
            Response.End();
        }

        /// <summary>
        /// Renders the per-line quantity select that btnSend_Click sums. For PayType up to 4, it
        /// offers 0 to quantity with the full quantity preselected; e.g. quantity 3 gives options
        /// 0, 1, 2, 3 with 3 selected, allowing partial shipment. For PayType 5 or above, it offers
        /// only the full quantity. Every select shares the id and name "pdtQuantity" so their
        /// values post together as one comma list.
        /// </summary>
        protected string CreateSelect(int paytype, int quantity)
        {
            System.Text.StringBuilder select = new System.Text.StringBuilder();
            if (paytype <= 4)
            {
                select.Append("<select id=\"pdtQuantity\" name=\"pdtQuantity\">");
                for (int i = 0; i <= quantity; i++)
                {
                    if (i == quantity)
                        select.Append("<option selected=\"selected\" value=\"" + i + "\">" + i + "</option>");
                    else
                        select.Append("<option value=\"" + i + "\">" + i + "</option>");
                }
                select.Append("</select>");
            }
            else if (paytype >= 5)
            {
                select.Append("<select id=\"pdtQuantity\" name=\"pdtQuantity\">");
                select.Append("<option selected=\"selected\" value=\"" + quantity + "\">" + quantity + "</option>");
                select.Append("</select>");

            }
            return select.ToString();
        }
        /// <summary>
        /// True when every comma-separated part, after trimming, passes Utils.IsInt; e.g. "1, 2"
        /// passes and "1;2" fails. It gates values that are placed inside SQL IN lists.
        /// </summary>
        private static bool IsIdList(string value)
        {
            foreach (string item in value.Split(','))
            {
                if (!Utils.IsInt(item.Trim())) return false;
            }
            return true;
        }
        /// <summary>
        /// Rebuilds the order list's WHERE fragment from the same request parameters so prev/next
        /// navigation follows that list. It always starts with " isdel=0 ", and each filter is
        /// appended as an " and ..." clause.
        /// </summary>
        private string GetKeys()
        {
            string _where = " isdel=0 ";
            string UStatus = Utils.ReqStrParams("ustatus", "");
            string Status = Utils.ReqStrParams("status", "-1");
            string ShipType = Utils.ReqStrParams("shiptype", "0");
            string OrderMethod = Utils.ReqStrParams("ordermethod", "0");
            int PayType = Utils.ReqIntParams("payType", -1);
            string DateFrom = Utils.ReqStrParams("datefrom", "");
            string DateTo = Utils.ReqStrParams("dateTo", "");
            string KeyType = Utils.ReqStrParams("keyType", "");
            string Keywords = Utils.ReqStrParams("keywords", "");
            string AddressID = Utils.ReqStrParams("addressid", "");
            DateTime parsedDate;
            // The grouped status filter splits orders by PayType below 5 versus 5 and above,
            // because the two groups use different Status steps. For example, ustatus=2 appends "
            // and PayType<5 and Status = 2". Unmatched values add nothing.
            if (UStatus != "")
            {
                switch (UStatus)
                {
                    case "1": _where += " and PayType<5 and Status < 2"; break;
                    case "2": _where += " and PayType<5 and Status = 2"; break;
                    case "3": _where += " and PayType>=5 and Status <3"; break;
                    case "4": _where += " and PayType>=5 and Status =3"; break;
                    case "5": _where += " and ((PayType<5 and Status between  3 and 5) or (paytype>=5 and status between 4 and 5))  "; break;
                    case "6": _where += " and Status =6 "; break;
                    case "7": _where += " and Status =7 "; break;
                    case "8": _where += " and Status =8 "; break;
                    case "10": _where += " and Status =10 "; break;
                    case "11": _where += " and Status = 11 "; break;
                    case "12": _where += " and Status =12 "; break;

                }
            }
            if (Status != "-1" && IsIdList(Status))
            {
                _where += " and Status in (" + Status + ")";
            }
            if (ShipType != "0" && IsIdList(ShipType))
            {
                _where += " and ShippingType in (" + ShipType + ")";
            }
            if (OrderMethod != "0" && IsIdList(OrderMethod))
            {
                _where += " and AddMethod in (" + OrderMethod + ")";
            }
            // PayType is already an int (-1 when absent), so it is inserted without further
            // checks.
            if (PayType != -1)
            {
                _where += " and PayType in (" + PayType + ")";
            }
            if (AddressID != "")
            {
                // charindex(...) = 1 keeps rows where the transformed parameter appears at the
                // very start of the transformed AddressID.
                _where += " and charindex(" + MeltaRo.Common.Utils.dbo + "f_addsign('" + AddressID.Replace("'", "''") + "')," + MeltaRo.Common.Utils.dbo + "f_addsign(AddressID)) = 1";
            }
            // DateDiff(day, OrderTime, DateFrom) < 1 keeps orders on or after the DateFrom day.
            // The filter is applied only when the text parses as a date, and single quotes are
            // doubled.
            if (DateFrom != "" && DateTime.TryParse(DateFrom, out parsedDate))
            {
                _where += " and DateDiff(day, OrderTime, '" + DateFrom.Replace("'", "''") + "') < 1";
            }
            if (DateTo != "" && DateTime.TryParse(DateTo, out parsedDate))
            {
                // DateDiff(day, OrderTime, DateTo) > -1 keeps orders on or before the DateTo day,
                // so the range includes both ends.
                _where += " and DateDiff(day, OrderTime, '" + DateTo.Replace("'", "''") + "') > -1";
            }
            if (Keywords != "" && KeyType != "")
            {
                // KeyType 1 to 3 are substring matches on the order number, receiver name and
                // receiver phone. KeyType 4 matches suppliers by exact name through a subquery.
                // KeyType 5 needs an integer supplier ID and adds nothing otherwise.
                switch (KeyType)
                {
                    case "1": _where += " and OrderNo like '%" + Keywords.Replace("'", "''") + "%'"; break;
                    case "2": _where += " and ReceiverName like '%" + Keywords.Replace("'", "''") + "%'"; break;
                    case "3": _where += " and ReceiverPhone like '%" + Keywords.Replace("'", "''") + "%'"; break;
                    case "4": _where += " and SupplierID in(Select SupplierID from Supplier where SupplierName='" + Keywords.Replace("'", "''") + "')"; break;
                    case "5":
                        if (Utils.IsInt(Keywords)) _where += " and SupplierID =" + Convert.ToInt32(Keywords);
                        break;
                }
            }
            // Unlike the other filters, this one reads adminID from the posted form, and it is
            // only added when that value is an integer.
            if (Request.Form["adminID"] != null && Request.Form["adminID"] != "" && Utils.IsInt(Request.Form["adminID"]))
            {
                _where += " and LastModify = " + Request.Form["adminID"];
            }

            return _where;
        }
    }
}
