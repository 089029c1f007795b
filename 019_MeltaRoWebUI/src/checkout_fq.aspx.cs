/*
 * Runs the member checkout for one merchant's cart, chosen by the sid parameter, and also holds a
 * category channel page, the Alipay return page and the admin login page. On first load, checkout
 * makes one CartDB.InitCheckoutFQ call that returns cart totals, addresses, banks, periods,
 * shipping and coupons. On submit it gathers the posted fields into one OrderDB.AddOrder call, and
 * the ref outputs of that call drive the confirmation email, the SMS and the redirect. The channel
 * page reads seven tables from ChannelDB.ChannelInit, under output caching when enabled. The
 * Alipay page confirms a payment only when the gateway check, its own MD5 signature and the paid
 * amount all agree; the admin login issues a forms authentication cookie whose lifetime comes from
 * a drop-down.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
using System.IO;
using System.Net;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MeltaRo.Entity;
using MeltaRo.Utility;
using MeltaRo.Interface;
using MeltaRo.Common;
using MeltaRo.DBUtility;
using System.Text;

namespace MeltaRo.WebUI
{
    /// <summary>
    /// 订单结算类
    /// </summary>
    public class checkout_fq : WebUIBase
    {
        #region 页面控件

        protected System.Web.UI.UserControl Header1;
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.TextBox txtRName;
        protected System.Web.UI.WebControls.TextBox txtRMobile;
        protected System.Web.UI.WebControls.TextBox txtRPhone;
        protected System.Web.UI.WebControls.TextBox txtRAddress;
        protected System.Web.UI.WebControls.TextBox txtREmail;
        protected System.Web.UI.WebControls.TextBox txtRPostalcode;
        protected System.Web.UI.WebControls.TextBox txt_Date;
        protected System.Web.UI.WebControls.TextBox txtRemark;
        /// <summary>
        /// When checked, btnSave_Click reads the invoice radios and text boxes below; when
        /// unchecked they are ignored.
        /// </summary>
        protected System.Web.UI.WebControls.CheckBox chkInvoice;
        protected System.Web.UI.WebControls.RadioButton rbtnInvoiceTypeGeneral;
        protected System.Web.UI.WebControls.RadioButton rbtnInvoiceTypeVAT;
        protected System.Web.UI.WebControls.RadioButton rbtnInvoiceHeadPerson;
        protected System.Web.UI.WebControls.RadioButton rbtnInvoiceHeadCompany;
        protected System.Web.UI.WebControls.TextBox txtCompanyName;
        protected System.Web.UI.WebControls.RadioButton rbtnInvoiceContentDetails;
        protected System.Web.UI.WebControls.RadioButton rbtnInvoiceContentOther;
        protected System.Web.UI.WebControls.TextBox txtInvoiceContent;
        /// <summary>
        /// Filled in BindShoppingCart with one item per usable coupon.
        /// </summary>
        protected System.Web.UI.WebControls.RadioButtonList rblCoupons;
        protected System.Web.UI.WebControls.Button btnSave;
        protected Modules.Helper Helper1;
        protected Modules.Footer Footer1;

        #endregion 页面控件

        #region 数据成员

        /// <summary>
        /// 结账会员
        /// </summary>
        public MemberDetails member = new MemberDetails();
        /// <summary>
        /// 购物车的Cartid值
        /// </summary>
        public string CartID = "";
        public string couponsCode = "";
        /// <summary>
        /// 积分比例
        /// </summary>
        public decimal scoreRate = 0;
        /// <summary>
        /// 使用积分
        /// </summary>
        public int usedScore = 0;//使用积分
        private ShoppingCartDB shoppingCartDB = new ShoppingCartDB();
        private MemberDB memberDB = new MemberDB();
		
		/// <summary>
		/// Merchant order being checked out; -1 until Page_Load reads the sid parameter, where a
		/// missing value becomes 0.
		/// </summary>
		public int sid = -1;

        public int goodsnumber = 0;//商品数量
        public int totalnumber = 0;//订货量
        public decimal totalmoney = 0; //price产品原价，nowprice现价
        public int totalscore = 0;//商品积分
        public decimal promotionprice = 0; //促销优惠
        public decimal totalweight = 0;//商品重量
        /// <summary>
        /// These tables are filled only by BindShoppingCart, which runs only on a non-postback
        /// load, so on a postback they stay null.
        /// </summary>
        public DataTable dtPdt;
        public DataTable dtGift;
        public DataTable dtAddress;
        public DataTable dtBank;
        public DataTable dtPeriods;
        public DataTable dtShipping;
        public DataTable dtCoupon;
        public DataTable dtSendCoupon;
        #endregion 数据成员
        /// <summary>
        /// 通过Get Post 接取变量，生成订单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            
			// A missing sid becomes 0 here, whereas btnSave_Click uses -1 as its missing marker.
			sid = Utils.ReqIntParams("sid", 0);
            if (this.CurrentUser == null)
            {
                // Visitors who are not logged in go to login with a ReturnUrl that brings them
                // back to this page and merchant; Response.Redirect ends the response, so nothing
                // below runs for them.
                Response.Redirect("Login.aspx?ReturnUrl=/"+WebUIBase.ShopFolder + "checkout_fq.aspx?sid=" + sid);
                Response.End();
            }
			
            // The member record is reloaded on every request, postbacks included, and stored in
            // Session under CurrentUser.
            member = memberDB.GetMemberDetails(this.CurrentUser.MemberID); //得到CurrentUser所对应的会员信息
            Session["CurrentUser"] = member;
            if (!IsPostBack)
            {
                // scoreRate is set only on the first load; on a postback the field keeps its
                // default of 0.
                scoreRate = config.ScoreRate;
				BindShoppingCart(sid);
            }
        }

        /// <summary>
        /// 绑定购物车
        /// </summary>
        private void BindShoppingCart(int sid)
        {
            //同时进行购物车初始化和会员信息初始化，并返回会员地址信息

            int memberID = this.CurrentUser == null ? -1 : this.CurrentUser.MemberID;
            int memberRankID = 0;
            string memberRankName = "";
            // One stored call initialises the cart and returns member data: the ref arguments
            // receive the member's rank ID and name, and the DataSet holds tables at fixed
            // positions (0 products, 1 gifts, 2 totals row, 3 coupons to send, 5 addresses, 6
            // banks, 7 periods, 8 shipping, 9 usable coupons), so changing the order of the result
            // sets breaks every index below.
            DataSet dsInit = CartDB.InitCheckoutFQ(memberID, sid, ref memberRankID, ref memberRankName);
            dtPdt = dsInit.Tables[0];
            dtGift = dsInit.Tables[1];
            dtSendCoupon = dsInit.Tables[3];
            // Totals come from the first row of table 2 only; if it has no row every total stays
            // 0, which triggers the empty-cart exit below.
            if (dsInit.Tables[2].Rows.Count > 0)
            {
                DataRow dr = dsInit.Tables[2].Rows[0];
                goodsnumber = Utils.Parse<int>(dr["goodsnumber"], 0);
                totalnumber = Utils.Parse<int>(dr["totalnumber"], 0);
                totalmoney = Utils.Parse<decimal>(dr["TotalMoney"], 0);
                totalscore = Utils.Parse<int>(dr["totalscore"], 0);
                promotionprice = Utils.Parse<decimal>(dr["TotalLessMoney"], 0);
                totalweight = Utils.Parse<decimal>(dr["totalweight"], 0);
            }
            // An empty cart writes a notice plus a script that sends the browser to webSite after
            // 3000 ms, and Response.End stops the page before the remaining tables are bound.
            if (totalnumber == 0)
            {
                Response.Write("您的购物车中没有商品，系统将自动转向以方便您继续购买商品！<script type='text/javascript'>setTimeout(\"window.location='" + webSite + "';\",3000);</script>");
                Response.End();
            }
            dtAddress = dsInit.Tables[5];
            dtAddress.TableName = "Addr";
            dtBank = dsInit.Tables[6];
            dtPeriods = dsInit.Tables[7];
            dtShipping = dsInit.Tables[8];
            dtCoupon = dsInit.Tables[9];
            for (int i = 0; i < dtCoupon.Rows.Count; i++)
            {
                // The item text is CouponName followed directly by Remark with no separator, and
                // the item value is the coupon UID.
                ListItem listitem = new ListItem(dtCoupon.Rows[i]["CouponName"].ToString()+dtCoupon.Rows[i]["Remark"].ToString(), dtCoupon.Rows[i]["UID"].ToString());
                rblCoupons.Items.Add(listitem);
            }
        }

        protected void btnSave_Click(object sender, EventArgs e)
        {
            
            // Here a missing sid becomes -1 so it can be detected, and the user is sent back to
            // mycart.aspx.
            sid = Utils.ReqIntParams("sid", -1);
            if (sid == -1)
            {
                Response.Write(Utils.ShowMsg("请选择一个商家订单进行结算"));
                Response.Redirect(webSite + "mycart.aspx");
                Response.End();
            }
            // When the shop is stopped in config, the stop message is shown and the browser goes
            // to the index page with config.html as the extension, before any order data is read.
            if (config.ShopStop)
            {
                Response.Write(Utils.ShowMsg(config.ShopStopWords));
                string redirectUrl = webSite + "index." + config.html;
                Response.Write(Utils.Redirect(redirectUrl));
                Response.End();
            }

            #region 获取快递时间

            string ShipTime = "";
            // ddlDate picks the delivery-day rule: 0 any date, 1 weekdays only, 2 rest days only,
            // 3 the date posted in txt_Date; any other value leaves ShipTime empty.
            switch (Utils.ReqStrParams("ddlDate", "0"))
            {
                case "0":
                    ShipTime = "任意日期";
                    break;
                case "1":
                    ShipTime = "仅工作日";
                    break;
                case "2":
                    ShipTime = "仅休息日";
                    break;
                case "3":
                    ShipTime = Utils.ReqStrParams("txt_Date", "");
                    break;
            }

            // A posted time window is appended after a full-width space, e.g. ddlDate 1 with
            // ddlShippTime "9-12" gives the weekdays-only text, a full-width space, then 9-12.
            string _shipTimeFromTo = Utils.ReqStrParams("ddlShippTime", "");
            if (!_shipTimeFromTo.Equals(""))
                ShipTime += "　" + _shipTimeFromTo;

            #endregion

            // member is reassigned to this.CurrentUser here, and its MemberID and Name are what go
            // into the order.
            member = this.CurrentUser;//得到当前的会员

            ShippingAreaDB shippingAreaDB = new ShippingAreaDB();

            //地址
            string receiverAddress = "";
            string receiverName = Utils.ReqStrParams("txtRName", "");
            string receiverEmail = Utils.ReqStrParams("txtREmail", "");
            string receiverPhone = Utils.ReqStrParams("txtRPhone", "");
            string receiverMobile = Utils.ReqStrParams("txtRMobile", "");
            string receiverPostalcode = Utils.ReqStrParams("txtRPostalcode", "");

            // The three area levels default to 0 when not posted and are passed to AddOrder
            // separately from the text address.
            int topAreaID = Utils.ReqIntParams("ddlTopAreas", 0);
            int subAreaID = Utils.ReqIntParams("ddlSubAreas", 0);
            int thirdAreaID = Utils.ReqIntParams("ddlThirdAreas", 0);

            // The address is the posted region names followed by the street text, with ASCII
            // commas turned into full-width commas; e.g. "North " and "Road 1, Unit 2" give "North
            // Road 1，Unit 2".
            receiverAddress = receiverAddress + Utils.ReqStrParams("regionnames", "") + Utils.ReqStrParams("txtRAddress", "").Replace(",", "，");

            // isSaveAddr and shipAddr go to AddOrder as posted integers, 0 when absent.
            int isSaveAddr = Utils.ReqIntParams("isSaveAddr", 0);
            int shipAddr = Utils.ReqIntParams("shipAddr", 0);
            // The remark comes from the server control, while the other receiver fields are read
            // from the posted request values through Utils.
            string remark = this.txtRemark.Text.Trim();
            int payType = Utils.ReqIntParams("rbPayType", 0);
            int shippingMode = Utils.ReqIntParams("Shipping", 0);
            int jessType = -1;
            //自提点
            string jessID = "";
            // The rbZtd choice is read only when payType is 6; for other pay types jessID stays
            // empty, and jessType is always -1.
            if (payType == 6)
            {
                jessID = Utils.ReqStrParams("rbZtd", "");
            }
            //发票
            int isNeedInvoice = 0;
            int invoiceType = -1;
            string invoiceTitle = "个人";
            byte invoiceContent = 1;
            string invoiceContentOther = string.Empty;
            decimal taxPrice = 0;
            // The defaults mean no invoice: type -1, title 个人, content 1 and zero tax. With the
            // box checked the title is always the company-name text, content is 0 only when the
            // other-content radio is on, and tax is the first '|' part of config.TaxRate for a
            // general invoice or the second part otherwise; e.g. TaxRate "3|17" gives 3 or 17.
            // Both parts must parse as decimals or this throws.
            if (chkInvoice.Checked)
            {
                isNeedInvoice = 1;
                invoiceTitle = this.txtCompanyName.Text.Trim();
                invoiceContentOther = this.txtInvoiceContent.Text.Trim();
                if (rbtnInvoiceContentOther.Checked) invoiceContent = 0;
                if (rbtnInvoiceTypeGeneral.Checked)
                {
                    invoiceType = 0;
                    taxPrice = decimal.Parse(config.TaxRate.Split('|')[0]);
                }
                else
                {
                    invoiceType = 1;
                    taxPrice = decimal.Parse(config.TaxRate.Split('|')[1]);
                }
            }

            //取得当前的积分比例
            decimal scoreRate = config.ScoreRate;
            // createby stays "admin" for a user named anonymous and is the user's Code for
            // everyone else.
            string createby = "admin";
            if (this.CurrentUser.Name != "anonymous")
            {
                createby = this.CurrentUser.Code;
            }
            // cbAdvPay, ins_bank and ins_periods default to 0 and are passed to AddOrder as
            // posted.
            int isAdvPay = Utils.ReqIntParams("cbAdvPay", 0);
            int bank = Utils.ReqIntParams("ins_bank", 0);
            int ins_periods = Utils.ReqIntParams("ins_periods", 0);

            //取得当前会员ip地址
            string remoteIp = Request.ServerVariables["REMOTE_ADDR"];

            //返回订单参数
            int ret = 0;
            // AddOrder reports through these ref variables: ret 0 means the order was created,
            // otherwise retMsg holds the message; the order is submitted with pay status NOT_PAY
            // and order status Submitted.
            string retMsg = "";
            int purchaseOrderID = -1;
            string purchaseOrderNo = "";
            decimal totalReturnCash = 0.00m;
            decimal totalEntryFee = 0;
            decimal totalShippingMoney = 0;
            decimal amountOfCouponsPaid = 0;
            decimal totalPrice = 0;
            //购物结算输出
            OrderDB.AddOrder(member.MemberID, member.Name, ShipTime, receiverName, receiverMobile,
                receiverPhone, receiverEmail, receiverAddress, receiverPostalcode,
                topAreaID, subAreaID, thirdAreaID, isSaveAddr, shipAddr,
                remark, payType, shippingMode, isAdvPay, isNeedInvoice, invoiceType,
                invoiceTitle, invoiceContent, invoiceContentOther, taxPrice,
                Convert.ToInt32(ORDER_STATUS.NOT_PAY), Convert.ToInt32(OrderStatus.Submitted), jessType, jessID,
                -1, createby, remoteIp, sid, bank, ins_periods,
                ref ret, ref retMsg, 
                ref purchaseOrderID, ref purchaseOrderNo, ref totalReturnCash,
                ref totalEntryFee, ref totalShippingMoney, ref amountOfCouponsPaid, ref totalPrice);

            // On success the confirmation email is sent first; SendOrderEmail drops errors from
            // the template and the send, so the SMS and the redirect still run.
            if (ret == 0)//生成订单成功
            {
                SendOrderEmail(purchaseOrderID, 0, 0);//发送订单邮件
                //发送短信
                string strContent = "";
                strContent += "订单号:" + purchaseOrderNo + ",";
                strContent += "总费用:" + totalPrice.ToString() + ",";
                strContent += "送货地址:" + receiverAddress + ",";
                strContent += "电话:" + receiverPhone + ",";
                strContent += "联系人:" + receiverName;
                if (ShipTime.ToString() != "")
                {
                    strContent += ",送货时间:" + ShipTime.ToString();
                }
                // The SMS goes out under the OrderMake key to the fourth '|' part of
                // config.PhoneMessage and carries only the order number.
                SendSMSMessage("OrderMake", config.PhoneMessage.Split('|')[3], "订单号:" + purchaseOrderNo);
                //跳转到下单成功页面
                Response.Write(Utils.Redirect(webSite + "CheckoutSucc.aspx?OrderID=" + purchaseOrderID));
                // Response.End stops the page once the redirect output is written.
                this.Response.End();

            }
            else
            {
                // On failure the message from AddOrder is shown and the browser is sent to
                // Checkout.aspx with the same sid.
                Response.Write(Utils.ShowMsg(retMsg));//返回错误信息
                Response.Write(Utils.Redirect(webSite + "Checkout.aspx?sid=" + sid));
                this.Response.End();
            }

        }


        /// <summary>
        /// 获取某城市下所有的自提点
        /// </summary>
        private void GetZtds()
        {
            // The AreaID query-string text goes straight to GetZtds2, and the reader's rows are
            // serialised under the name Ztd and written as the whole response.
            SqlDataReader sdr = new ZtdDB().GetZtds2(Request.QueryString["AreaID"]);

            String json = MeltaRoJson.DrtToJSON(sdr, "Ztd");

            Response.Write(json);

        }


        private void GetShipps()
        {

            // st, aid, AreaIDForPrice, sid, p and w default to 0, -1, -1, 0, 0 and 0 and are
            // handed to ShippingDB.GetAreaShippings; this local sid hides the page field.
            int st = Utils.ReqIntParams("st", 0);
            int aid = Utils.ReqIntParams("aid", -1);
            int aidForPrice = Utils.ReqIntParams("AreaIDForPrice", -1);//用于计算价格的城市编号
            int sid = Utils.ReqIntParams("sid", 0);

            decimal p = Utils.ReqDecParams("p", 0);
            decimal w = Utils.ReqDecParams("w", 0);

            DataSet ds = ShippingDB.GetAreaShippings(st, aid, aidForPrice, sid, p, w);

            DataTable dt = ds.Tables[0];
            // Only the first table is returned, renamed Shippings before it is passed to DtToJSON.
            dt.TableName = "Shippings";

            string json = MeltaRoJson.DtToJSON(dt);



            Response.Write(json);
        }

        /// <summary>
        /// 发送定单邮件
        /// </summary>
        /// <param name="orderID">定单号</param>
        private void SendOrderEmail(int orderID, int orderpnum, int ordergiftnum)
        {
            OrderDB orderDB = new OrderDB();
            OrderDetails orderDetails = orderDB.GetOrderDetails(orderID);
            string email;
            // The recipient is the order's receiver email when it is non-empty, otherwise the
            // logged-in user's email.
            if (orderDetails.ReceiverEmail.Length > 0)
                email = orderDetails.ReceiverEmail;
            else
                email = this.CurrentUser.Email;

            // 组织产品列表
            StringBuilder order = new StringBuilder();
            // The body is HTML: a site link, an account line, then a table with one row per
            // product item.
            order.Append("           <a href='" + webSite + "' target='_blank'>" + config.SiteName + "</a>");

            order.Append("           <br>\r\n" + GetResourceString("OrderEmail_Account") + this.CurrentUser.Name + "<br>\r\n" +
                    "========================================<br>\r\n" +
                    "<table>\r\n" +
                    "<tr>\r\n" +
                    "<td>" + GetResourceString("OrderEmail_Sort") + " </td>\r\n" +
                    "<td>" + GetResourceString("OrderEmail_ProductNumber") + " </td>\r\n" +
                    "<td>" + GetResourceString("OrderEmail_ProductName") + "     </td>\r\n" +
                    "<td>" + GetResourceString("OrderEmail_Quantity") + "     </td>\r\n" +
                    "<td>" + GetResourceString("OrderEmail_UnitPrice") + "     </td>\r\n" +
                    "<td>" + GetResourceString("OrderEmail_SumPrice") + "</td>\r\n" +
                    "</tr>\r\n");
            int iCount = 0;
            int sCount = 0;
            // 取得商品资料
            SqlDataReader Products = orderDB.GetOrderItems(orderID, Convert.ToInt32(ProductSetType.Product), 0);
            while (Products.Read())
            {
                iCount += int.Parse(Products["Quantity"].ToString());
                sCount++;
                order.Append("<tr><td valign=top>" + sCount + "</td><td align=center>"
                    + Products["ProductNo"] + "</td><td valign=top>" + Products["ProductName"].ToString()
                    + "</td><td align=center valign=top>" + Products["Quantity"].ToString()
                    + "</td><td valign=top>" + string.Format("{0:f}", decimal.Parse(Products["UnitPrice"].ToString()))
                    + "</td><td valign=top>" + string.Format("{0:f}", decimal.Parse(Products["SubPrice"].ToString()))
                    + "</td></tr>\r\n");
            }
            // The reader is closed before the order totals are appended.
            Products.Close();

            order.Append("</table>" + "----------------------------------------<br>\r\n");
            order.Append(GetResourceString("OrderEmail_ProductTotalPrice") + "：" + string.Format("{0:f}", orderDetails.ProductPrice) + "<br>\r\n");
            order.Append(GetResourceString("OrderEmail_ShipPrice") + "：" + string.Format("{0:f}", orderDetails.ShipPrice) + "<br>\r\n");
            order.Append(GetResourceString("OrderEmail_TotalPrice") + "：" + string.Format("{0:f}", orderDetails.TotalPrice) + "<br>\r\n");
            order.Append("发票税金：" + string.Format("{0:f}", orderDetails.TaxPrice) + "<br>\r\n");
            order.Append(GetResourceString("OrderEmail_AdvancePayment") + "：" + string.Format("{0:f}", orderDetails.AdvancePayment) + "<br>\r\n");
            order.Append("积分抵现金：" + string.Format("{0:f}", orderDetails.ScoreAmount) + "<br>\r\n");
            order.Append("<br>----------------------------------------<br>\r\n");
            // The amount to pay is TotalPrice minus AdvancePayment, e.g. a 120.00 total with 20.00
            // advance shows 100.00; the same figure fills [Pay] below.
            order.Append(GetResourceString("OrderEmail_Pay") + "：" + string.Format("{0:f}", orderDetails.TotalPrice - orderDetails.AdvancePayment) + "<br>\r\n");
            order.Append("----------------------------------------<br>\r\n");
            order.Append(GetResourceString("OrderEmail_ReceiverName") + "：" + orderDetails.ReceiverName + "<br>\r\n");
            order.Append(GetResourceString("OrderEmail_Phone") + "：" + orderDetails.ReceiverPhone + "<br>\r\n");
            order.Append(GetResourceString("OrderEmail_ReceiverAddress") + "：" + orderDetails.ReceiverAddress + "<br>\r\n");
            order.Append(GetResourceString("OrderEmail_Postalcode") + "：" + orderDetails.ReceiverPostalcode + "<br>\r\n");
            order.Append("送货时间：" + orderDetails.ShipTime + "<br>\r\n");
            order.Append("----------------------------------------<br>\r\n");
            order.Append(GetResourceString("OrderEmail_OrderTime") + orderDetails.OrderTime.ToString("yyyy-MM-dd HH:mm") + "<br>\r\n");
            order.Append(GetResourceString("OrderEmail_Remark") + orderDetails.Remark + "<br>\r\n");
            try
            {
                // 邮件内容
                string email_body = new EmailDB().GetEmailDetails(3).Centent;
                email_body = email_body.Replace("[OrderNumber]", orderDetails.OrderNo).Replace("[Pay]", string.Format("{0:f}", orderDetails.TotalPrice - orderDetails.AdvancePayment)).Replace("[Order]", order.ToString());
                // 发送Email
                SendEMail(email, GetResourceString("OrderInfo"), email_body);
            }
            catch
            { }
        }
    }

    /// <summary>
    /// Category channel page that shows one channel and its floor data, selected by CatID, served
    /// from output cache when config.UseCache is on.
    /// </summary>
    public class Channel : WebUIBase
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;

        public string categoryname = "";
        public string productad = "";
        public string headad = "";
        /// <summary>
        /// Filled from ChannelInit table 0; the page stops when it has no row.
        /// </summary>
        public DataTable dtChannel = null;
        /// <summary>
        /// Filled from ChannelInit tables 1 to 6, in the order these fields are declared.
        /// </summary>
        public DataTable dtFloor = null;
        public DataTable dtFloorPdt = null;
        public DataTable dtFloorAct = null;
        public DataTable dtFloorBrand = null;
        public DataTable dtFloorCommend = null;
        public DataTable dtFloorNewest = null;

        protected void Page_Load(object sender, EventArgs e)
        {
            // 是否启用系统缓存
            if (config.UseCache)
            {

                //总缓存01(默认情况下)
                string filePath = AppDomain.CurrentDomain.BaseDirectory + System.Configuration.ConfigurationSettings.AppSettings["CachePath"] + "allpages.txt";
                // Cached copies depend on allpages.txt under the CachePath app setting, so
                // changing that file drops every cached copy; forward slashes become backslashes
                // to form a Windows file path.
                this.Response.AddFileDependency(filePath.Replace("/", "\\"));

                // A separate copy is cached per CatID value; it expires config.CacheTime seconds
                // after this request, may be cached by proxies, and SetValidUntilExpires(true)
                // makes the server ignore client cache-control headers until then.
                this.Response.Cache.VaryByParams["CatID"] = true;
                this.Response.Cache.SetExpires(System.DateTime.Now.AddSeconds(config.CacheTime));
                this.Response.Cache.SetCacheability(HttpCacheability.Public);
                this.Response.Cache.SetValidUntilExpires(true);
            }

            if (!IsPostBack)
            {
                int retValue = 0;
                string retMsg = string.Empty;
                int CatID = Utils.ReqIntParams("CatID", -1);

                // Only a positive CatID is looked up; a missing value (default -1) or a value of 0
                // or less gets the not-found message.
                if (CatID > 0)
                {
                    DataSet dsChannel = ChannelDB.ChannelInit(CatID, ref retValue, ref retMsg);
                    // retValue 0 means success; any other value raises an exception carrying
                    // retMsg.
                    if (retValue.Equals(0))
                    {
                        dtChannel = dsChannel.Tables[0];
                        dtFloor = dsChannel.Tables[1];
                        dtFloorPdt = dsChannel.Tables[2];
                        dtFloorAct = dsChannel.Tables[3];
                        dtFloorBrand = dsChannel.Tables[4];
                        dtFloorCommend = dsChannel.Tables[5];
                        dtFloorNewest = dsChannel.Tables[6];
                        // A successful call with no channel row still counts as not found, and
                        // Response.End stops the page before row 0 is read.
                        if (dtChannel.Rows.Count == 0)
                        {
                            Response.Write("对不起，该频道页不存在或已经被删除！<a href=\"" + webSite + "default.aspx\">点击这里返回首页</a>");
                            Response.End();
                        }
                        categoryname = Utils.Parse<string>(dtChannel.Rows[0]["Name"], "");
                        productad = Utils.Parse<string>(dtChannel.Rows[0]["ProductAD"], "");
                        headad = Utils.Parse<string>(dtChannel.Rows[0]["HeadAD"], "");
                    }
                    else
                    {
                        throw (new System.Exception(retMsg));
                    }
                }
                else
                {
                    Response.Write("对不起，该频道页不存在或已经被删除！<a href=\"" + webSite + "default.aspx\">点击这里返回首页</a>");
                    Response.End();
                }

            }

        }

        //添加链接
        public string GetUrl(string actID, string bid)
        {
            // A non-null actID other than "0" links to its ZhuanMai page; otherwise the link is
            // the brand list with bid in the second slot, e.g. actID "0", bid "15" and html "html"
            // give "/" plus ShopFolder plus "blist-0-15-1-2-1-0-.html".
            string url = null;
            if (actID != "0" && actID != null)
            {
                url = "/"+WebUIBase.ShopFolder + "ZhuanMai/ZhuanMai-" + actID + "." + config.html;
            }
            else
            {
                url = "/" + WebUIBase.ShopFolder + "blist-0-" + bid + "-1-2-1-0-." + config.html;
            }
            return url;
        }
        #region Web 窗体设计器生成的代码
        override protected void OnInit(EventArgs e)
        {
            base.OnInit(e);
            //
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            //
            InitializeComponent();
        }

        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {

        }
        #endregion
    }

    /// <summary>
    /// 在线支付返回页
    /// </summary>
    public class Alipay_Return : System.Web.UI.Page
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;

        /// <summary>
        /// Data access for the order lookup, the pay-status update and the payment settings.
        /// </summary>
        OrderDB orderDB = new OrderDB();
        PaymentDB paymentDB = new PaymentDB();

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!this.IsPostBack)
            {
                // out_trade_no is the order number; it maps to the order ID, and the order's
                // PaymentType selects the payment settings that hold the key and the partner ID.
                int orderID = orderDB.GetOrderID(Request.QueryString["out_trade_no"]);
                OrderDetails od = orderDB.GetOrderDetails(orderID);
                PaymentDetails pariPaymentDetails=paymentDB.GetPaymentDetails(od.PaymentType);
                string s = "https://www.alipay.com/cooperate/gateway.do?";

                /*设置加密和解密字符串*/
                string key = pariPaymentDetails.PrivateKey;
                // The partner ID is the second '|' part of UserID; a UserID without a '|' throws
                // here.
                string pid = pariPaymentDetails.UserID.Split('|')[1].ToString();
                s = s + "service=notify_verify&partner=" + pid + "&notify_id=" + Request.QueryString["notify_id"];
                // The gateway is asked whether notify_id is genuine, waiting up to 120000 ms;
                // Get_Http returns the body without line breaks, or an error text, so only a body
                // of exactly "true" passes the check below.
                string responseTxt = this.Get_Http(s, 120000);

                int i;
                System.Collections.Specialized.NameValueCollection coll;
                //获得GET过来的参数集合
                coll = Request.QueryString;

                // All query keys are sorted ordinally so the signing string is built in a fixed
                // key order.
                String[] requestarr = coll.AllKeys;
               
                //参数排序
                requestarr=BubbleSort(requestarr);

                //构造待签名的参数串
                StringBuilder md5NotSignPara = new StringBuilder();
                for (i = 0; i < requestarr.Length; i++)
                {
                    // Empty values and the sign and sign_type keys are left out; the rest are
                    // joined as key=value with '&', e.g. a=1, b empty, c=3 gives a=1&c=3.
                    if (Request.QueryString[requestarr[i]] != "" && requestarr[i] != "sign" && requestarr[i] != "sign_type")
                    {

                        if (md5NotSignPara.Length == 0)
                        {
                            md5NotSignPara.Append(requestarr[i] + "=" + Request.QueryString[requestarr[i]]);

                        }
                        else
                        {
                            md5NotSignPara.Append("&" + requestarr[i] + "=" + Request.QueryString[requestarr[i]]);
                        }
                    }
                }

                // The private key is appended directly, with no separator, before hashing.
                md5NotSignPara.Append(key);

                // The lowercase hex MD5 of that string must equal the posted sign.
                string mysign = GetMD5(md5NotSignPara.ToString());

                string sign = Request.QueryString["sign"];

                string tradeStatus = Request.QueryString["trade_status"];
                decimal paidFee;
                // A payment counts only for one of the three listed trade statuses and a
                // total_fee, parsed with the invariant culture, that equals TotalPrice minus
                // AdvancePayment exactly; e.g. 100.00 against 120.00 - 20.00 passes, 99.99 does
                // not.
                bool paidOk = (tradeStatus == "WAIT_SELLER_SEND_GOODS" || tradeStatus == "TRADE_FINISHED" || tradeStatus == "TRADE_SUCCESS")
                    && decimal.TryParse(Request.QueryString["total_fee"], System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out paidFee)
                    && paidFee == Convert.ToDecimal(od.TotalPrice - od.AdvancePayment);
                // All three checks must hold; the order is then set to pay status 2 by its order
                // number, otherwise only the failure text is written.
                if (mysign  == sign && responseTxt == "true" && paidOk)
                {
                    orderDB.UpdateOrderPayStatus(Request.QueryString["out_trade_no"], 2);
                    Response.Write("支付成功");
                }
                else
                {
                    Response.Write("支付失败");
                }
            }

            
        }

        #region MD5
        /// <summary>
        /// 计算MD5值
        /// </summary>
        public static string GetMD5(string s)
        {
            System.Security.Cryptography.MD5 t = new System.Security.Cryptography.MD5CryptoServiceProvider();
            // The UTF-8 bytes are hashed, and each byte becomes two lowercase hex digits padded
            // with a leading zero, e.g. 10 becomes 0a, so the result has 32 characters.
            byte[] b = t.ComputeHash(System.Text.Encoding.GetEncoding("utf-8").GetBytes(s));

            System.Text.StringBuilder sb = new System.Text.StringBuilder(32);
            for (int i = 0; i < b.Length; i++)
                sb.Append(b[i].ToString("x").PadLeft(2, '0'));

            return sb.ToString();
        }
        #endregion

        /// <summary>
        /// 排序
        /// </summary>
        #region call BubbleSort
        public static string[] BubbleSort(string[] R)
        {
            // Sorts in place, so the array passed in is reordered and also returned. Each pass
            // walks from the end down to i, moving the ordinally smallest remaining string to
            // position i, and the loop stops after a pass with no swap. Ordinal order puts
            // uppercase first: {"b","a","C"} becomes {"C","a","b"}.
            for (int i = 0; i < R.Length; i++)
            {
                bool bChange = false;
                for (int j = R.Length - 2; j >= i; j--)
                {
                    if (string.CompareOrdinal(R[j + 1], R[j]) < 0)
                    {
                        string temp;
                        temp = R[j + 1];
                        R[j + 1] = R[j];
                        R[j] = temp;
                        bChange = true;
                    }
                }

                if (!bChange)
                    break;

            }

            return R;
        }
        #endregion

        /// <summary>
        /// 获取远程页面内容
        /// </summary>
        #region Get_Http
        public string Get_Http(string a_strUrl, int timeout)
        {
            string strResult;
            try
            {
                // The timeout is in milliseconds.
                HttpWebRequest myReq = (HttpWebRequest)HttpWebRequest.Create(a_strUrl);
                myReq.Timeout = timeout;
                HttpWebResponse HttpWResp = (HttpWebResponse)myReq.GetResponse();
                Stream myStream = HttpWResp.GetResponseStream();
                // The body is read with Encoding.Default line by line and joined without line
                // breaks.
                StreamReader sr = new StreamReader(myStream, Encoding.Default);
                StringBuilder strBuilder = new StringBuilder();
                while (-1 != sr.Peek())
                {
                    strBuilder.Append(sr.ReadLine());
                }

                sr.Close();
                HttpWResp.Close();
                strResult = strBuilder.ToString();
            }
            catch (Exception exp)
            {
                // Any failure, including a timeout or an HTTP error status thrown by GetResponse,
                // becomes an error string instead of an exception.
                strResult = "错误：" + exp.Message;
            }

            return strResult;
        }
        #endregion

        #region Web 窗体设计器生成的代码
        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            //
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {

        }
        #endregion
    }

    /// <summary>
    /// 管理员登录
    /// </summary>
    public class AdminLogin : WebUIBase
    {
        protected Modules.Header Header1;
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.TextBox txtName;
        protected System.Web.UI.WebControls.TextBox txtPass;
        protected System.Web.UI.WebControls.TextBox logincode;
        protected System.Web.UI.WebControls.DropDownList ddlKeepLogin;
        protected System.Web.UI.WebControls.Button btnLogin;
        protected Modules.Footer Footer1;

        /// <summary>
        /// Set to "none" in Page_Load when the fourth '|' part of config.Settings is "0"; otherwise
        /// it stays empty.
        /// </summary>
        public string NeedCode = "";
        public string AdminFolder = Utils.AdminFolder;

        /// <summary>
        /// 页面加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {

            try
            {
                // If Settings has fewer than four parts the indexing throws, and the empty catch
                // leaves NeedCode empty.
                if (config.Settings.Split('|')[3].ToString() == "0")
                {
                    NeedCode = "none";
                }
            }
            catch { }
            // The drop-down must hold at least five items; their texts are replaced from resources
            // on every load, postbacks included.
            ddlKeepLogin.Items[0].Text = GetResourceString("LoginTextKeep1Hour");
            ddlKeepLogin.Items[1].Text = GetResourceString("LoginTextKeep1Day");
            ddlKeepLogin.Items[2].Text = GetResourceString("LoginTextKeep1Week");
            ddlKeepLogin.Items[3].Text = GetResourceString("LoginTextKeep1Month");
            ddlKeepLogin.Items[4].Text = GetResourceString("LoginTextKeep1Year");
            this.btnLogin.Text = GetResourceString("AdminLoginButtonLogin");
        }

        protected void btnLogin_Click(object sender, EventArgs e)
        {
            string returnUrl = Utils.ReqStrParams("ReturnUrl", "");
            // A ReturnUrl that fails IsSafeReturnUrl, or an empty one, is replaced by the admin
            // default page.
            if (!IsSafeReturnUrl(returnUrl))
                returnUrl = webSite + AdminFolder + "/default.aspx";
            string name = txtName.Text.Trim();
            // The trimmed password goes through MeltaRoEncrypt.MD5Encrypt with length 16, and only
            // that result is passed to AdminDB.AdminLogin.
            string password = MeltaRoEncrypt.MD5Encrypt(txtPass.Text.Trim(), 16);
            int keepDay = int.Parse(this.ddlKeepLogin.SelectedValue.Trim());
            // The selected value is read as days, and 0 means one hour; e.g. 7 gives an expiry
            // seven days from now, and a non-numeric value throws in the parse above.
            DateTime keepValid = keepDay == 0 ? DateTime.Now.AddHours(1) : DateTime.Now.AddDays(keepDay);
            // When the fourth Settings part is "1", the LoginCode cookie must exist and equal this
            // trimmed, lowercased input; otherwise an error is shown and the browser redirected
            // without the credentials being checked.
            string logincode = this.logincode.Text.Trim().ToLower();

            //判断验证码是否正确
            if (config.Settings.Split('|')[3].ToString() == "1" && (Request.Cookies["LoginCode"] == null || logincode != Request.Cookies["LoginCode"].Value))
            {
                Response.Write(Utils.ShowMsg("验证码错误！"));
                Response.Write(Utils.Redirect(returnUrl));
            }
            else
            {
                AdminDetails admin = AdminDB.AdminLogin(name, password);
                // An AdminID above 0 means AdminLogin found a matching admin; Status must also be
                // above 0, otherwise the disabled-account message is shown and no cookie is
                // written.
                if (admin.AdminID > 0)
                {
                    if (admin.Status > 0)
                    {
                        Session["CurrentAdmin"] = admin;

                        // 将身份标识写入到COOKIE
                        string strCookieValue = "Admin";
                        // A version 1 ticket named with the AdminID, carrying userData Admin and
                        // expiring at keepValid, is encrypted into the forms cookie; the cookie
                        // gets no Expires, so it lives for the browser session while keepValid
                        // limits the ticket inside it.
                        FormsAuthenticationTicket tick = new FormsAuthenticationTicket(1, admin.AdminID.ToString(), System.DateTime.Now,
                            keepValid, false, strCookieValue);
                        string strEncrypt = FormsAuthentication.Encrypt(tick);
                        HttpCookie myCookies = new HttpCookie(FormsAuthentication.FormsCookieName, strEncrypt);
                        Context.Response.Cookies.Add(myCookies);
                    }
                    else
                    {
                        Response.Write(Utils.ShowMsg("账户已被禁用，请联系管理员！"));
                    }
                }
                else
                {
                    Response.Write(Utils.ShowMsg("登录失败！"));
                }

                // Every credential outcome ends with a redirect to returnUrl, after any message.
                Response.Write(Utils.Redirect(returnUrl));
            }
        }

        protected void CreateHtml()
        {
        }
    }
}
