/*
 * Runs a one-product checkout that ends by sending the browser to the Alipay payment gateway. On
 * every request, Page_Load loads the template settings, the system config and the product named by
 * the pid query value into the page fields. On the first visit it also fills the address boxes,
 * the area lists, the shipping options and the payment options. Choosing another area reruns
 * BindShippings so that each shipping label shows a price for that area. On save, btnSave_Click
 * checks the form, works out the discounted price and any agent discount, and stores the order. It
 * then emails the order summary and redirects to a signed gateway URL.
 */
namespace MeltaRo.WebUI {
    using System;
    using System.Configuration;
    using System.Data;
    using System.Data.SqlClient;
    using System.Web;
    using System.Web.SessionState;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using System.Text;
    
    
    public class AliPay : System.Web.UI.Page {
        
        protected System.Web.UI.WebControls.DropDownList ddlTopAreas;
        
        protected System.Web.UI.WebControls.DropDownList ddlSubAreas;
        
        protected System.Web.UI.WebControls.TextBox txtRAddress;
        
        protected System.Web.UI.WebControls.TextBox txtRName;
        
        protected System.Web.UI.WebControls.TextBox txtREmail;
        
        protected System.Web.UI.WebControls.TextBox txtRPhone;
        
        protected System.Web.UI.WebControls.TextBox txtRPostalcode;
        
        protected System.Web.UI.WebControls.CheckBox cbxSame;
        
        protected System.Web.UI.WebControls.TextBox txtBAddress;
        
        protected System.Web.UI.WebControls.TextBox txtBName;
        
        protected System.Web.UI.WebControls.TextBox txtBEmail;
        
        protected System.Web.UI.WebControls.TextBox txtBPhone;
        
        protected System.Web.UI.WebControls.TextBox txtBPostalcode;
        
        protected System.Web.UI.WebControls.RadioButtonList rblShipping;
        
        protected System.Web.UI.WebControls.RadioButtonList rblPayment;
        
        protected System.Web.UI.WebControls.TextBox txtRemark;
        
        protected System.Web.UI.WebControls.Button btnSave;
        
        protected System.Web.UI.WebControls.Repeater rptShoppingCart;
        
        protected System.Web.UI.WebControls.TextBox txt_Date;
        
        protected System.Web.UI.HtmlControls.HtmlTable TABLE1;
        
        protected System.Web.UI.WebControls.DropDownList ddlHours1;
        
        protected System.Web.UI.HtmlControls.HtmlTable TABLE2;
        
        protected System.Web.UI.WebControls.DropDownList ddlHours;
        
        /// <summary>
        /// Filled in Page_Load on every request, including postbacks, so btnSave_Click and
        /// SendEmail can read ShopStop, MarkUnit, Email and SiteName.
        /// </summary>
        public MeltaRo.Utility.ConfigDetails config = new MeltaRo.Utility.ConfigDetails();
        
        public MeltaRo.Utility.TemplateSettings settings = new MeltaRo.Utility.TemplateSettings();
        
        public MeltaRo.Utility.MemberDetails member = new MeltaRo.Utility.MemberDetails();
        
        /// <summary>
        /// Holds the product being bought. GetShippingPrice, GetDiscountTotal and btnSave_Click
        /// read its Weight, MemberPrice and Score, so it must be loaded before any of them runs.
        /// </summary>
        public MeltaRo.Utility.ProductDetails product = new MeltaRo.Utility.ProductDetails();
        
        private MeltaRo.Utility.MemberDB memberDB = new MeltaRo.Utility.MemberDB();
        
