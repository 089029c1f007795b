/*
 * Runs the checkout page for one merchant's part of the cart. Page_Load first requires a logged-in
 * user. When both "type" and "Action" are present it acts as a JSON endpoint: pickup points,
 * shipping methods, cart items, advance-payment balance, and applying or cancelling coupons, then
 * ends the response. Otherwise it needs a merchant id (sid), refreshes the member in session and,
 * on first load, fills the public cart tables and totals from CartDB.InitCheckout. btnSave_Click
 * gathers the posted delivery, invoice and payment fields into one OrderDB.AddOrder call. On
 * success it emails the order, sends an SMS alert and redirects to the success page; on error it
 * shows the message and reloads checkout.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using System.Drawing.Drawing2D;

using MeltaRo.Common;
using MeltaRo.Interface;
using MeltaRo.WebUI.Modules;

using MeltaRo.Utility;
using MeltaRo.DBUtility;

namespace MeltaRo.WebUI
{
    /// <summary>
    /// 提交订单页
    /// </summary>
    public class Checkout : WebUIBase//System.Web.UI.Page
    {
        public MemberDetails member = new MemberDetails();
        public string CartID = "";
        public string couponsCode = "";
        /// <summary>
        /// Set from config.ScoreRate only on the first, non-postback load.
        /// </summary>
        public decimal scoreRate = 0;
        public int usedScore = 0;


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
        protected System.Web.UI.WebControls.CheckBox chkInvoice;
        protected System.Web.UI.WebControls.RadioButton rbtnInvoiceTypeGeneral;
        protected System.Web.UI.WebControls.RadioButton rbtnInvoiceTypeVAT;
        protected System.Web.UI.WebControls.RadioButton rbtnInvoiceHeadPerson;
        protected System.Web.UI.WebControls.RadioButton rbtnInvoiceHeadCompany;
        protected System.Web.UI.WebControls.TextBox txtCompanyName;
        protected System.Web.UI.WebControls.RadioButton rbtnInvoiceContentDetails;
        protected System.Web.UI.WebControls.RadioButton rbtnInvoiceContentOther;
        protected System.Web.UI.WebControls.TextBox txtInvoiceContent;
        protected System.Web.UI.WebControls.RadioButtonList rblCoupons;

        protected System.Web.UI.WebControls.Button btnSave;

        protected MeltaRo.WebUI.Modules.Helper Helper1;
        protected MeltaRo.WebUI.Modules.Footer Footer1;

        private ShoppingCartDB shoppingCartDB = new ShoppingCartDB();
        private MemberDB memberDB = new MemberDB();

        public DataTable dtSuit;
        public DataTable dtPdt;
        public DataTable dtGift;
        public DataTable dtAddress;
        public DataTable dtPayment;
        public DataTable dtShipping;
        public DataTable dtCoupon;
        public DataTable dtSendCoupon;
        /// <summary>
        /// Merchant id from the "sid" query parameter; -1 is the fallback meaning no merchant was
        /// chosen.
        /// </summary>
        public int sid = -1;
        /// <summary>
        /// The totals from here to totalweight stay at zero unless BindShoppingCart finds a totals
        /// row.
        /// </summary>
        public int goodsnumber = 0;
        public int totalnumber = 0;
        public decimal totalmoney = 0;
        public Int32 totalscore = 0;
        public decimal promotionprice = 0;
        public decimal totalweight = 0;

        protected void Page_Load(object sender, System.EventArgs e)
        {
            sid = Utils.ReqIntParams("sid", -1);

            // The login redirect carries sid in the return URL, so the same merchant's checkout
            // reopens after login.
            if (CurrentUser == null)
            {
                //请先登录
                Response.Redirect("Login.aspx?ReturnUrl=/" + ShopFolder + "Checkout.aspx?sid=" + sid);
            }
            else
            {
                string requestType = Utils.ReqStrParams("type", "");
                string action = Utils.ReqStrParams("Action", "");

                // Both parameters must be non-empty to enter endpoint mode. Action picks the
                // handler, and type only has to be present.
                if (requestType.Length > 0 && action.Length > 0)
                {
                    switch (action)
                    {
                        case "GetZtds":
                            {
                                this.GetZtds();

                                break;
                            }
                        case "GetShipps":
                            {
                                this.GetShipps();
                                break;
                            }
                        case "GetShoppingCart":
                            {
                                // The reader is converted to JSON under the name "Cart" and closed
                                // before the text is written.
                                SqlDataReader drt = shoppingCartDB.GetItems(shoppingCartDB.GetShoppingCartId());
                                string jsonstr = MeltaRoJson.DrtToJSON(drt, "Cart");
                                drt.Close();
                                Response.Write(jsonstr);
                                break;
                            }
                        case "GetAdvancePayment":
                            {
                                // Anonymous users and missing users get "0". Otherwise the member
                                // is reloaded so the balance written is the current one.
                                if (CurrentUser != null && CurrentUser.Name != "anonymous")//预付款
                                {
                                    //重新获得最新余额
                                    this.Session["CurrentUser"] = memberDB.GetMemberDetails(CurrentUser.MemberID);
                                    Response.Write(CurrentUser.AdvancePayment);
                                }
                                else
                                    Response.Write("0");
                                break;
                            }
                        case "UseCoupon":
                            this.UseCoupon();
                            break;
                        case "CancleCoupon":
                            this.CancleCoupon();
                            break;
                    }
                    // Response.End runs even for an unknown Action, which gives an empty body. It
                    // stops the page, so none of the normal rendering below runs for these
                    // requests.
                    Response.End();
                }

                // This check only applies to normal page requests, because endpoint requests have
                // already ended above.
                if (sid == -1)
                {
                    Response.Write(Utils.ShowMsg("请选择一个商家订单进行结算"));
                    Response.Write(Utils.Redirect(webSite + "mycart.aspx"));
                    Response.End();
                }
                // The fresh member record goes both into the public member field and into session.
                member = memberDB.GetMemberDetails(CurrentUser.MemberID);
                this.Session["CurrentUser"] = member;
                if (!Page.IsPostBack)
                {
                    scoreRate = config.ScoreRate;
                    // Month and day are not zero-padded, so single-digit values stay one character
                    // wide.
                    txt_Date.Text = System.DateTime.Now.Year.ToString() + "-" + System.DateTime.Now.Month + "-"
                    + System.DateTime.Now.Day;
                    BindShoppingCart(sid);
                }
            }

        }

        private void BindShoppingCart(int sid)
        {
            #region 读取购物车中商品明细以及所有配送方式

            // -1 is passed when there is no user. Page_Load only calls this after checking for a
            // user, so in practice the real MemberID is used.
            int MemberID = CurrentUser != null ? CurrentUser.MemberID : -1;
            int iType = 0;
            string strPromoWords = "";
            // InitCheckout returns a DataSet whose table positions carry meaning. Products, gifts,
            // suits and coupons to be sent are tables 0, 1, 3 and 4. Table 2 holds the totals row,
            // and tables 6 to 9 hold addresses, payments, shippings and usable coupons.
            DataSet setCheckout = CartDB.InitCheckout(MemberID, sid,
                ref iType, ref strPromoWords);

            dtPdt = setCheckout.Tables[0];
            dtGift = setCheckout.Tables[1];
            dtSuit = setCheckout.Tables[3];
            dtSendCoupon = setCheckout.Tables[4];

            // Only the first totals row is read. Utils.Parse falls back to 0 for each column, so a
            // missing or unreadable value counts as zero.
            if (setCheckout.Tables[2].Rows.Count > 0)
            {
                DataRow drt = setCheckout.Tables[2].Rows[0];
                goodsnumber = Utils.Parse<int>(drt["goodsnumber"],0);        //商品数量
                totalnumber = Utils.Parse<int>(drt["totalnumber"], 0);       //商品数量
                totalmoney = Utils.Parse<decimal>(drt["TotalMoney"], 0);      //订单原始价格
                totalscore = Utils.Parse<int>(drt["totalscore"], 0);         //获得积分
                promotionprice = Utils.Parse<decimal>(drt["TotalLessMoney"], 0);  //订单优惠价格
                totalweight = Utils.Parse<decimal>(drt["totalweight"], 0);  //订单总的重量
            }

            // An empty cart writes a notice plus a script that sends the browser to the site root
            // after 3000 ms. It then ends the response so the checkout form is never built.
            if (totalnumber == 0)
            {
                Response.Write("您的购物车中没有商品，系统将自动转向以方便您继续购买商品！<script type='text/javascript'>setTimeout(\"window.location='" + webSite + "';\",3000);</script>");
                Response.End();
            }

            dtAddress = setCheckout.Tables[6];
            // Renamed to "Addr", which is the name the table carries from here on.
            dtAddress.TableName = "Addr";

            dtPayment = setCheckout.Tables[7];
            dtShipping = setCheckout.Tables[8];
            dtCoupon = setCheckout.Tables[9];
            for (int i = 0; i < dtCoupon.Rows.Count; i++)
            {
                // The display text is CouponName with Remark appended directly, with no separator.
                // The item value is the coupon's UID.
                System.Web.UI.WebControls.ListItem litem1 = new System.Web.UI.WebControls.ListItem(
                dtCoupon.Rows[i]["CouponName"].ToString() + dtCoupon.Rows[i]["Remark"].ToString(),
                    dtCoupon.Rows[i]["UID"].ToString());
                rblCoupons.Items.Add(litem1);
            }

            #endregion

        }

        /// <summary>
        /// 优惠券支付
        /// </summary>
        void UseCoupon()
        {
            // Coupon id from "cid" (default 0), coupon code from "code", and merchant from "sid"
            // (default -1). All of them go to CouponDB.UseCoupon with the current member.
            int cid = Utils.ReqIntParams("cid", 0);    //优惠券ID
            string code = Utils.ReqStrParams("code", "");
            int iSid = Utils.ReqIntParams("sid", -1);

            int iFlag = 0;//错误标志
            string errorMsg = string.Empty;//错误信息
            int iMID = CurrentUser.MemberID;
            // iFlag and errorMsg are filled through ref and reported back as they are.
            DataTable dt = CouponDB.UseCoupon(iMID, iSid, cid, code, ref iFlag, ref errorMsg);

            dt.TableName = "CouponInfo";
            string jsonAdrr = MeltaRoJson.DtToJSON(dt);
            // Strips the outer braces from the table JSON so its content can be merged into a
            // larger object. TrimStart and TrimEnd remove every leading and trailing brace, not
            // just one.
            string jsonInfo = jsonAdrr.TrimStart('{').TrimEnd('}');

            StringBuilder strInfo = new StringBuilder();
            strInfo.Append("{");            
            strInfo.Append("\"IsValidate\":\"" + iFlag.ToString() + "\"");
            strInfo.Append(",\"Msg\":\"" + errorMsg + "\"");
            // The result is a single JSON object: IsValidate, then Msg, then the CouponInfo
            // table's entry.
            strInfo.Append("," + jsonInfo + "}");

            Response.Write(strInfo.ToString());
        }


        /// <summary>
        /// 取消优惠券
        /// </summary>
        void CancleCoupon()
        {
            int cid = Utils.ReqIntParams("cid", 0);    //优惠券ID
            string code = Utils.ReqStrParams("code", "");
            int iSid = Utils.ReqIntParams("sid", -1);

            int iFlag = 0;//错误标志            
            string errorMsg = string.Empty;//错误信息
            int iMID = CurrentUser.MemberID;
            // The outcome comes back only through the ref flag and message. No table is returned
            // here, unlike UseCoupon.
            CouponDB.CancleUseCoupon(iMID, iSid, cid, ref iFlag, ref errorMsg);

            // The key names errorFlag and errorMsg differ from UseCoupon's IsValidate and Msg, so
            // client code reads different fields for each.
            string strjson = "{\"errorFlag\":\""+iFlag+"\",\"errorMsg\":\""+errorMsg+"\"}";
            Response.Write(strjson);

        }
        /// <summary>
        /// 保存订单数据
        /// </summary>
        protected void btnSave_Click(object sender, System.EventArgs e)
        {
            // sid is read again from the request because the field set in Page_Load is the only
            // prior source on postback.
            sid = Utils.ReqIntParams("sid",-1);

            if (sid == -1)
            {
                Response.Write(Utils.ShowMsg("请选择一个商家订单进行结算"));
                Response.Redirect(webSite + "mycart.aspx");
                Response.End();
            }
            //检查商城是否关闭
            if (config.ShopStop)
            {
                Response.Write(Utils.ShowMsg(config.ShopStopWords));
                string url = webSite + "index."+config.html;
                Response.Write(Utils.Redirect(url));
                Response.End();
            }

            //送货时间字符串            
            string sTime = "";
            string ChooseTime = "";

            // The delivery-time label depends on ddlDate. Values 0, 1 and 2 map to fixed labels
            // for any date, working days only and rest days only. Value 3 uses the typed txt_Date,
            // and any other value leaves sTime empty.
            switch (Utils.ReqStrParams("ddlDate", "0"))
            {
                case "0":
                    sTime = "任意日期";
                    break;
                case "1":
                    sTime = "仅工作日";
                    break;
                case "2":
                    sTime = "仅休息日";
                    break;
                case "3":
                    sTime = Utils.ReqStrParams("txt_Date", "");
                    break;
                default: break;
            }

            ChooseTime = Utils.ReqStrParams("ddlShippTime", "");           

            if (!ChooseTime.Equals(""))
                sTime += "　" + ChooseTime;

            member = base.CurrentUser;

            ShippingAreaDB sadb = new ShippingAreaDB();


            //收货地址
            string receiverAddress = "";

            string receiverName = Utils.ReqStrParams("txtRName", "");
            string receiverEmail = Utils.ReqStrParams("txtREmail", "");
            string receiverPhone = Utils.ReqStrParams("txtRPhone", "");
            string receiverMobile = Utils.ReqStrParams("txtRMobile", "");
            string receiverPostalcode = Utils.ReqStrParams("txtRPostalcode", "");

            int topAreaID = Utils.ReqIntParams("ddlTopAreas", 0);
            int subAreaID = Utils.ReqIntParams("ddlSubAreas", 0);
            int thirdAreaID = Utils.ReqIntParams("ddlThirdAreas", 0);

            // The full address is the region names followed by the typed street address, with
            // ASCII commas replaced by full-width ones, so "A,B" is stored as "A，B".
            receiverAddress += Utils.ReqStrParams("regionnames", "") + Utils.ReqStrParams("txtRAddress", "").Replace(",", "，");

            int isSaveAddr = Utils.ReqIntParams("isSaveAddr", 0);

            int ShipAddr = Utils.ReqIntParams("shipAddr", 0);
            string Remark = txtRemark.Text.Trim();
            int ShipType = Utils.ReqIntParams("Shipping", 0);

            int intScore = -1;  //前台默认值-1            

            int PayType = Utils.ReqIntParams("rbPayType", 0);

            //送货速度
            int ShipSpeedID = -1;

            //自提点
            string PickUpID = "";
            // Only pay type 6 reads a pickup point from rbZtd. Every other pay type sends an empty
            // string.
            if (PayType == 6)
            {
                PickUpID = Utils.ReqStrParams("rbZtd", "");
            }

            // These are the values sent when no invoice is requested: flag 0, type -1, the
            // personal heading, content 1 and zero tax.
            int InvoiceFlag = 0;
            int InvoiceType = -1;
            string InvoiceCompanyName = "个人";
            byte InvoiceContent = 1;
            string InvoiceContentDetails = string.Empty;
            decimal TaxRate = 0;
            if (chkInvoice.Checked)
            {
                InvoiceFlag = 1;
                InvoiceCompanyName = txtCompanyName.Text.Trim();
                InvoiceContentDetails = txtInvoiceContent.Text.Trim();

                // Choosing the "other content" option sets content to 0. Otherwise it stays 1.
                if (rbtnInvoiceContentOther.Checked)
                    InvoiceContent = 0;

                //determins the tax rate
                if (rbtnInvoiceTypeGeneral.Checked)
                {
                    InvoiceType = 0;
                    // config.TaxRate holds two '|'-separated rates: the first for the general
                    // invoice and the second for VAT. With "6|17", a general invoice uses 6 and
                    // VAT uses 17. decimal.Parse throws if the chosen part is not a number.
                    TaxRate = decimal.Parse(config.TaxRate.Split('|')[0]);
                }
                else
                {
                    InvoiceType = 1;
                    TaxRate = decimal.Parse(config.TaxRate.Split('|')[1]);
                }
            }

            decimal ScoreRate = config.ScoreRate;   //积分现金比率
            // Orders default to the source "admin". A logged-in, non-anonymous user replaces it
            // with their own Code.
            string Source = "admin";

            //判断客户端是否已经登录，是否匿名访问
            if (CurrentUser.Name != "anonymous")
            {
                Source = CurrentUser.Code;
            }

            int AdvancePaymentID = Utils.ReqIntParams("cbAdvPay", 0);
            int bank_id = Utils.ReqIntParams("ins_bank", 0);
            int cardtime = Utils.ReqIntParams("ins_periods", 0);
            //订单IP
            string RemoteIp = Request.ServerVariables["REMOTE_ADDR"];

            int errorFlag = 0;
            string message = "";
            int orderID = -1;
            string ordercode = "";
            decimal paytotal = 0;
            decimal backScoreByCoup = 0;
            decimal backMoneyByCoup = 0;
            decimal discountPrice = 0;
            decimal totalOrderPrice = 0; //订单总价

            // AddOrder takes every posted value and reports back only through the ref parameters
            // below. errorFlag 0 means the order was created, and orderID, ordercode and
            // totalOrderPrice then describe it.
            OrderDB.AddOrder(
                CurrentUser.MemberID,  //会员ID
                CurrentUser.Name,  //会员名
                sTime,             //送货时间          
                receiverName,           //收货人姓名
                receiverMobile,             //收货人电话
                receiverPhone,              //收货人手机
                receiverEmail,              //收货人邮箱
                receiverAddress,            //收货详细地址
                receiverPostalcode,             //收货人邮编
                topAreaID,                //城市               
                subAreaID,                //区县
                thirdAreaID,
                isSaveAddr,                 //0:不保存 1:保存
                ShipAddr,            //地址列表ID
                Remark,                 //配送备注
                PayType,
                ShipType,
                AdvancePaymentID,
                InvoiceFlag,            //是否开发票 0:否 1:是
                InvoiceType,            //发票类型(个人/公司)
                InvoiceCompanyName,           //发票抬头名称
                InvoiceContent,         //发票内容
                InvoiceContentDetails,          //发票明细
                TaxRate,                  //发票税金
                1,
                1,
                intScore,                    //使用积分 -1：积分为null时下单 >=0 积分扣除/使用
                PickUpID,                   //自提点                
                ShipSpeedID,                 //送货速度
                Source,                     //订单来源
                RemoteIp,                   //订单IP
                sid,                 //商家ID
                bank_id,                    //信用卡银行id
                cardtime,                   //分期付款期数

                //----------返回参数--------------
                ref errorFlag,
                ref message,
                ref orderID,
                ref ordercode,
                ref paytotal,
                ref backScoreByCoup,
                ref backMoneyByCoup,
                ref discountPrice,
                ref totalOrderPrice
            );


            if (errorFlag == 0)
            {
                // Email is sent first. SendOrderEmail swallows its own failures, so a mail problem
                // cannot stop the redirect.
                SendOrderEmail(orderID,0,0);

                //给客服发短信提醒
                string strMessage = "";
                strMessage += "订单号:" + ordercode + ",";
                strMessage += "总费用:" + totalOrderPrice.ToString() + ",";
                strMessage += "送货地址:" + receiverAddress + ",";                
                strMessage += "电话:" + receiverPhone + ",";
                strMessage += "联系人:" + receiverName;  
                if (sTime.ToString() != "")
                {
                    strMessage += ",送货时间:" + sTime.ToString();
                }                
                // The SMS goes to the fourth '|'-separated entry of config.PhoneMessage, with only
                // the order code as text.
                base.SendSMSMessage("OrderMake", config.PhoneMessage.Split('|')[3], "订单号:" + ordercode);

                // Utils.Redirect output is written into the page and Response.End stops
                // processing, so nothing renders after it.
                Response.Write(Utils.Redirect(webSite + "CheckoutSucc.aspx?OrderID=" + orderID));
                Response.End();

            }
            else
            {
                // On failure the message from AddOrder is shown and checkout reloads for the same
                // sid, so the member can retry.
                Response.Write(Utils.ShowMsg(message));
                Response.Write(Utils.Redirect(webSite + "Checkout.aspx?sid=" + sid));
                Response.End();
            }
        }

        private void BindCoupons()
        {

        }

        /// <summary>
        /// 获得自提点
        /// </summary>
        private void GetZtds()
        {
            ZtdDB ztdDB = new ZtdDB();
            System.Data.SqlClient.SqlDataReader Ztds;
            // AreaID is taken straight from the query string, and the rows are serialized under
            // the name "Ztd".
            Ztds = ztdDB.GetZtds2(Request.QueryString["AreaID"]);
            string jsonstr = MeltaRoJson.DrtToJSON(Ztds, "Ztd");

            Response.Write(jsonstr);
        }

        /// <summary>
        /// 获得配送方式
        /// </summary>
        private void GetShipps()
        {
            // st, aid, AreaIDForPrice, sid, p and w are read from the request, with defaults 0,
            // -1, -1, 0, 0 and 0. aid is the pickup area, AreaIDForPrice is the express-delivery
            // area, p is the cart price and w is its weight.
            int iSt = Utils.ReqIntParams("st", 0);
            //表示用于‘自提’，传入的区域值
            int AreaID = Utils.ReqIntParams("aid", -1);
            //表示用于‘快递’，传入的区域值
            int AreaIDForPrice = Utils.ReqIntParams("AreaIDForPrice", -1);
            int iSid = Utils.ReqIntParams("sid", 0);
            decimal totalprice = Utils.ReqDecParams("p", 0);
            decimal toalweight = Utils.ReqDecParams("w", 0);

            DataSet dset = ShippingDB.GetAreaShippings(iSt, AreaID, AreaIDForPrice,iSid,totalprice,toalweight);
            // Only the first table of the result is used. It is renamed "Shippings" so the JSON
            // carries that name.
            DataTable dt = dset.Tables[0];
            dt.TableName = "Shippings";
            string jsonstr = MeltaRoJson.DtToJSON(dt);
            Response.Write(jsonstr);

        }

        /// <summary>
        /// 发送订单邮件
        /// </summary>
        private void SendOrderEmail(int orderID,int orderpnum,int ordergiftnum)
        {
            OrderDB od = new OrderDB();
            OrderDetails orderDetails = od.GetOrderDetails(orderID);

            // Mail goes to the order's receiver email when it is non-empty. Otherwise it goes to
            // the logged-in member's account email.
            string strEmailSendToAddress = orderDetails.ReceiverEmail.Length > 0 ? orderDetails.ReceiverEmail : CurrentUser.Email;
            StringBuilder thisorder = new StringBuilder();
            thisorder.Append("           <a href='" + webSite + "' target='_blank'>"+config.SiteName+"</a>");
            // Column headings and labels come from GetResourceString. The account name is
            // HTML-encoded before it is placed in the markup.
            thisorder.Append("           <br>\r\n" + base.GetResourceString("OrderEmail_Account") + System.Web.HttpUtility.HtmlEncode(CurrentUser.Name) + "<br>\r\n========================================<br>\r\n<table>\r\n<tr>\r\n<td>" + base.GetResourceString("OrderEmail_Sort") + " </td>\r\n<td>" + base.GetResourceString("OrderEmail_ProductNumber") + " </td>\r\n<td>" + base.GetResourceString("OrderEmail_ProductName") + "     </td>\r\n<td>" + base.GetResourceString("OrderEmail_Quantity") + "     </td>\r\n<td>" + base.GetResourceString("OrderEmail_UnitPrice") + "     </td>\r\n<td>" + base.GetResourceString("OrderEmail_SumPrice") + "</td>\r\n</tr>\r\n");

            int TotalOrderNum = 0;
            int TempNum = 0;
            SqlDataReader sqlRead = od.GetOrderItems(orderID, 1, 0);
            // Each item becomes one table row numbered from 1 by TempNum. Unit and line prices use
            // the "f" format, which gives two decimals, so 12.5 shows as 12.50.
            while (sqlRead.Read())
            {
                TotalOrderNum = TotalOrderNum + int.Parse(sqlRead["Quantity"].ToString());
                TempNum = TempNum + 1;
                thisorder.Append("<tr><td valign=top>" + TempNum.ToString() + "</td><td align=center>" + sqlRead["ProductNo"] + "</td><td valign=top>" + sqlRead["ProductName"].ToString() + "</td><td align=center valign=top>" + sqlRead["Quantity"].ToString() + "</td><td valign=top>" + string.Format("{0:f}", decimal.Parse(sqlRead["UnitPrice"].ToString())) + "</td><td valign=top>" + string.Format("{0:f}", decimal.Parse(sqlRead["SubPrice"].ToString())) + "</td></tr>\r\n");

            }
            sqlRead.Close();

            thisorder.Append("</table>----------------------------------------<br>\r\n");
            thisorder.Append(base.GetResourceString("OrderEmail_ProductTotalPrice") + "：" + string.Format("{0:f}", orderDetails.ProductPrice) + "<br>\r\n");
            thisorder.Append(base.GetResourceString("OrderEmail_ShipPrice") + "：" + string.Format("{0:f}", orderDetails.ShipPrice) + "<br>\r\n");
            thisorder.Append(base.GetResourceString("OrderEmail_TotalPrice") + "：" + string.Format("{0:f}", orderDetails.TotalPrice) + "<br>\r\n");
            thisorder.Append("发票税金：" + string.Format("{0:f}", orderDetails.TaxPrice) + "<br>\r\n");
            thisorder.Append(base.GetResourceString("OrderEmail_AdvancePayment") + "：" + string.Format("{0:f}", orderDetails.AdvancePayment) + "<br>\r\n");
            thisorder.Append("积分抵现金：" + string.Format("{0:f}", orderDetails.ScoreAmount) + "<br>\r\n");           
            thisorder.Append("<br>----------------------------------------<br>\r\n");
            // The amount to pay is TotalPrice minus AdvancePayment. A 120.00 total with 50.00 paid
            // in advance shows 70.00. The same figure fills the [Pay] placeholder below.
            thisorder.Append(base.GetResourceString("OrderEmail_Pay") + "：" + string.Format("{0:f}", orderDetails.TotalPrice-orderDetails.AdvancePayment) + "<br>\r\n");
            thisorder.Append("----------------------------------------<br>\r\n");
            thisorder.Append(base.GetResourceString("OrderEmail_ReceiverName") + "：" + System.Web.HttpUtility.HtmlEncode(orderDetails.ReceiverName) + "<br>\r\n");
            thisorder.Append(base.GetResourceString("OrderEmail_Phone") + "：" + System.Web.HttpUtility.HtmlEncode(orderDetails.ReceiverPhone) + "<br>\r\n");
            thisorder.Append(base.GetResourceString("OrderEmail_ReceiverAddress") + "：" + System.Web.HttpUtility.HtmlEncode(orderDetails.ReceiverAddress) + "<br>\r\n");
            thisorder.Append(base.GetResourceString("OrderEmail_Postalcode") + "：" + System.Web.HttpUtility.HtmlEncode(orderDetails.ReceiverPostalcode) + "<br>\r\n");
            thisorder.Append("送货时间：" + System.Web.HttpUtility.HtmlEncode(Convert.ToString(orderDetails.ShipTime)) + "<br>\r\n");
            thisorder.Append("----------------------------------------<br>\r\n");
            thisorder.Append(base.GetResourceString("OrderEmail_OrderTime") + orderDetails.OrderTime.ToString("yyyy-MM-dd HH:mm") + "<br>\r\n");
            thisorder.Append(base.GetResourceString("OrderEmail_Remark") + System.Web.HttpUtility.HtmlEncode(orderDetails.Remark) + "<br>\r\n");

            try
            {
                EmailDB bll = new EmailDB();
                string Centent = bll.GetEmailDetails(3).Centent;
                // Email template 3 supplies the body. [OrderNumber], [Pay] and [Order] are
                // replaced with the order number, the amount to pay and the HTML built above.
                Centent = Centent.Replace("[OrderNumber]", orderDetails.OrderNo).Replace("[Pay]", string.Format("{0:f}", orderDetails.TotalPrice-orderDetails.AdvancePayment)).Replace("[Order]", thisorder.ToString());
                SendEMail(strEmailSendToAddress, base.GetResourceString("OrderInfo"), Centent);


            }
            catch { }
        }


    }

}
