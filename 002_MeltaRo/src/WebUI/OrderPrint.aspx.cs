/*
 * Shows one order for printing and prepares the button or form that sends the shopper to the
 * order's online payment gateway. On the first request only, it loads the system config and then
 * the order named by the OrderID query value. When the OrderByMember setting is "1", it checks
 * that the order belongs to the signed-in member. It binds the order's items to the repeater and
 * builds the status text. It then switches on the payment method's InterfaceID to write a
 * gateway-specific HTML form, named frmPay, into ltrPayment. Public helper methods turn IDs into
 * names and format amounts, and each opens its own data-access object per call.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Security.Cryptography;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using Utility = MeltaRo.Utility;
using System.Web.UI.WebControls;
using PayPal.Web.Controls;


namespace MeltaRo.WebUI
{
	/// <summary>
	/// Code-behind page whose public fields hold the state that Page_Load fills for rendering: the
	/// order, the config, the status markup and the payment details.
	/// </summary>
	public class OrderPrint_aspx : System.Web.UI.Page
    {
        /// <summary>
        /// Starts as an empty OrderDetails and is replaced only when an OrderID is given, so on a
        /// postback or without an OrderID its members keep their default values.
        /// </summary>
        public Utility.OrderDetails order = new Utility.OrderDetails();
        /// <summary>
        /// Loaded on the first request only; case 4 reads config.html to choose the cancel-return
        /// page.
        /// </summary>
        public Utility.ConfigDetails config = new Utility.ConfigDetails();
        /// <summary>
        /// Filled with up to four coloured status tags, or replaced by a single cancelled tag; it
        /// stays empty unless an order was loaded.
        /// </summary>
        public string orderStatus = "";
        /// <summary>
        /// Set to "none" only for InterfaceID 1; every other interface leaves it empty and writes
        /// into ltrPayment instead.
        /// </summary>
        public string payOnline = "";
        protected Repeater rptOrderItems;
        /// <summary>
        /// Shared by Page_Load to look up the order's payment method; GetPaymentName creates its
        /// own local PaymentDB instead of using this one.
        /// </summary>
        private Utility.PaymentDB paymentDB = new Utility.PaymentDB();
        /// <summary>
        /// Holds the order's payment method; its UserID is split on '|' by the gateway cases and
        /// its PrivateKey is used as the signing key or certificate.
        /// </summary>
        public Utility.PaymentDetails payment = new Utility.PaymentDetails();
        /// <summary>
        /// Receives the raw gateway HTML (form, hidden inputs, button or bank table); nothing is
        /// written to it when no case matches or when a gateway helper reports failure.
        /// </summary>
        protected Literal ltrPayment;
        /// <summary>
        /// Its text, trimmed, is sent as the currency code in the case 4 form.
        /// </summary>
        protected Label lbHidden;
        private bool flag = false;

        protected UploadCompleteCartButton UploadCompleteCartButton1;
        
		private void Page_Load(object sender, System.EventArgs e)
		{
            // All loading is skipped on postback, so a postback renders with empty fields and no
            // payment form.
            if (!IsPostBack)
            {
                Utility.ConfigDB configDB = new Utility.ConfigDB();
                config = configDB.GetSystemConfig();

                // Without an OrderID only the config is loaded, and the order, items and payment
                // form stay empty.
                if (Request.QueryString["OrderID"] != null)
                {
                    Utility.OrderDB orderDB = new Utility.OrderDB();
                    // A non-numeric OrderID makes int.Parse throw, so the page fails before any
                    // order data is read.
                    int OrderID = int.Parse(Request.QueryString["OrderID"]);

                    // > 1 判断该订单是否属于该用户 
                    order = orderDB.GetOrderDetails(OrderID);

                    // 若webconfig中OrderByMember=1,在订单确认界面需判断订单与用户是否匹配
                    if (System.Configuration.ConfigurationSettings.AppSettings["OrderByMember"] == "1")
                    {
                        // Defaults to false, so any exception while reading the current user
                        // inside the try is treated as "not the owner".
                        bool isOwner = false;
                        try
                        {
                            isOwner = (order.MemberID == WebUtils.CurrentUser.MemberID);
                        }
                        catch{}
                        // A failed check writes a message and a window-closing script, then
                        // returns before items or payment are rendered.
                        if (!isOwner)
                        {
                            Response.Write(WebUtils.ShowMsg(GetResourceString("MsgPleaseSignInFirst")));
                            Response.Write(WebUtils.CloseWindow());
                            return;
                        }
                    }
                    
                    // The repeater reads the items straight from the open reader during DataBind,
                    // so the reader is closed only after binding to release its connection.
                    SqlDataReader reader = orderDB.GetOrderItems(OrderID);
                    rptOrderItems.DataSource = reader;
                    rptOrderItems.DataBind();
                    reader.Close();
                    
                    //订单状态
                    orderStatus += order.IsConfirmed ? "<font color=blue>[" + GetResourceString("OrderConfirmed") + "]</font>" : "<font color=red>[" + GetResourceString("OrderNotConfirmed") + "]</font>";
                    orderStatus += order.PayStatus > 0 ? "<font color=blue>[" + GetResourceString("OrderPayed") + "]</font>" : "<font color=red>[" + GetResourceString("OrderNotPayed") + "]</font>";
                    orderStatus += order.ShippingStatus > 0 ? "<font color=blue>[" + GetResourceString("OrderShipped") + "]</font>" : "<font color=red>[" + GetResourceString("OrderNotShipped") + "]</font>";
                    orderStatus += order.IsFinished ? "<font color=blue>[" + GetResourceString("OrderFinished") + "]</font>" : "<font color=red>[" + GetResourceString("OrderNotFinished") + "]</font>";
                    // Cancellation overrides everything built above: the string is reassigned, not
                    // appended.
                    if (order.IsCancelled) orderStatus = "[" + GetResourceString("OrderCancelled") + "]";

					//显示结算页面付款方式
                            payment = paymentDB.GetPaymentDetails(order.PaymentType);
                            // The order's PaymentType picks the payment record, and that record's
                            // InterfaceID picks the gateway case; an InterfaceID with no case
                            // writes nothing.
                            int InterfaceID = payment.InterfaceID;
                            // Locals declared under one case (gateway, service, Mer_id, Returnurl
                            // and others) are in scope for the whole switch block, which is why
                            // later cases assign them without declaring them. Each case must
                            // assign such a variable before reading it, because the case that
                            // declared it did not run. Case 9 uses braces, so its locals stay
                            // private to it.
                            switch (InterfaceID)
                            {
                                case 1:
                                    //没有提供任何InterfaceID
                                    payOnline = "none";
                                    break;
                                // Builds a GET-style gateway URL through Utility.AliPayOnline with
                                // trade_create_by_buyer. The amount is the full TotalPrice, with
                                // no deduction for AdvancePayment.
                                case 15:
									// These initial values are partly overwritten below;
									// logistics_type ends as "1", while the "_1" variants keep
									// "EXPRESS", "0" and "BUYER_PAY".
									string input_charset="utf-8";
									string logistics_type ="EXPRESS";
									string logistics_fee="0";
									string logistics_payment="BUYER_PAY";
									string logistics_type_1="EXPRESS";
									string logistics_fee_1="0";
									string logistics_payment_1="BUYER_PAY";
									string seller_email="";
									
									string out_trade_no = "";
									string notify_url = "";
									string return_url = "";
									string sign_type = "MD5";
									string key = "";
									string show_url = "";
									string body = "";
									string subject = "";
									string total_fee = "";
									string paymethod = "";
									string service = "";
									string partner = "";
									string method = "";
									string discount = "";
									string _Subject = "";
									string _Body = "";
									string _Total_Fee = "";
								
									// Several cases reuse UserID as "seller|partner": index 0 is
									// the seller e-mail or merchant ID and index 1 is the partner.
									// The cases that read index 1 need the pipe to be present, or
									// Split yields a single element.
									out_trade_no = order.OrderNo.ToString();
									
									string gateway = "https://www.alipay.com/cooperate/gateway.do?";
									service = "trade_create_by_buyer";
									partner = payment.UserID.Split('|')[1].ToString();
									sign_type = "MD5";
									body = "订单："+ order.OrderNo + "的费用";  
									subject = "订单："+ order.OrderNo  +"的费用";   
									paymethod = "1";
									// The "0.00" format always gives two decimals, for example
									// 99.5 becomes "99.50".
									total_fee = order.TotalPrice.ToString("0.00");
									logistics_type = "1";
									show_url = "http://" + Request.Url.ToString().Replace("http://", "").Split('/')[0].ToString()
										+ "/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"];
									seller_email = payment.UserID.Split('|')[0].ToString();
									key = payment.PrivateKey;
									return_url = "http://" + Request.Url.ToString().Replace("http://", "").Split('/')[0].ToString() 
										+ "/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] 
										+ "TAlipay_Return.aspx";
									notify_url = "http://" + Request.Url.ToString().Replace("http://", "").Split('/')[0].ToString()
										+ "/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] 
										+ "TAlipay_Notify.aspx";
									input_charset = "utf-8";
									method = "POST";
									logistics_fee = "0";
									logistics_payment = "BUYER_PAY";
									Utility.AliPayOnline algp = new Utility.AliPayOnline();
									// The argument order must match CreatUrl's parameter list
									// exactly, because every argument is a string and a swap would
									// still compile.
									string url = algp.CreatUrl(gateway,service,partner,sign_type,out_trade_no,subject,body,paymethod,total_fee,show_url,seller_email,key,return_url,input_charset,notify_url,method,logistics_fee,logistics_payment,logistics_type_1,logistics_fee_1,logistics_payment_1,logistics_type);
									// The form has no inputs: all parameters travel in the action
									// URL's query string, and target='_blank' opens the gateway in
									// a new window.
									ltrPayment.Text = "<form id=frmPay name=frmPay method=post action=" + url + " target='_blank'></form>";
									break;
								// Same URL builder as case 15, but with the
								// create_partner_trade_by_buyer service, EXPRESS logistics and a
								// shorter argument list (a different CreatUrl overload). The
								// return and notify pages differ from case 15's.
								case 16:
									gateway = "https://www.alipay.com/cooperate/gateway.do?";
									service = "create_partner_trade_by_buyer";
									seller_email = payment.UserID.Split('|')[0].ToString();
									sign_type = "MD5";
									key = payment.PrivateKey;
									partner = payment.UserID.Split('|')[1].ToString();
									input_charset = "utf-8";
									show_url = "http://" + Request.Url.ToString().Replace("http://", "").Split('/')[0].ToString() 
										+ "/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"];
									out_trade_no = order.OrderNo.ToString();
									subject = "订单："+ order.OrderNo + "的费用";  
									body = "订单："+ order.OrderNo+ "的费用";
									logistics_type = "EXPRESS";
									logistics_fee = "0";
									logistics_payment = "BUYER_PAY";
									return_url = "http://" + Request.Url.ToString().Replace("http://", "").Split('/')[0].ToString() 
										+ "/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] 
										+ "Alipay_Return.aspx";
									notify_url = "http://" + Request.Url.ToString().Replace("http://", "").Split('/')[0].ToString()
										+ "/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] 
										+ "Alipay_Notify.aspx";
									total_fee = order.TotalPrice.ToString("0.00");
									paymethod = "1";
								
									Utility.AliPayOnline alpgp = new Utility.AliPayOnline();
									string urlgp = alpgp.CreatUrl(gateway,service,partner,sign_type,out_trade_no,subject,body,total_fee,show_url,seller_email,
										key,return_url,input_charset,notify_url,logistics_type,logistics_fee,logistics_payment,paymethod);
									ltrPayment.Text = "<form id=frmPay name=frmPay method=post action=" + urlgp + " target='_blank'></form>";
									break;
								// Direct payment through Utility.AliPay; unlike cases 15 and 16,
								// it charges only the remaining balance. The show_url points at
								// CheckoutSucc.aspx for this OrderID.
								case 2:
									gateway = "https://www.alipay.com/cooperate/gateway.do?";
									service = "create_direct_pay_by_user";
									seller_email = payment.UserID.Split('|')[0].ToString();
									sign_type = "MD5";
									key = payment.PrivateKey;
									partner = payment.UserID.Split('|')[1].ToString();
									input_charset = "utf-8";
									show_url = "http://" + Request.Url.ToString().Replace("http://", "").Split('/')[0].ToString() 
										+ "/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] 
										+ "CheckoutSucc.aspx?OrderID="  + order.OrderID.ToString(); 
									out_trade_no = order.OrderNo.ToString();
									subject = "订单："+ order.OrderNo + "的费用";  
									body = "订单："+ order.OrderNo+ "的费用";
									// Remaining balance: for example, TotalPrice 120.00 minus
									// AdvancePayment 20.00 gives "100.00".
									total_fee = (order.TotalPrice - order.AdvancePayment).ToString("0.00");
									notify_url = "http://" + Request.Url.ToString().Replace("http://", "").Split('/')[0].ToString()
										+ "/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] 
										+ "Alipay_Notify.aspx";
									return_url = "http://" + Request.Url.ToString().Replace("http://", "").Split('/')[0].ToString() 
										+ "/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] 
										+ "Alipay_Return.aspx";


									Utility.AliPay ali = new Utility.AliPay();
									string url2 = ali.CreatUrl(gateway,service,partner,sign_type,out_trade_no,subject,body,total_fee,show_url,seller_email,
										key,return_url,input_charset,notify_url);
									// The two fixed text fragments from subject and body are
									// replaced in the finished URL with fixed percent-escaped
									// sequences before the URL goes into the form's action
									// attribute.
									ltrPayment.Text = "<form id=frmPay name=frmPay method=post action=" + url2.Replace("订单：","%e8%ae%a2%e5%8d%95%ef%bc%9a").Replace("的费用","%e7%9a%84%e8%b4%b9%e7%94%a8") + " target='_blank'></form>";
									break;
                                // Posts hidden fields to a bank gateway. The order number sent is
                                // not OrderNo but a new value made of the date as yyyyMMdd, the
                                // merchant ID and the time as HHmmss, joined by dashes.
                                case 3:
                                    string Mer_id = payment.UserID.Split('|')[0].ToString();
                                    DateTime Ord_Time = DateTime.Now;
                                    string Ord_Year = Ord_Time.ToString("yyyyMMdd",System.Globalization.DateTimeFormatInfo.InvariantInfo);
                                    string Ord_Time2 = Ord_Time.ToString("HHmmss",System.Globalization.DateTimeFormatInfo.InvariantInfo);
									string Ord_numb = Ord_Year + "-" + Mer_id + "-"+ Ord_Time2;
									string Returnurl = "http://" + Request.Url.ToString().Replace("http://", "").Split('/')[0].ToString() +"/ChinaBankReceive.aspx?OrderID="+order.OrderID.ToString();		
									string order_amount = string.Format("{0:f}", order.TotalPrice - order.AdvancePayment);
									string order_curncy = "0";
									// The signature is the uppercase MD5 of amount, currency "0",
									// generated order number, merchant ID, return URL and private
									// key, concatenated in that order with no separators. The
									// gateway recomputes it, so changing any of these fields or
									// their order breaks verification.
									string md5str = order_amount +order_curncy+ Ord_numb + Mer_id + Returnurl +payment.PrivateKey;
									string md5str2 =global::cn.com.chinabank.CBSecurity.MD5Util.getMD5(md5str).ToUpper();
									
									// Receiver fields below replace straight single quotes with a
									// full-width quote, so the values cannot end the single-quoted
									// attribute early.
									ltrPayment.Text = "<form id=frmPay name=frmPay method=post action=https://pay3.chinabank.com.cn/PayGate>";
									ltrPayment.Text += "<input name=v_mid value='" + Mer_id + "' type=hidden>";
									ltrPayment.Text += "<input name=v_oid value='" + Ord_numb+ "' type=hidden>";			
									ltrPayment.Text += "<input name=v_amount value='" + order_amount + "' type=hidden>";		
									ltrPayment.Text += "<input name=v_moneytype value='0' type=hidden>";		
									ltrPayment.Text += "<input name=v_url value='" + Returnurl + "' type=hidden>";
									// remark1 carries the member and order IDs, so the return page
									// can match the payment to the order.
									ltrPayment.Text += "<input name=remark1 value='UserID:"+order.MemberID.ToString()+",OrderID:"+ order.OrderID.ToString() +"' type=hidden>";
									ltrPayment.Text += "<input name=v_md5info value='" + md5str2 + "' type=hidden>";
									ltrPayment.Text += "<input name=v_rcvname value='" + order.ReceiverName.Replace("'","＇") + "' type=hidden />";
									ltrPayment.Text += "<input name=v_rcvaddr value='" + order.ReceiverAddress.Replace("'","＇") + "' type=hidden />";
									ltrPayment.Text += "<input name=v_rcvtel value='" + order.ReceiverPhone.Replace("'","＇")+ "' type=hidden />"; 	//送货电话
									ltrPayment.Text += "<input name=v_rcvpost value='" + order.ReceiverPostalcode+ "' type=hidden />";  							 	//送货邮编
									ltrPayment.Text += "<input name=v_rcvemail value='" + order.ReceiverEmail + "' type=hidden>";
									ltrPayment.Text += "</form>";
              						break;
								// PayPal-style form: amount excludes shipping, which is sent
								// separately in the shipping field. For example, TotalPrice 120,
								// AdvancePayment 20 and ShipPrice 10 give amount "90.00" and
								// shipping "10.00".
								case 4:
                                    string order_amount4 = string.Format("{0:f}", order.TotalPrice - order.AdvancePayment - order.ShipPrice);
									ltrPayment.Text = "<form id=frmPay name=frmPay action=https://www.paypal.com/cgi-bin/webscr method=POST>";
									ltrPayment.Text += "<input type=hidden name=cmd value=_xclick>";
									ltrPayment.Text += "<input type=hidden name=business value=" + payment.UserID.Split('|')[0].ToString() + ">";
									ltrPayment.Text += "<input type=hidden name=currency_code value=" + lbHidden.Text.Trim() + ">";
									ltrPayment.Text += "<input type=hidden name=item_name value=orderNo:" + order.OrderNo + ">";			
									ltrPayment.Text += "<input type=hidden name=quantity value=1>";		
									ltrPayment.Text += "<input type=hidden name=amount value=" + order_amount4 + ">";		
									ltrPayment.Text += "<input type=hidden name=return value=http://" + Request.Url.ToString().Replace("http://", "").Split('/')[0].ToString() +"/OrderComplete.aspx?orderID="+order.OrderID+">";
									// The cancel page is Default.aspx when config.html is empty,
									// and Index.html otherwise.
									ltrPayment.Text += "<input type=hidden name=cancel_return value=http://" + Request.Url.ToString().Replace("http://", "").Split('/')[0].ToString() + (config.html == "" ? "/Default.aspx>" : "/Index.html>");
									ltrPayment.Text += "<input type=hidden name=first_name value=" + order.BuyerName + ">";
									ltrPayment.Text += "<input type=hidden name=address1 value=" + order.BuyerAddress + ">";
									ltrPayment.Text += "<input type=hidden name=shipping value=" + string.Format("{0:f}", order.ShipPrice) + ">";
									ltrPayment.Text += "</form>";
              						break;
								// Same signing and order-number scheme as case 3, but it posts to
								// a bank-selection URL and adds bankid and v_language fields in
								// place of the receiver fields.
								case 6:
									Mer_id = payment.UserID.Split('|')[0].ToString();
									Ord_Time = DateTime.Now;
									Ord_Year = Ord_Time.ToString("yyyyMMdd",System.Globalization.DateTimeFormatInfo.InvariantInfo);
									Ord_Time2 = Ord_Time.ToString("HHmmss",System.Globalization.DateTimeFormatInfo.InvariantInfo);
									Ord_numb = Ord_Year + "-" + Mer_id + "-"+ Ord_Time2;
									Returnurl = "http://" + Request.Url.ToString().Replace("http://", "").Split('/')[0].ToString() +"/ChinaBankReceive.aspx?OrderID="+order.OrderID.ToString();		
								    order_amount = string.Format("{0:f}", order.TotalPrice - order.AdvancePayment);
									order_curncy = "0";
									md5str = order_amount +order_curncy+ Ord_numb + Mer_id + Returnurl +payment.PrivateKey;
									md5str2 =global::cn.com.chinabank.CBSecurity.MD5Util.getMD5(md5str).ToUpper();
									
									ltrPayment.Text = "<form id=frmPay name=frmPay method=post action=https://pay.chinabank.com.cn/select_bank>";
									ltrPayment.Text += "<input name=v_mid value='" + Mer_id + "' type=hidden>";
									ltrPayment.Text += "<input name=v_oid value='" + Ord_numb+ "' type=hidden>";			
									ltrPayment.Text += "<input name=v_amount value='" + order_amount + "' type=hidden>";		
									ltrPayment.Text += "<input name=v_moneytype value='0' type=hidden>";		
									ltrPayment.Text += "<input name=v_url value='" + Returnurl + "' type=hidden>";
									ltrPayment.Text += "<input name=remark1 value='UserID:"+order.MemberID.ToString()+",OrderID:"+ order.OrderID.ToString() +"' type=hidden>";
									ltrPayment.Text += "<input name=v_md5info value='" + md5str2 + "' type=hidden>";
									ltrPayment.Text += "<input name=bankid value='3D' type=hidden>";
									ltrPayment.Text += "<input name=v_language value='EN' type=hidden>";
									ltrPayment.Text += "</form>";
              						break;
								// Posts to a different gateway. The amount is the remaining
								// balance, the return page is BillReceive.aspx under ShopFolder,
								// and the buyer's e-mail is sent as pemail.
								case 7:
									Mer_id = payment.UserID.Split('|')[0].ToString();
									string mercspkey = payment.PrivateKey;
		
									string orderno = order.OrderNo;
									string amount = string.Format("{0:f}", order.TotalPrice - order.AdvancePayment);
									string currency = "1";
									string language = "2";
									string ReturnUrl= "http://" + Request.Url.ToString().Replace("http://", "").Split('/')[0].ToString()+"/"+System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"]+"BillReceive.aspx"; 
									// The buyer name is URL-encoded using the GB2312 code page,
									// not UTF-8.
									string pname = System.Web.HttpUtility.UrlEncode(order.BuyerName,System.Text.Encoding.GetEncoding("GB2312"));
									string commodity_info = "";
									string merchant_param = "";
									string pemail= order.BuyerEmail ;
									string ptel = "";
									
									// The mac is built from a query-style string, merchant_id,
									// orderid, amount, merchant_url and merchant_key in that
									// order, then MD5-hashed and uppercased on the next line.
									string MD5src =	"merchant_id="+Mer_id+"&orderid="+orderno+"&amount="+amount+"&merchant_url="+ReturnUrl+"&merchant_key="+mercspkey;
										
									string str = System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(MD5src,"MD5").ToUpper(); 
										
									ltrPayment.Text = "<form id=frmPay name=frmPay method=post action=https://www.99bill.com/webapp/receiveMerchantInfoAction.do>";
									ltrPayment.Text += "<input name=merchant_id value='" + Mer_id + "' type=hidden>";
									ltrPayment.Text += "<input name=orderid value='" +orderno + "' type=hidden>";			
									ltrPayment.Text += "<input name=amount value='" + amount + "' type=hidden>";		
									ltrPayment.Text += "<input name=currency  value='" + currency + "' type=hidden>";		
									ltrPayment.Text += "<input name=isSupportDES value='" + language + "' type=hidden>";
									ltrPayment.Text += "<input name=mac value='" +str + "' type=hidden>";
									ltrPayment.Text += "<input name=merchant_url value='" + ReturnUrl + "' type=hidden>";
									ltrPayment.Text += "<input name=pname value='" + pname + "' type=hidden>";
									ltrPayment.Text += "<input name=commodity_info value='" + commodity_info + "' type=hidden>";
									ltrPayment.Text += "<input name=merchant_param value='" + merchant_param + "' type=hidden>";
									ltrPayment.Text += "<input name=pemail value='" + pemail + "' type=hidden>";
									ltrPayment.Text += "<input name=pid value='" + ptel + "' type=hidden>";
									ltrPayment.Text += "</form>";
              						break;
								// p2_Order is left empty and the order number goes in p5_Pid. The
								// callback URL carries the OrderID so the callback page can find
								// the order.
								case 8:
									string p1_MerId=payment.UserID.Split('|')[0].ToString() ;
									string merchantKey= payment.PrivateKey;

									string p2_Order = "";
									string p3_Amt= string.Format("{0:f}",order.TotalPrice-order.AdvancePayment);
									
									string p4_Cur= "CNY";	
									string p5_Pid = order.OrderNo;	
									string p6_Pcat = "";									
									string p7_Pdesc = "";
									string p8_Url = "http://" + Request.Url.ToString().Replace("http://", "").Split('/')[0].ToString()+"/"+"CallbackYeepay.aspx?OrderID="+order.OrderID.ToString();
			
									string p9_SAF = "0";
									string pa_MP = "";
									
									// The whole form, including signing with merchantKey, is
									// produced by com.yeepay.Buy.CreateForm, with frmPay passed as
									// the form name.
									ltrPayment.Text =  com.yeepay.Buy.CreateForm(p1_MerId,p2_Order,p3_Amt,p4_Cur,p5_Pid,p6_Pcat,p7_Pdesc,  
										p8_Url,p9_SAF,pa_MP,merchantKey,"",
										"frmPay");
              						break;
								case 9:
      							{
									string mer_code=payment.UserID.Split('|')[0].ToString() ;
									string mer_certificate= payment.PrivateKey;
									string billno = order.OrderNo;
									string billamount = string.Format("{0:f}", order.TotalPrice - order.AdvancePayment);
									Returnurl = "http://" + Request.Url.ToString().Replace("http://", "").Split('/')[0].ToString() +"/"+System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"]+"OrderReturnBy.aspx";		
									string date = DateTime.Now.ToString("yyyyMMdd");
									
									// The signature is the lowercase MD5 of merchant code, bill
									// number, amount and certificate, joined without separators;
									// the Date field is not part of it.
									string src =  mer_code+ billno + billamount  + mer_certificate;
								
									string signature = System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(src,"MD5").ToLower(); 
								
									ltrPayment.Text = "<form id=frmPay name=frmPay action=http://express.ips.com.cn/pay/payment.asp  METHOD=POST> ";
									ltrPayment.Text += "<input name=Merchant  value='" + mer_code + "' type=hidden>";
									ltrPayment.Text += "<input name=BillNo  value='" + billno + "' type=hidden>";
									ltrPayment.Text += "<input name=Amount value='" + billamount + "' type=hidden>";
									ltrPayment.Text += "<input name=Date value='" + date + "' type=hidden>";
									ltrPayment.Text += "<input name=Remark value='' type=hidden>";
									ltrPayment.Text += "<input name=BackUrl value='" + Returnurl + "' type=hidden>";
									ltrPayment.Text += "<input name=Sign value='" + signature + "' type=hidden>";

									// The bank radio list is added only while the order is unpaid,
									// so a paid order posts without any PayBank value.
									if (order.PayStatus <= 0)
									{
										//尽快付款提示页面
										ltrPayment.Text += "<table width=450 border=1 bgColor=#bfe8f9 align=center cellpadding=0 cellspacing=0 bordercolor=#ff9966>";
										ltrPayment.Text += "<tr><td width=175 height=25 valign=bottom></td><td width=175 height=25 valign=bottom><span class=fount style='color: #ff3333;'><input type=radio name=PayBank value=00018 checked> 中国工商银行 </span></td>";
										ltrPayment.Text += "<td width=175 valign=bottom><span class=fount style='color: #ff3333;'><input type=radio name=PayBank value=00021> 招商银行 </span></td></tr>";
										ltrPayment.Text += "<tr><td width=125 height=25 valign=bottom></td> <td height=25 valign=bottom><span class=fount style='color: #ff3333;'> <input type=radio name=PayBank value=00003> 中国建设银行 </span></td>";
										ltrPayment.Text += "<td valign=bottom><span class=fount style='color: #ff3333;'> <input type=radio name=PayBank value=00017> 中国农业银行 </span></td></tr>";
										ltrPayment.Text += "<tr><td width=125 height=25 valign=bottom></td><td height=25 valign=bottom><span class=fount style='color: #ff3333;'>  <input type=radio name=PayBank value=00013> 民生银行</span></td>";
										ltrPayment.Text += "<td valign=bottom><span class=fount style='color: #ff3333;'><input type=radio name=PayBank value=00030> 光大银行</span></td></tr>";
										ltrPayment.Text += "<tr><td width=125 height=25 valign=bottom></td> <td height=25 valign=bottom><span class=fount style='color: #ff3333;'> <input type=radio name=PayBank value=00016> 兴业银行</span></td>";
										ltrPayment.Text += "<td height=25 valign=bottom><span class=fount style='color: #ff3333;'> <input type=radio name=PayBank value=00111> 中国银行 </span></td></tr>";
										ltrPayment.Text += "<tr><td width=125 height=25 valign=bottom style='color: #ff3333;' bordercolor=#bfe8f9>所用支付银行</td><td height=25 valign=bottom><span class=fount style='color: #ff3333;'><input type=radio name=PayBank value=00211> 交通银行</span></td>";
										ltrPayment.Text += "<td valign=bottom><span class=fount style='color: #ff3333;'> <input type=radio name=PayBank value=00311> 交通银行上海 </span></td></tr>";
										ltrPayment.Text += "<tr><td width=125 height=25 valign=bottom></td><td height=25 valign=bottom><span class=fount style='color: #ff3333;'><input type=radio name=PayBank value=00411> 广东发展银行 </span></td>";
										ltrPayment.Text += "<td valign=bottom><span class=fount style='color: #ff3333;'> <input type=radio name=PayBank value=00023>深圳发展银行</span></td></tr>";
										ltrPayment.Text += "<tr><td width=125 height=25 valign=bottom></td> <td height=25 valign=bottom><span class=fount style='color: #ff3333;'> <input type=radio name=PayBank value=00032>浦东发展银行 </span></td>";
										ltrPayment.Text += "<td valign=bottom><span class=fount style='color: #ff3333;'> <input type=radio name=PayBank value=00511>中信实业银行 </span></td></tr>";
										ltrPayment.Text += "<tr><td width=125 height=25 valign=bottom></td> <td height=25 valign=bottom><span class=fount style='color: #ff3333;'><input type=radio name=PayBank value=00611>广州商业银行 </span></td>";
										ltrPayment.Text += "<td valign=bottom><span class=fount style='color: #ff3333;'> <input type=radio name=PayBank value=00711>邮政储蓄</span></td></tr>";
										ltrPayment.Text += "<tr><td width=125 height=25 valign=bottom></td><td valign=bottom><span class=fount style='color: #ff3333;'><input type=radio name=PayBank value=00811>华夏银行</span></td>";
										ltrPayment.Text += "<td width=100 height=25 valign=bottom style=color: #bfe8f9;>结束</td></tr> </table>";
										//尽快付款提示页面END
									}
 
									ltrPayment.Text += "</form>";
                                    break;
      							}
								// Amounts are sent in the smallest currency unit: "12.50" is
								// parsed to 12.5, multiplied by 100 and parsed back as the long
								// 1250. OrderNo must be numeric, because long.Parse throws
								// otherwise.
								case 10:
									tenpaymd5.Md5Pay rl = new tenpaymd5.Md5Pay();
									rl.userID = payment.UserID.Split('|')[0].ToString();
									rl.Key = payment.PrivateKey;
									rl.Desc = "订单："+ order.OrderNo+"的费用";
									rl.Date = DateTime.Now.ToString("yyyyMMdd");
									rl.Sp_billno = long.Parse(order.OrderNo);
									string sTotal_fee = string.Format("{0:f}", order.TotalPrice - order.AdvancePayment);
									double Total_fee = System.Convert.ToDouble(sTotal_fee) * 100 ;
									long itotal_fee = long.Parse(Total_fee.ToString());
									rl.Total_fee = itotal_fee;
									rl.Attach = "订单："+ order.OrderNo +"的费用";
									rl.ReturnURL = "http://" + Request.Url.ToString().Replace("http://", "").Split('/')[0].ToString()+"/"+System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"]+"PayResult.aspx";

									string megstring="";
									
									// The form is written only if GetPayUrl succeeds, and the URL
									// it returns through megstring becomes the action.
									if(rl.GetPayUrl(out megstring))
									{
										ltrPayment.Text = "<form id=frmPay name=frmPay method=post action=" + megstring + "></form>";
									}
                                    break;
								// Uses the create_flower_direct_pay_by_user service with a fixed
								// discount "15" through Utility.AliPayFlower. Like cases 15 and
								// 16, it charges the full TotalPrice.
								case 11:
									gateway = "https://www.alipay.com/cooperate/gateway.do?";
									service = "create_flower_direct_pay_by_user";
									partner = payment.UserID.Split('|')[1].ToString();
									sign_type = "MD5";
									discount = "15";
									out_trade_no = order.OrderNo.ToString();
									_Subject = "订单："+ order.OrderNo + "的费用";  
									_Body = "订单："+ order.OrderNo+ "的费用";
									_Total_Fee = order.TotalPrice.ToString("0.00");
									show_url = "http://" + Request.Url.ToString().Replace("http://", "").Split('/')[0].ToString() 
										+ "/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"];
									seller_email = payment.UserID.Split('|')[0].ToString();
									key = payment.PrivateKey;
									return_url = "http://" + Request.Url.ToString().Replace("http://", "").Split('/')[0].ToString() 
										+ "/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] 
										+ "Alipay_Return.aspx";
									notify_url = "http://" + Request.Url.ToString().Replace("http://", "").Split('/')[0].ToString()
										+ "/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] 
										+ "Alipay_Notify.aspx";

									Utility.AliPayFlower af = new Utility.AliPayFlower();
									string _url2 = af.CreatUrl(gateway,service,partner,sign_type,out_trade_no,_Subject,_Body,discount,_Total_Fee,show_url,seller_email,
										key,return_url,notify_url);
									ltrPayment.Text = "<form id=frmPay name=frmPay method=post action=" + _url2 + "></form>";
									break;
								// Price, total fee and trade price all use the same value, the
								// remaining balance scaled by 100 to an int. The shipping method's
								// name comes from GetShippingName.
								case 12:
									tenpaymd5_med.Md5Pay_med tenmd5med = new tenpaymd5_med.Md5Pay_med();

									string meg_strmed = string.Format("{0:f}", order.TotalPrice - order.AdvancePayment);

									double Total_fee2med = System.Convert.ToDouble(meg_strmed) * 100 ; 

									int total_fee2med = int.Parse(Total_fee2med.ToString());

									tenmd5med.Attach="test111";
									tenmd5med.Chnid="YOUR_CHANNEL_ID";
									tenmd5med.Cmdno=12;
									tenmd5med.Encode_type=1;
									tenmd5med.Mch_desc="";
									tenmd5med.Mch_name="订单"+ order.OrderNo+"的费用";									
									tenmd5med.Mch_price=total_fee2med;
										
									tenmd5med.Mch_type=1;										
									tenmd5med.Need_buyerinfo=2;
									tenmd5med.Seller= payment.UserID.Split('|')[0].ToString();
									tenmd5med.Transport_desc=GetShippingName(order.ShippingType);
									tenmd5med.Version="2";										
									tenmd5med.Total_fee=total_fee2med;
									tenmd5med.Trade_price=total_fee2med;										
									tenmd5med.Transport_fee=0;
									tenmd5med.Mch_vno =order.OrderNo;
										
									tenmd5med.mch_Returl="http://" + Request.Url.ToString().Replace("http://", "").Split('/')[0].ToString()+"/"+System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"]+"PayResult.aspx";
		
									string messg="";
										
									string textmsg = "<script language='javascript'>";

									textmsg += "function tiao() {";
									textmsg += "window.location.href='";
									// On success, the button calls tiao(), which navigates to the
									// URL returned in messg; the script is registered as a startup
									// script under the key "tiao". On failure, ltrPayment is left
									// empty.
									if (!tenmd5med.GetPayUrl(out messg))	
									{
									}else{
										flag = true;
										ltrPayment.Text ="<input type='button' class='payonline' value='" + GetResourceString("OrderPayOnline") + "' onclick='tiao()'/>";
										textmsg +=messg;
										textmsg +="';}" ;									
										textmsg +="</script>";
										RegisterStartupScript("tiao",textmsg);
									}
                                    break;

                                // The signature here is the lowercase MD5 of bill number, amount,
                                // date, the literal "RMB" and the certificate, in that order. This
                                // differs from case 9, which signs the merchant code and omits the
                                // date.
                                case 13:
                                    //显示IPS支付接口

									string mercodeips=payment.UserID.Split('|')[0].ToString() ;
									string mercertips= payment.PrivateKey;
									string billnoips = order.OrderNo;
									string amountips = string.Format("{0:f}", order.TotalPrice - order.AdvancePayment);
									Returnurl = "http://" + Request.Url.ToString().Replace("http://", "").Split('/')[0].ToString() +"/"+
									System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"]+"IspOrderReturnBy.aspx";		
									string dateips = DateTime.Now.ToString("yyyyMMdd");
									string RMB = "RMB";
									string paytype = "01";
									string lang = "GB";
									string oterencodetype = "2";
			
									string returncodetype = "12";

									string srcips =  billnoips+ amountips + dateips + "RMB" +  mercertips;
								
									string signatureips = System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(srcips,"MD5").ToLower(); 
								
									ltrPayment.Text = "<form id='frmPay' name='frmPay' action='http://pay.ips.com.cn/ipayment.aspx'  METHOD='POST'> ";
									ltrPayment.Text += "<input name='mer_code' id='mer_code'  value='" + mercodeips + "' type='hidden'>";
									ltrPayment.Text += "<input name='BillNo' id='Billno' value='" + billnoips  + "' type='hidden'>";
									ltrPayment.Text += "<input name='Amount' id='Billno' value='" + amountips  + "' type='hidden'>";
									ltrPayment.Text += "<input name='Date' id='Date' value='" + dateips + "' type='hidden'>";
									ltrPayment.Text += "<input name='Merchanturl' id='Merchanturl' value='" + Returnurl + "' type='hidden'>";
									ltrPayment.Text += "<input name='SignMD5' id='SignMD5' value='" + signatureips + "' type='hidden'>";
									ltrPayment.Text += "<input name='Currency_Type' id='Currency_Type' value='" + RMB+ "' type='hidden'>";
									ltrPayment.Text += "<input name='Gateway_Type' id='Gateway_Type' value='" +paytype +"' type='hidden'>";
									ltrPayment.Text += "<input name='Lang' id='Lang' value='" +lang  + "' type='hidden'>";
								    ltrPayment.Text += "<input name='OrderEncodeType' id='OrderEncodeType' value='" + oterencodetype + "' type='hidden'>";
									ltrPayment.Text += "<input name='RetEncodeType' id='RetEncodeType' value='" + returncodetype + "' type='hidden'>";
									ltrPayment.Text += "</form>";
              						break;
							}
						
					}
            }
		}
		
		/// <summary>
		/// Looks up a product by its numeric ID string and returns its product number; a
		/// non-numeric id throws in int.Parse.
		/// </summary>
		public string GetProductNo(string id) 
		{
			Utility.ProductDB productDB = new Utility.ProductDB();
			Utility.ProductDetails productDetails = productDB.GetProductDetails(int.Parse(id));
			return 	productDetails.ProductNo;
		}
		
		/// <summary>
		/// Returns true only for InterfaceIDs 2, 3, 4, 6, 7, 8, 9, 10, 11, 12, 15 and 16; every
		/// other value, including 1 and 13, returns false.
		/// </summary>
		public bool Getbool(int i) 
		{
			bool vi=false;
			switch(i) 
			{
				case 2:
					vi=true;
					break;
				case 3:
					vi=true;
					break;
				case 4:
					vi=true;
					break;
				case 6:
					vi=true;
					break;
				case 7:
					vi=true;
					break;
				case 8:
					vi=true;
					break;
				case 9:
					vi=true;
					break;
				case 10:
					vi=true;
					break;
				case 11:
					vi=true;
					break;
				case 12:
					vi=true;
					break;
				case 15:
					vi=true;
					break;
				case 16:
					vi=true;
					break;
			}
			return vi;
		}
		
		/// <summary>
		/// All display strings on the page go through this wrapper around WebUtils.GetString.
		/// </summary>
		public string GetResourceString(string str)
		{
			return WebUtils.GetString(str);
		}
		
		/// <summary>
		/// Builds HTML for the option items of one order line. It reads column 4 as the item name
		/// and column 5 as an extra price. A price of 0 adds nothing, and any other price adds the
		/// CheckOut_AddPay text and the amount in brackets. For example, rows ("Red", 0) and
		/// ("Large", 5.00) give "Red&lt;br&gt;" followed by "Large(…5.00 )&lt;br&gt;".
		/// </summary>
		public string GetItemNames(string orderProductID) 
		{
			string itemNames= "";
			Utility.OrderDB orderDB = new Utility.OrderDB();
			SqlDataReader dr= orderDB.GetOrderProductItems(int.Parse(orderProductID));
			// With no rows the result stays the empty string, with no font tag.
			if(dr.HasRows) 
			{
				itemNames = "<font color=blue>";
				while(dr.Read()) itemNames += dr.GetString(4) + (dr.GetDecimal(5)==0 ? "" : "(" + GetResourceString("CheckOut_AddPay") + dr.GetDecimal(5).ToString() + " )") + "<br>";
			}
			// Closed on both paths so the reader's connection is released.
			dr.Close();
			return itemNames;
		}
		
		/// <summary>
		/// Returns the member's name from a fresh MemberDB lookup on every call.
		/// </summary>
		public string GetMemberName(int memberID)
		{
			Utility.MemberDB memberDB = new Utility.MemberDB();
			Utility.MemberDetails memberDetails = memberDB.GetMemberDetails(memberID);
			return memberDetails.Name;
		}
		
		/// <summary>
		/// Also used by case 12 in Page_Load to describe transport.
		/// </summary>
		public string GetShippingName(int shippingID)
		{
			Utility.ShippingDB shippingDB = new Utility.ShippingDB();
			Utility.ShippingDetails shippingDetails = shippingDB.GetShippingDetails(shippingID);
			return shippingDetails.Name;
		}
		
		/// <summary>
		/// A paymentID of 0 stands for advance payment and returns its resource text without a
		/// database lookup; any other ID returns the stored payment name.
		/// </summary>
		public string GetPaymentName(int paymentID)
		{
			Utility.PaymentDB paymentDB = new Utility.PaymentDB();
			string retStr = "";
			if(paymentID == 0) retStr = GetResourceString("AdvancePayment");
			else
			{
				Utility.PaymentDetails paymentDetails = paymentDB.GetPaymentDetails(paymentID);
				retStr = paymentDetails.Name;
			}
			return retStr;
		}
		
		/// <summary>
		/// Only the exact string "1" maps to Yes; anything else, including null, maps to No.
		/// </summary>
		public string GetIsDiscount(string isDiscount)
		{
			if(isDiscount == "1") return GetResourceString("Yes");
			else return GetResourceString("No");
		}
		
		/// <summary>
		/// Same remaining-balance figure that most gateway cases charge, formatted with two
		/// decimals, for example 120.00 − 20.00 gives "100.00".
		/// </summary>
		public string GetPay()
		{
			decimal TotalFee = order.TotalPrice - order.AdvancePayment;
			return string.Format("{0:f}", TotalFee);
		}
		
		#region Web 窗体设计器生成的代码
		/// <summary>
		/// InitializeComponent attaches Page_Load to the Load event; without it, Page_Load never
		/// runs.
		/// </summary>
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
			// Base initialisation runs after the handler is attached, so the Load subscription is
			// already in place when the page proceeds.
			base.OnInit(e);
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
    }
}