        private void Page_Load(object sender, System.EventArgs e) {
            MeltaRo.Utility.TemplateSettingDB tempsetting = new MeltaRo.Utility.TemplateSettingDB();
            settings = tempsetting.GetTemplateSettings();
            MeltaRo.Utility.ConfigDB sysConfig = new MeltaRo.Utility.ConfigDB();
            config = sysConfig.GetSystemConfig();
            // The shop-closed message and the redirect script are written into the response, but
            // the method carries on. The redirect goes to the referring page when there is one,
            // and otherwise to the shop start page that matches config.html.
            if ((config.ShopStop == true)) {
                Response.Write(WebUtils.ShowMsg(config.ShopStopWords));
                string Url = "";
                if ((config.html == "")) {
                    Url = (("/" 
                                + (System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "Default.aspx")));
                }
                else {
                    Url = (("/" 
                                + (System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "index.html")));
                }
                if ((Request.UrlReferrer != null)) {
                    Url = Request.UrlReferrer.AbsoluteUri;
                }
                Response.Write(WebUtils.Redirect(Url));
            }
            // ASP.NET query-string lookups ignore case, so "pid" here and "PID" further down read
            // the same value.
            if ((Request.QueryString["pid"] == null)) {
                Response.Write(WebUtils.ShowMsg("请选择需要购买的商品"));
                if ((config.html == "")) {
                    Response.Write(WebUtils.Redirect("Default.aspx"));
                }
                else {
                    Response.Write(WebUtils.Redirect("index.html"));
                }
            }
            else {
                MeltaRo.Utility.ProductDB p = new MeltaRo.Utility.ProductDB();
                // The pid value is trimmed and parsed, so a value that is not a number throws
                // here.
                product = p.GetProductDetails(int.Parse(Request.QueryString["pid"].Trim()));
                if (((product.Status == -1) 
                            || (product.IsForSale == false))) {
                    Response.Write(WebUtils.ShowMsg("该商品不存在"));
                    if ((config.html == "")) {
                        Response.Write(WebUtils.Redirect("Default.aspx"));
                    }
                    else {
                        Response.Write(WebUtils.Redirect("index.html"));
                    }
                }
                // Visitors with no current user are sent to Login.aspx. The ReturnUrl brings them
                // back to this page with the same PID.
                if ((WebUtils.CurrentUser == null)) {
                    Response.Redirect(("Login.aspx?ReturnUrl=/" 
                                    + (System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + ("Alipay.aspx?PID=" 
                                    + Request.QueryString["PID"]))));
                }
                else {
                    // The first-visit setup runs only when the page is not a postback. On
                    // postbacks the controls keep their values from view state, so this filling
                    // must not run again.
                    if ((IsPostBack == false)) {
                        btnSave.Attributes.Add("onclick", "javascript:PleaseWait(\'pleaseWaitButtonDiv_PleaseWaitButton1\', \'pleaseWaitButtonDiv2_PleaseWaitButton1\', \'订单处理中," +
                                "请稍等...\');");
                        cbxSame.Attributes.Add("onClick", "BuyerSame()");
                        // Fills the date box with the year, month and day joined by dashes,
                        // without zero padding.
                        txt_Date.Text = ((DateTime.Now.Year.ToString() + "-") 
                                    + (DateTime.Now.Month + ("-" + DateTime.Now.Day)));
                        // Only the fifth '|'-separated field of config.Settings is used. If it is
                        // empty, TABLE1 is hidden. If it is "0", TABLE2 is hidden, and any other
                        // value shows TABLE2. When there are fewer than five fields, indexing
                        // throws and the catch hides TABLE1.
                        string[] str = config.Settings.Split('|');
                        try {
                            if ((str[4].ToString() == "")) {
                                TABLE1.Visible = false;
                            }
                            if ((str[4].ToString() == "0")) {
                                TABLE2.Visible = false;
                            }
                            else {
                                TABLE2.Visible = true;
                            }
                        }
                        catch {
                            TABLE1.Visible = false;
                        }
                        // For an anonymous user this stays as two null entries. No top area then
                        // matches, and BindShippingArea gets null, which matches no sub area name.
                        string[] areaname = new string[2];
                        if (((WebUtils.CurrentUser != null) 
                                    && (WebUtils.CurrentUser.Name != "anonymous"))) {
                            member = WebUtils.CurrentUser;
                            // Fills both contact blocks from the member's last stored address.
                            MeltaRo.Utility.MemberLastAddress info = memberDB.GetMemberLastAddress(WebUtils.CurrentUser.MemberID);
                            txtBName.Text = info.BuyerName;
                            txtBEmail.Text = info.BuyerEmail;
                            txtBPhone.Text = info.BuyerPhone;
                            txtBPostalcode.Text = info.BuyerPostalcode;
                            txtBAddress.Text = info.BuyerAddress;
                            txtRName.Text = info.ReceiverName;
                            txtREmail.Text = info.ReceiverEmail;
                            txtRPhone.Text = info.ReceiverPhone;
                            txtRPostalcode.Text = info.ReceiverPostalcode;
                            // A stored receiver address has the form "top area,sub area,street",
                            // as btnSave_Click builds it. The first part is used to select the top
                            // area, the second is passed on to select the sub area, and only the
                            // text after the last comma goes into the street box.
                            areaname = info.ReceiverAddress.Split(',');
                            txtRAddress.Text = areaname[(areaname.Length - 1)];
                        }
                        MeltaRo.Utility.ShippingAreaDB areas = new MeltaRo.Utility.ShippingAreaDB();
                        // The reader columns are read by position: column 0 is the area id, used
                        // as the item value, and column 1 is the name, used as the item text.
                        System.Data.SqlClient.SqlDataReader dr = areas.GetTopShippingAreas();
                        ddlTopAreas.Items.Clear();
                        for (; dr.Read(); ) {
                            System.Web.UI.WebControls.ListItem li = new System.Web.UI.WebControls.ListItem(dr.GetString(1), dr.GetInt32(0).ToString());
                            ddlTopAreas.Items.Add(li);
                            if (((WebUtils.CurrentUser != null) 
                                        && (dr.GetString(1).Trim() == areaname[0]))) {
                                li.Selected = true;
                            }
                        }
                        dr.Close();
                        // The top areas must be filled first, because BindShippingArea reads the
                        // selected top area to load its sub areas and then the shipping prices.
                        BindShippingArea(((areaname.Length > 1) ? areaname[1] : ""));
                        BindPayment();
                    }
                }
            }
        }
        
        public string GetResourceString(string str) {
            return WebUtils.GetString(str);
        }
        
        #region Web 窗体设计器生成的代码
        override protected void OnInit(EventArgs e) {
            InitializeComponent();
            base.OnInit(e);
        }
        
        private void InitializeComponent() {
            this.ddlTopAreas.SelectedIndexChanged += new System.EventHandler(this.ddlTopAreas_SelectedIndexChanged);
            this.ddlSubAreas.SelectedIndexChanged += new System.EventHandler(this.ddlSubAreas_SelectedIndexChanged);
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion
        
        /// <summary>
        /// Lists the payment methods from GetAliPayPayments. Each label is column 1 with column 6
        /// on an indented second line, and the value is the id in column 0.
        /// </summary>
        private void BindPayment() {
            MeltaRo.Utility.PaymentDB payment = new MeltaRo.Utility.PaymentDB();
            rblPayment.Items.Clear();
            System.Data.SqlClient.SqlDataReader dr = payment.GetAliPayPayments();
            for (; dr.Read(); ) {
                System.Web.UI.WebControls.ListItem li = new System.Web.UI.WebControls.ListItem((dr.GetString(1) 
                                + ("<br>&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;" 
                                + dr.GetString(6))), dr.GetInt32(0).ToString());
                rblPayment.Items.Add(li);
                // Every item is marked selected, so rblPayment.SelectedIndex is not negative
                // whenever at least one payment row exists.
                li.Selected = true;
            }
            dr.Close();
        }
        
        private void BindShoppingCart() {
            MeltaRo.Utility.ShoppingCartDB shoppingCart = new MeltaRo.Utility.ShoppingCartDB();
            System.Data.SqlClient.SqlDataReader reader = shoppingCart.GetItems(shoppingCart.GetShoppingCartId());
            rptShoppingCart.DataSource = reader;
            rptShoppingCart.DataBind();
            reader.Close();
        }
        
        // 绑定省市及配送方式
        private void BindShippingArea(string oldAddress) {
            MeltaRo.Utility.ShippingAreaDB region = new MeltaRo.Utility.ShippingAreaDB();
            int RegionID = int.Parse(ddlTopAreas.SelectedItem.Value);
            System.Data.SqlClient.SqlDataReader dr = region.GetSubAreas(RegionID);
            ddlSubAreas.Items.Clear();
            int isFirst = 0;
            for (; dr.Read(); ) {
                System.Web.UI.WebControls.ListItem li = new System.Web.UI.WebControls.ListItem(dr.GetString(1), dr.GetInt32(0).ToString());
                ddlSubAreas.Items.Add(li);
                if (((dr.GetString(1).Trim() == oldAddress) 
                            && (isFirst == 0))) {
                    li.Selected = true;
                    isFirst = 1;
                }
            }
            dr.Close();
            // Runs after the sub areas are in place, because GetShippingPrice reads the selected
            // sub area.
            BindShippings();
        }
        
        /// <summary>
        /// Rebinds the sub areas through data binding on the "Name" and "ShippingAreaID" columns,
        /// with no preselection. It is used when the visitor picks another top area.
        /// </summary>
        private void BindShippingArea() {
            MeltaRo.Utility.ShippingAreaDB region = new MeltaRo.Utility.ShippingAreaDB();
            int regionID = int.Parse(ddlTopAreas.SelectedItem.Value);
            System.Data.SqlClient.SqlDataReader dr = region.GetSubAreas(regionID);
            ddlSubAreas.DataSource = dr;
            ddlSubAreas.DataTextField = "Name";
            ddlSubAreas.DataValueField = "ShippingAreaID";
            ddlSubAreas.DataBind();
            dr.Close();
            BindShippings();
        }
        
        /// <summary>
        /// Builds one radio option per shipping method. The label is the name, the price for the
        /// current area in bold, and the description from column 3 on an indented line. The value
        /// is the shipping id.
        /// </summary>
        private void BindShippings() {
            MeltaRo.Utility.ShippingDB shipping = new MeltaRo.Utility.ShippingDB();
            rblShipping.Items.Clear();
            System.Data.SqlClient.SqlDataReader dr = shipping.GetShippings();
            for (; dr.Read(); ) {
                string[] strArr = new string[5];
                strArr[0] = dr.GetString(1);
                strArr[1] = "[配送价格：￥<b>";
                strArr[2] = this.GetShippingPrice(dr.GetInt32(0));
                strArr[3] = "</b>]<br>&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;";
                strArr[4] = dr.GetString(3);
                System.Web.UI.WebControls.ListItem li = new System.Web.UI.WebControls.ListItem(string.Concat(strArr), dr.GetInt32(0).ToString());
                rblShipping.Items.Add(li);
            }
            dr.Close();
        }
        
        /// <summary>
        /// Works out the shipping cost of one unit of the product as a string. It uses the selected
        /// sub area when sub areas exist, and the top area otherwise. The price expression stored
        /// for that area and shipping method is evaluated with the product weight divided by 1000,
        /// the member price and a quantity of 1.
        /// </summary>
        public string GetShippingPrice(int shippingID) {
            MeltaRo.Utility.ShoppingCartDB cart = new MeltaRo.Utility.ShoppingCartDB();
            int areaID = ((ddlSubAreas.Items.Count > 0) ? int.Parse(ddlSubAreas.SelectedValue) : int.Parse(ddlTopAreas.SelectedValue));
            MeltaRo.Utility.ShippingPriceDB shipping = new MeltaRo.Utility.ShippingPriceDB();
            string Expression = shipping.GetShippingPriceExpression(areaID, shippingID);
            return shipping.CountExpression((product.Weight / 1000), product.MemberPrice, 1, Expression);
        }
        
        /// <summary>
        /// Builds the list of option names for an order line, one per line, with the surcharge text
        /// added when column 5 is not zero. An empty items string, or a reader with no rows,
        /// returns an empty string.
        /// </summary>
        public string GetItemNames(string items) {
            string names = "";
            if ((items.Length > 0)) {
                MeltaRo.Utility.ProductDB product = new MeltaRo.Utility.ProductDB();
                System.Data.SqlClient.SqlDataReader rdr = product.GetProductFieldItems(items);
                if (rdr.HasRows) {
                    names = "<font color=blue>";
                    for (; rdr.Read(); ) {
                        names = (names 
                                    + (rdr.GetString(4) + ((rdr.GetDecimal(5) == 0) ? "" : ("(加收 " 
                                        + (rdr.GetDecimal(5).ToString() + " 元)")))) 
                                + "<br>");
                    }
                }
                rdr.Close();
            }
            return names;
        }
        
        public decimal GetFieldItemPrice(string items) {
            MeltaRo.Utility.ShoppingCartDB cart = new MeltaRo.Utility.ShoppingCartDB();
            return cart.GetRecordItemPrice(items);
        }
        
        // 取得会员的优惠率
        public string GetDiscount() {
            if ((WebUtils.CurrentUser != null)) {
                if ((WebUtils.CurrentUser.GroupId == "0")) {
                    return "100";
                }
                MeltaRo.Utility.MemberGroupDB mg = new MeltaRo.Utility.MemberGroupDB();
                MeltaRo.Utility.MemberGroupDetails mgd = mg.GetMemberGroupDetails(int.Parse(WebUtils.CurrentUser.GroupId));
                return mgd.Discount;
            }
            return "100";
        }
        
        // 价钱折扣
        public decimal GetDiscountTotal() {
            decimal dis = 100;
            if (((WebUtils.CurrentUser != null) 
                        && (WebUtils.CurrentUser.GroupId != "0"))) {
                MeltaRo.Utility.MemberGroupDB mg = new MeltaRo.Utility.MemberGroupDB();
                MeltaRo.Utility.MemberGroupDetails mgd = mg.GetMemberGroupDetails(int.Parse(WebUtils.CurrentUser.GroupId));
                dis = decimal.Parse(mgd.Discount);
            }
            return ((product.MemberPrice * dis) 
                        / 100);
        }
        
        private void ddlTopAreas_SelectedIndexChanged(object sender, System.EventArgs e) {
            BindShippingArea();
        }
        
        private void ddlSubAreas_SelectedIndexChanged(object sender, System.EventArgs e) {
            BindShippings();
        }
        
        /// <summary>
        /// Page_Load has already run in this request and reloaded config and product, which the
        /// checks and prices below depend on.
        /// </summary>
        private void btnSave_Click(object sender, System.EventArgs e) {
            if ((config.ShopStop == true)) {
                Response.Write(WebUtils.ShowMsg(config.ShopStopWords));
                return;
            }
            // Each required receiver field stops the save with its own message. The billing fields
            // are not checked.
            if ((txtRAddress.Text == "")) {
                Response.Write(WebUtils.ShowMsg("收货地点必填"));
                return;
            }
            if ((txtRName.Text == "")) {
                Response.Write(WebUtils.ShowMsg("收货人姓名必填"));
                return;
            }
            if ((txtREmail.Text == "")) {
                Response.Write(WebUtils.ShowMsg("收货人Email必填"));
                return;
            }
            if ((txtRPhone.Text == "")) {
                Response.Write(WebUtils.ShowMsg("收货人电话必填"));
                return;
            }
            if ((rblShipping.SelectedIndex < 0)) {
                Response.Write(WebUtils.ShowMsg("请选择配送方式"));
                return;
            }
            if ((rblPayment.SelectedIndex < 0)) {
                Response.Write(WebUtils.ShowMsg("请选择支付方式"));
                return;
            }
            // Builds the stored receiver address "top,sub,street", or "top,street" when the top
            // area has no sub areas. Page_Load relies on this order when it splits the address
            // again.
            string rSubAddress = (((ddlSubAreas.Items.Count > 0) ? (ddlSubAreas.SelectedItem.Text + ",") : "") + txtRAddress.Text.Trim());
            string Address = (ddlTopAreas.SelectedItem.Text + ("," + rSubAddress));
            // The receiver name, email, phone and postal code boxes are read in that order into
            // these locals. AddOrder receives them by position in that same order, for both the
            // buyer and the receiver sets.
            string Email = txtRName.Text.Trim();
            string PostalCode = txtREmail.Text.Trim();
            string Phone = txtRPhone.Text.Trim();
            string Mobile = txtRPostalcode.Text.Trim();
            string BAddress = Address;
            string BEmail = Email;
            string BPostalCode = PostalCode;
            string BPhone = Phone;
            string BMobile = Mobile;
            // The buyer values copy the receiver values unless the same-as box is cleared. In that
            // case they come from the buyer boxes, in the same name, email, phone and postal code
            // order.
            if ((cbxSame.Checked == false)) {
                BAddress = txtBAddress.Text.Trim();
                BEmail = txtBName.Text.Trim();
                BPostalCode = txtBEmail.Text.Trim();
                BPhone = txtBPhone.Text.Trim();
                BMobile = txtBPostalcode.Text.Trim();
            }
            int shippingAreaID = int.Parse(ddlTopAreas.SelectedValue.Trim());
            if ((ddlSubAreas.Items.Count != 0)) {
                shippingAreaID = int.Parse(ddlSubAreas.SelectedValue.Trim());
            }
            int shippingID = int.Parse(rblShipping.SelectedValue);
            // The shipping cost is recomputed on the server from the chosen method and area, not
            // taken from the label the visitor saw.
            decimal shippingCharge = decimal.Parse(this.GetShippingPrice(shippingID));
            int paymentID = int.Parse(rblPayment.SelectedValue);
            string contractNo = txtRemark.Text.Trim();
            decimal orderDiscount = GetDiscountTotal();
            string agent_NO = "";
            int agent_valid = 0;
            string agent_str = "";
            // When the request URL is handled as an agent URL, the agent number comes from the
            // member's own agent record. If that is empty, or the user is anonymous, it comes from
            // the "code" cookie.
            if (WebUtils.Agent(Request.Url.ToString())) {
                if ((WebUtils.CurrentUser.Name == "anonymous")) {
                    System.Web.HttpCookie cookie = Request.Cookies["code"];
                    if ((cookie != null)) {
                        agent_NO = cookie.Value;
                    }
                }
                else {
                    MeltaRo.Utility.AgentDB ab = new MeltaRo.Utility.AgentDB();
                    agent_NO = ab.GetAgentNoByMemberID(WebUtils.CurrentUser.MemberID);
                    if ((agent_NO == "")) {
                        System.Web.HttpCookie cookie = Request.Cookies["code"];
                        if ((cookie != null)) {
                            agent_NO = cookie.Value;
                        }
                    }
                }
                MeltaRo.Utility.AgentDiscountDB ad = new MeltaRo.Utility.AgentDiscountDB();
                // The agent discount applies only above the AgentLower amount and only with an
                // agent number. For example, 170 with AgentLower 100 and AgentDis 95 becomes 170 *
                // 95 / 100 = 161.5, and agent_valid is set to 1.
                if (((orderDiscount > decimal.Parse(ad.GetAgentDiscountVulues(1, "AgentLower"))) 
                            && (agent_NO != ""))) {
                    orderDiscount = ((orderDiscount 
                                * decimal.Parse(ad.GetAgentDiscountVulues(1, "AgentDis"))) 
                                / 100);
                    agent_valid = 1;
                }
                // The note stored with the order is built from the same threshold and rate whether
                // or not the agent discount was applied.
                string[] strArr = new string[6];
                strArr[0] = GetResourceString("IFF1");
                strArr[1] = ad.GetAgentDiscountVulues(1, "AgentLower");
                strArr[2] = GetResourceString("Yuan");
                strArr[3] = ",";
                strArr[4] = ad.GetAgentDiscountVulues(1, "AgentDis");
                strArr[5] = GetResourceString("IFF2");
                agent_str = string.Concat(strArr);
            }
            // The order total is shipping plus the discounted product price, for example 10 +
            // 161.5 = 171.5.
            decimal totalPrice = (shippingCharge + orderDiscount);
            decimal productWeight = product.Weight;
            int productPackageNumber = 1;
            // Points are given only when config.MarkUnit is 1.
            int productPoint = ((config.MarkUnit == 1) ? product.Score : 0);
            MeltaRo.Utility.ShippingAreaDB region = new MeltaRo.Utility.ShippingAreaDB();
            // The country code comes from the top area, even when a sub area is chosen.
            string countryCode = region.GetShippingAreaDetails(int.Parse(ddlTopAreas.SelectedValue.Trim())).Code;
            int memberID = ((WebUtils.CurrentUser != null) ? WebUtils.CurrentUser.MemberID : 0);
            MeltaRo.Utility.OrderDB order = new MeltaRo.Utility.OrderDB();
            int orderID = order.AddOrder(memberID, Request.QueryString["PID"], DateTime.Now, DateTime.Now.ToString(), BEmail, BPhone, BPostalCode, BAddress, BMobile, 
                    Email, Phone, PostalCode, Address, Mobile, contractNo, totalPrice, orderDiscount, (decimal)0, GetDiscount(), shippingCharge, 
                    (decimal)0, paymentID, shippingID, productPoint, productWeight, productPackageNumber, false, "", false, false, 0, 
                    0, false, 0, countryCode, agent_NO, agent_valid, agent_str, 0, 1, 
                    false);
            // The confirmation email goes to the buyer email box, or to the receiver email box
            // when the same-as box is ticked.
            string buyEmail = txtBEmail.Text.Trim();
            if (cbxSame.Checked) {
                buyEmail = txtREmail.Text.Trim();
            }
            // The email is sent before the gateway redirect. SendEmail swallows send failures, so
            // a mail problem does not stop the payment step.
            this.SendEmail(orderID, buyEmail);
            MeltaRo.Utility.PaymentDB pay = new MeltaRo.Utility.PaymentDB();
            MeltaRo.Utility.PaymentDetails pd = pay.GetPaymentDetails(paymentID);
            MeltaRo.Utility.ConfigDB cg = new MeltaRo.Utility.ConfigDB();
            // The payment path depends on how many '|'-separated parts GetAlipayType returns.
            // Exactly three selects panjiapay.
            bool panjiapay = (cg.GetAlipayType().Split('|').Length == 3);
            MeltaRo.Utility.OnlinePayments ronlinepays = new MeltaRo.Utility.OnlinePayments();
            // The order is read back from storage, so the amounts sent to the gateway are the
            // stored totals. For example, 171.5 becomes "171.50".
            MeltaRo.Utility.OrderDetails od = order.GetOrderDetails(orderID);
            string payment_type = (panjiapay ? "15" : "1");
            string total_fee = od.TotalPrice.ToString("0.00");
            string GateUrl = "https://www.alipay.com/cooperate/gateway.do?";
            string service = "create_direct_pay_by_user";
            // pd.UserID must hold at least two '|'-separated parts. The first is the partner id
            // and the second is the input charset, and anything shorter throws here.
            string partner = pd.UserID.Split('|')[0].ToString();
            string sign_type = "MD5";
            string Key = pd.PrivateKey;
            string _input_charset = pd.UserID.Split('|')[1].ToString();
            string Charset = "utf-8";
            string show_url = (("http://" 
                        + (Request.Url.ToString().Replace("http://", "").Split('/')[0].ToString() + ("/" 
                        + (System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + ("CheckoutSucc.aspx?OrderID=" 
                        + od.OrderID.ToString()))))));
            string out_trade_no = od.OrderNo.ToString();
            string subject = ("订单：" 
                        + (od.OrderNo + "的费用"));
            string body = ("订单：" 
                        + (od.OrderNo + "的费用"));
            string TotalPrice = od.TotalPrice.ToString("0.00");
            string notify_url = (("http://" 
                        + (Request.Url.ToString().Replace("http://", "").Split('/')[0].ToString() + ("/" 
                        + (System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "Alipay_Notify.aspx")))));
            string retrun_url = (("http://" 
                        + (Request.Url.ToString().Replace("http://", "").Split('/')[0].ToString() + ("/" 
                        + (System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "Alipay_Return.aspx")))));
            MeltaRo.Utility.AliPay loApp = new MeltaRo.Utility.AliPay();
            string url = "";
            // The two URL builders take different argument lists. The panjiapay one gets
            // payment_type and total_fee, while the other gets TotalPrice and the fixed "utf-8"
            // charset.
            if (panjiapay) {
                MeltaRo.Utility.AliPayFlower loappflower = new MeltaRo.Utility.AliPayFlower();
                url = loappflower.CreatUrl(GateUrl, service, _input_charset, sign_type, out_trade_no, subject, body, payment_type, total_fee, show_url, 
                        partner, Key, retrun_url, notify_url);
            }
            else {
                url = loApp.CreatUrl(GateUrl, service, _input_charset, sign_type, out_trade_no, subject, body, TotalPrice, show_url, partner, 
                        Key, retrun_url, Charset, notify_url);
            }
            Response.Redirect(url);
        }
        
        /// <summary>
        /// Builds an HTML summary of the order and sends it, through template 3, to the buyer and
        /// to the shop address in config.Email. It reads the stored order, not the form.
        /// </summary>
        private void SendEmail(int orderID, string buyerEmail) {
            MeltaRo.Utility.OrderDB order = new MeltaRo.Utility.OrderDB();
            MeltaRo.Utility.OrderDetails od = order.GetOrderDetails(orderID);
            StringBuilder ProductList = new StringBuilder();
            ProductList.Append(("           " + config.SiteName));
            ProductList.Append("           <br>\r\n"
                    + GetResourceString("OrderEmail_Account") + HttpUtility.HtmlEncode(WebUtils.CurrentUser.Name) + "<br>\r\n"
                    + GetResourceString("OrderEmail_OrderNo") + order.GetOrderNo(orderID)
                    + "<br>\r\n========================================<br>\r\n<table>\r\n<tr>\r\n<td>"
                    + GetResourceString("OrderEmail_Sort") + " </td>\r\n<td>"
                    + GetResourceString("OrderEmail_ProductNumber") + " </td>\r\n<td>"
                    + GetResourceString("OrderEmail_ProductName") + "     </td>\r\n<td>"
                    + GetResourceString("OrderEmail_Quantity") + "     </td>\r\n<td>"
                    + GetResourceString("OrderEmail_UnitPrice") + "     </td>\r\n<td>"
                    + GetResourceString("OrderEmail_SumPrice") + "</td>\r\n</tr>\r\n");
            // No numbers the table rows from 1. j adds up the quantities.
            int j = 0;
            int No = 0;
            System.Data.SqlClient.SqlDataReader dr = order.GetOrderItems(orderID);
            for (; dr.Read(); ) {
                No = (No + 1);
                ProductList.Append("<tr><td valign=top>" + No.ToString()
                        + "</td><td align=center>" + dr["ProductNo"]
                        + "</td><td valign=top>" + dr["ProductName"].ToString() + GetItemNames(dr["OrderProductID"].ToString())
                        + "</td><td align=center valign=top>" + dr["Quantity"].ToString()
                        + "</td><td valign=top>" + string.Format("{0:f}", decimal.Parse(dr["UnitPrice"].ToString()))
                        + "</td><td valign=top>" + string.Format("{0:f}", decimal.Parse(dr["SubPrice"].ToString()))
                        + "</td></tr>\r\n");
                j = (j + int.Parse(dr["Quantity"].ToString()));
            }
            dr.Close();
            ProductList.Append("</table>----------------------------------------<br>\r\n");
            ProductList.Append(GetResourceString("OrderEmail_ProductTotalPrice") + string.Format("{0:f}", od.ProductPrice) + "<br>\r\n");
            ProductList.Append(GetResourceString("OrderEmail_CustomItemPrice") + string.Format("{0:f}", od.CustomItemPrice) + "<br>\r\n");
            ProductList.Append(GetResourceString("OrderEmail_ShipPrice") + string.Format("{0:f}", od.ShipPrice) + "<br>\r\n");
            ProductList.Append(GetResourceString("OrderEmail_TotalPrice") + string.Format("{0:f}", od.TotalPrice) + "<br>\r\n");
            ProductList.Append(GetResourceString("OrderEmail_AdvancePayment") + string.Format("{0:f}", od.AdvancePayment) + "<br>\r\n");
            ProductList.Append("<br>----------------------------------------<br>\r\n");
            // The amount still to pay is the total minus the advance payment. The same value fills
            // the [Pay] placeholder below.
            ProductList.Append(GetResourceString("OrderEmail_Pay") + string.Format("{0:f}", (od.TotalPrice - od.AdvancePayment)) + "<br>\r\n");
            ProductList.Append("----------------------------------------<br>\r\n");
            ProductList.Append(GetResourceString("OrderEmail_BuyerName") + HttpUtility.HtmlEncode(od.BuyerName) + "<br>\r\n");
            ProductList.Append(GetResourceString("OrderEmail_BuyerAccount") + HttpUtility.HtmlEncode(WebUtils.CurrentUser.Name) + "<br>\r\n");
            ProductList.Append(GetResourceString("OrderEmail_Phone") + HttpUtility.HtmlEncode(od.BuyerPhone) + "<br>\r\n");
            ProductList.Append(GetResourceString("OrderEmail_Email") + HttpUtility.HtmlEncode(od.BuyerEmail) + "<br>\r\n");
            ProductList.Append(GetResourceString("OrderEmail_BuyerAddress") + HttpUtility.HtmlEncode(od.BuyerAddress) + "<br>\r\n");
            ProductList.Append(GetResourceString("OrderEmail_Postalcode") + HttpUtility.HtmlEncode(od.BuyerPostalcode) + "<br>\r\n");
            ProductList.Append("----------------------------------------<br>\r\n");
            ProductList.Append(GetResourceString("OrderEmail_ReceiverName") + HttpUtility.HtmlEncode(od.ReceiverName) + "<br>\r\n");
            ProductList.Append(GetResourceString("OrderEmail_Phone") + HttpUtility.HtmlEncode(od.ReceiverPhone) + "<br>\r\n");
            ProductList.Append(GetResourceString("OrderEmail_Email") + HttpUtility.HtmlEncode(od.ReceiverEmail) + "<br>\r\n");
            ProductList.Append(GetResourceString("OrderEmail_ReceiverAddress") + HttpUtility.HtmlEncode(od.ReceiverAddress) + "<br>\r\n");
            ProductList.Append(GetResourceString("OrderEmail_Postalcode") + HttpUtility.HtmlEncode(od.ReceiverPostalcode) + "<br>\r\n");
            ProductList.Append(GetResourceString("OrderEmail_ShippingTime") + HttpUtility.HtmlEncode(od.ShipTime) + "<br>\r\n");
            ProductList.Append("----------------------------------------<br>\r\n");
            ProductList.Append(GetResourceString("OrderEmail_OrderTime") + od.OrderTime.ToString("yyyy-MM-dd HH:mm") + "<br>\r\n");
            ProductList.Append(GetResourceString("OrderEmail_Remark") + HttpUtility.HtmlEncode(od.Remark) + "<br>\r\n");
            MeltaRo.Utility.EmailDB sendmail = new MeltaRo.Utility.EmailDB();
            MeltaRo.Utility.EmailDetails email = sendmail.GetEmailDetails(3);
            // Each send has its own empty catch, so a failure to mail the buyer does not stop the
            // mail to the shop. [OrderNumber] is filled with the numeric order id, while the body
            // shows the order number from GetOrderNo.
            try {
                WebUtils.SendEMail(buyerEmail, GetResourceString("OrderInfo"), email.Centent.Replace("[OrderNumber]", orderID.ToString()).Replace("[Pay]", string.Format("{0:f}", (od.TotalPrice - od.AdvancePayment))).Replace("[Order]", ProductList.ToString()));
            }
            catch {
            }
            try {
                WebUtils.SendEMail(config.Email, GetResourceString("OrderInfo"), email.Centent.Replace("[OrderNumber]", orderID.ToString()).Replace("[Pay]", string.Format("{0:f}", (od.TotalPrice - od.AdvancePayment))).Replace("[Order]", ProductList.ToString()));
            }
            catch {
            }
        }
    }
}
