/*
 * Shows a signed-in member one of their orders and prepares the online payment for it. On the
 * first request, Page_Load checks that the OrderID in the query string belongs to the current
 * member, binds the order's items, builds a bracketed status line, then looks up the order's
 * payment method. The payment method's InterfaceID selects one branch, which builds a gateway
 * request: a hidden form in ltrPayment, or, for one branch, a button in ltrPayment1 plus a startup
 * script. Each branch reads payment.UserID as '|'-separated account values and payment.PrivateKey
 * as the signing key. The public fields and helper methods hold and format per-order and per-row
 * values. SubmitBtn_Click handles the PayPal cart button on postback and reloads the order itself,
 * because Page_Load skips all loading on postbacks.
 */
using System;
using System.Text;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Security.Cryptography;

using PayPal.Web.Controls;
using com.yeepay;
using cn.com.chinabank.CBSecurity;

using Discuz.Config;
using Discuz.Entity;
using Discuz.Forum;
using Discuz.Common;

namespace MeltaRo.WebUI
{
    public partial class CheckoutSucc : System.Web.UI.Page
    {
        /// <summary>
        /// Holds the order being shown. Page_Load fills it on the first request and SubmitBtn_Click
        /// fills it on postback; until then it is a freshly constructed OrderDetails, so GetPay and
        /// the markup read default values.
        /// </summary>
        public MeltaRo.Utility.OrderDetails order = new MeltaRo.Utility.OrderDetails();
        /// <summary>
        /// Holds the system configuration, which is loaded only inside the first-request branch of
        /// Page_Load.
        /// </summary>
        public MeltaRo.Utility.ConfigDetails config = new MeltaRo.Utility.ConfigDetails();
        /// <summary>
        /// Receives one bracketed label per order state, appended in a fixed order; a cancelled
        /// order replaces the whole text.
        /// </summary>
        public string orderStatus = "";
        /// <summary>
        /// Set to "none" only when the payment interface is 1; every other path leaves it empty.
        /// </summary>
        public string payOnline = "";

        /// <summary>
        /// Bound to a data reader in Page_Load. The reader is closed straight after DataBind, so
        /// rows are only available while binding runs.
        /// </summary>
        protected System.Web.UI.WebControls.Repeater rptOrderItems;
        /// <summary>
        /// Receives the generated payment form HTML in every gateway branch except interface 1,
        /// which writes nothing, and interface 12, which writes to ltrPayment1 instead.
        /// </summary>
        protected System.Web.UI.WebControls.Literal ltrPayment;
        //MD5
        protected System.Web.UI.WebControls.Literal ltrPayment1;
        /// <summary>
        /// Its Click event is wired to SubmitBtn_Click in InitializeComponent.
        /// </summary>
        protected PayPal.Web.Controls.UploadCompleteCartButton UploadCompleteCartButton1;
        /// <summary>
        /// Its trimmed text becomes the PayPal currency_code in the interface 4 branch.
        /// </summary>
        protected System.Web.UI.WebControls.Label lbHidden;

        private MeltaRo.Utility.PaymentDB paymentDB = new MeltaRo.Utility.PaymentDB();
        public MeltaRo.Utility.PaymentDetails payment = new MeltaRo.Utility.PaymentDetails();
        /// <summary>
        /// Set to true only when the interface 12 branch obtains a payment URL; read back through
        /// IsMd5Pay_med.
        /// </summary>
        private bool flag = false;

        /// <summary>
        /// Does all of its work on the first request, and only when a signed-in member asks for an
        /// OrderID they own. In every other case the page renders with empty payment literals.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {
            // Postbacks skip everything below, so the PayPal button handler cannot rely on values
            // set here.
            if (!Page.IsPostBack)
            {

                MeltaRo.Utility.ConfigDB config_db = new MeltaRo.Utility.ConfigDB();
                config = config_db.GetSystemConfig();

                // For an anonymous visitor, this writes a message and a close-window script into
                // the response and then does nothing more; the page itself still renders.
                if (WebUtils.CurrentUser == null)
                {
                    //未登录用户 转向登录页面
                    Response.Write(WebUtils.ShowMsg(GetResourceString("MsgPleaseSignInFirst")));
                    Response.Write(WebUtils.CloseWindow());
                }
                else
                {
                    // Without an OrderID parameter, nothing is loaded and no message is shown.
                    if (Request.QueryString["OrderID"] != null)
                    {
                        MeltaRo.Utility.OrderDB orderDB = new MeltaRo.Utility.OrderDB();

                        // A non-numeric OrderID makes int.Parse throw here, before any order
                        // lookup.
                        int orderId = int.Parse(Request.QueryString["OrderID"]);

                        order = orderDB.GetOrderDetails(orderId);

                        // The order is shown only when its MemberID equals the signed-in member's.
                        // Otherwise the same sign-in message is written as for an anonymous
                        // visitor.
                        if (order.MemberID != WebUtils.CurrentUser.MemberID)
                        {
                            //不是订单 转向提示页面
                            Response.Write(WebUtils.ShowMsg(GetResourceString("MsgPleaseSignInFirst")));
                            Response.Write(WebUtils.CloseWindow());
                        }
                        else
                        {
                            System.Data.SqlClient.SqlDataReader orderItems = orderDB.GetOrderItems(orderId);
                            rptOrderItems.DataSource = orderItems;
                            rptOrderItems.DataBind();
                            // The reader is closed as soon as the repeater has read its rows.
                            orderItems.Close();

                            //订单状态
                            orderStatus += order.IsConfirmed ? "[" + GetResourceString("OrderConfirmed") + "]" : "[" + GetResourceString("OrderNotConfirmed") + "]";
                            // For example, an order that is confirmed but unpaid, unshipped and
                            // unfinished yields four labels in the order confirmed, paid, shipped,
                            // finished. PayStatus and ShippingStatus count as done for any value
                            // above zero.
                            orderStatus += order.PayStatus > 0 ? "[" + GetResourceString("OrderPayed") + "]" : "[" + GetResourceString("OrderNotPayed") + "]";
                            orderStatus += order.ShippingStatus > 0 ? "[" + GetResourceString("OrderShipped") + "]" : "[" + GetResourceString("OrderNotShipped") + "]";
                            orderStatus += order.IsFinished ? "[" + GetResourceString("OrderFinished") + "]" : "[" + GetResourceString("OrderNotFinished") + "]";
                            // Cancellation overrides the four labels above with a single cancelled
                            // label.
                            if (order.IsCancelled) orderStatus = "[" + GetResourceString("OrderCancelled") + "]";


                            /************************************************************************/
                            //在线支付
                            #region
                            String s = "";
                            // The order's PaymentType selects the payment details, and their
                            // InterfaceID selects the branch below. An InterfaceID that matches no
                            // case leaves both payment literals empty.
                            payment = paymentDB.GetPaymentDetails(order.PaymentType);

                            switch (payment.InterfaceID)
                            {
                                //无支付接口(其他等待支付)
                                case 1:
                                    payOnline = "none";
                                    break;

                                // This Alipay branch charges the full TotalPrice, like branches 16
                                // and 11; the other gateways charge TotalPrice minus
                                // AdvancePayment.
                                case 15://支付宝即时到帐MD5 Alipay_Original
                                    #region 支付宝即时到帐MD5 Alipay_Original

                                    string OutTradeNo1 = order.OrderNo.ToString();
                                    //请与贵网站订单系统中的唯一订单号匹配
                                    string Sendurl1 = "https://www.alipay.com/cooperate/gateway.do?";
                                    string Service1 = "trade_create_by_buyer";
                                    // UserID must contain a '|' with the Alipay partner value
                                    // after it; if there is no second part, indexing [1] throws.
                                    string Partner1 = payment.UserID.Split('|')[1].ToString(); //支付宝合作伙伴身份
                                    string Inputcharset1 = "MD5";
                                    string notifyUrl1 = "http://"+Request.Url.Authority + "/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"];
                                    string Subject1 = "订单：" + order.OrderNo + "的费用"; //商品名称不能为空
                                    string body1 = "订单：" + order.OrderNo + "的费用"; //商品描述可以填写和商品名称相同的内容 不能为空
                                    string PaymentType1 = "1"; //支付类型 1.商品购买
                                    // The "0.00" format always gives two decimals; for example
                                    // 123.4 becomes "123.40".
                                    string Price1 = order.TotalPrice.ToString("0.00"); // 商品单价
                                    string needBuyerInfo1 = "1";//是否需要买家填写物理地址 0.不需要买家填写物理地址 1.买家填写物理地址

                                    string SellerEmail1 = payment.UserID.Split('|')[0].ToString(); //收款支付宝
                                    string key1 = payment.PrivateKey;  //来自支付宝的校验码
                                    string appPath1 = "http://" + Request.Url.Authority + "/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "TAlipay_Return.aspx";

                                    string notifyReturnUrl1 = "http://" + Request.Url.Authority + "/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "TAlipay_Notify.aspx";

                                    MeltaRo.Utility.AliPayOnline alipay1 = new MeltaRo.Utility.AliPayOnline();
                                    // AliPayOnline.CreatUrl takes its values by position, so the
                                    // argument order, including the fixed literals, decides which
                                    // value lands in which request parameter.
                                    string sParaTemp1 = alipay1.CreatUrl(Sendurl1, Service1, Partner1, Inputcharset1, OutTradeNo1, Subject1, body1, PaymentType1, Price1, notifyUrl1, SellerEmail1, key1, appPath1, "utf-8", notifyReturnUrl1, "POST", "0", "BUYER_PAY", "EXPRESS", "0", "BUYER_PAY", needBuyerInfo1);
                                    // All request parameters travel in the action URL; the form
                                    // has no fields, opens a new window and is given the id
                                    // frmPay.
                                    ltrPayment.Text = "<form id=frmPay name=frmPay method=post action=" + sParaTemp1 + " target='_blank'>" +
                                        "</form>";

                                    #endregion
                                    break;

                                // Alipay escrow branch: it passes the shop folder root as
                                // appPath11 and sends the full TotalPrice, with no PaymentType
                                // argument.
                                case 16://支付宝担保交易MD5 Alipay_Flow
                                    #region 支付宝担保交易MD5 Alipay_Flow
                                    string OutTradeNo11 = order.OrderNo.ToString();
                                    //请与贵网站订单系统中的唯一订单号匹配
                                    string Sendurl11 = "https://www.alipay.com/cooperate/gateway.do?";
                                    string Service11 = "create_partner_trade_by_buyer";
                                    string SellerEmail11 = payment.UserID.Split('|')[0].ToString(); //收款支付宝
                                    string Inputcharset11 = "MD5";
                                    string key11 = payment.PrivateKey;  //来自支付宝的校验码
                                    string Partner11 = payment.UserID.Split('|')[1].ToString(); //支付宝合作伙伴身份
                                    string Charset11 = "utf-8";
                                    string appPath11 = "http://" + Request.Url.Authority + "/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"];

                                    string Subject11 = "订单：" + order.OrderNo + "的费用"; //商品名称 不能为空
                                    string body11 = "订单：" + order.OrderNo + "的费用"; //商品描述可以填写和商品名称相同的内容 不能为空
                                    string price11 = order.TotalPrice.ToString("0.00");
                                    string needBuyerInfo11 = "1";
                                    string ShipMode11 = "EXPRESS";
                                    // In this branch, Alipay_Return.aspx goes in notifyUrl11 and
                                    // Alipay_Notify.aspx in notifyReturnUrl11, the opposite of
                                    // branch 2's naming. Each is passed by position to CreatUrl.
                                    string notifyUrl11 = "http://" + Request.Url.Authority + "/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "Alipay_Return.aspx";
                                    string notifyReturnUrl11 = "http://" + Request.Url.Authority + "/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "Alipay_Notify.aspx";


                                    MeltaRo.Utility.AliPayOnline alipay11 = new MeltaRo.Utility.AliPayOnline();

                                    // This overload takes fewer arguments than the interface 15
                                    // call; the literals "0", "BUYER_PAY" and needBuyerInfo11 fill
                                    // its trailing positions.
                                    string sParaTemp11 = alipay11.CreatUrl(Sendurl11, Service11, Partner11, Inputcharset11, OutTradeNo11, Subject11, body11, price11, appPath11, SellerEmail11, key11, notifyUrl11, Charset11, notifyReturnUrl11, ShipMode11, "0", "BUYER_PAY", needBuyerInfo11);

                                    ltrPayment.Text = "<form id=frmPay name=frmPay method=post action=" + sParaTemp11 + " target='_blank'>" +
                                        "</form>";
                                    #endregion
                              
                                    break;

                                // Direct-pay Alipay branch using the AliPay helper. The return URL
                                // brings the buyer back to this page with the same OrderID.
                                case 2://支付宝MD5 Alipay
                                    #region 支付宝MD5 Alipay

                                    string OutTradeNo = order.OrderNo.ToString();
                                    //请与贵网站订单系统中的唯一订单号匹配
                                    string Sendurl = "https://www.alipay.com/cooperate/gateway.do?";
                                    string Service = "create_direct_pay_by_user";

                                    string SellerEmail = payment.UserID.Split('|')[0].ToString(); //收款支付宝

                                    string Inputcharset = "MD5";
                                    string key = payment.PrivateKey;  //来自支付宝的校验码
                                    string Partner = payment.UserID.Split('|')[1].ToString(); //支付宝合作伙伴身份
                                    string Charset = "utf-8";
                                    string returnUrl = "http://" + Request.Url.Authority + "/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "CheckoutSucc.aspx?OrderID=" + order.OrderID.ToString();
                                    string Subject = "订单：" + order.OrderNo + "的费用"; //商品名称 不能为空
                                    string body = "订单：" + order.OrderNo + "的费用"; //商品描述可以填写和商品名称相同的内容 不能为空
                                    // The charged amount is what remains after any advance
                                    // payment; for example 150.00 - 50.00 gives "100.00".
                                    string price = (order.TotalPrice - order.AdvancePayment).ToString("0.00"); // 商品单价
                                    string notifyUrl = "http://" + Request.Url.Authority + "/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "Alipay_Notify.aspx";
                                    string notifyReturnUrl = "http://" + Request.Url.Authority + "/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "Alipay_Return.aspx";

                                    MeltaRo.Utility.AliPay alipay = new MeltaRo.Utility.AliPay();

                                    // AliPay.CreatUrl also takes positional arguments, with
                                    // notifyReturnUrl and notifyUrl passed in that order.
                                    string sParaTemp = alipay.CreatUrl(Sendurl, Service, Partner, Inputcharset, OutTradeNo, Subject, body, price, returnUrl, SellerEmail, key, notifyReturnUrl, Charset, notifyUrl);

                                    // Before the URL goes into the unquoted action attribute, the
                                    // two fixed Chinese fragments of the subject and body are
                                    // replaced with fixed percent-encoded sequences. Any other
                                    // non-ASCII text in the URL is left as CreatUrl produced it.
                                    ltrPayment.Text = "<form id=frmPay name=frmPay method=post action=" + sParaTemp.Replace("订单：", "%e8%ae%a2%e5%8d%95%ef%bc%9a").Replace("的费用", "%e7%9a%84%e8%b4%b9%e7%94%a8") + " target='_blank'>" +
                                        "</form>";

                                    #endregion
                                    break;

                                // ChinaBank branch: the form posts the amount, currency, order
                                // number, merchant id and return URL together with an uppercase
                                // MD5 signature of those values.
                                case 3://网银支付 - 中国银行
                                    #region 网银支付 - 中国银行 网银支付 - 中国银行

                                    String key_zgyh = payment.PrivateKey;

                                    String v_oid = order.OrderNo; // 订单号     
                                    String v_mid = payment.UserID.Split('|')[0].ToString(); // 商户号     
                                    String v_url_imt = "http://" + Request.Url.Authority + "/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "ChinaBankReceive.aspx";

                                    // "{0:f}" gives two decimals using the current culture; for
                                    // example 100.5 becomes "100.50".
                                    String v_amount = String.Format("{0:f}", (order.TotalPrice - order.AdvancePayment));
                                    String v_moneytype = "0"; // 币种  RMB 人民币

                                    // The signed text joins amount, currency, order number,
                                    // merchant id, return URL and key with no separators. For
                                    // example, "100.00", "0", "A1", "M1", the URL and the key form
                                    // one string. The fields posted below must carry exactly these
                                    // values for the signature to match.
                                    string v_md5 = v_amount + v_moneytype + v_oid + v_mid + v_url_imt + key_zgyh;
                                    // MD5Util.getMD5's result is uppercased before it is sent as
                                    // v_md5info.
                                    string v_md5info = MD5Util.getMD5(v_md5).ToUpper();

                                    s = "<form id=frmPay name=frmPay method=post action=https://pay3.chinabank.com.cn/PayGate  target='_blank'>";
                                    s += "<input name=v_mid value='" + v_mid + "' type=hidden>";
                                    s += "<input name=v_oid value='" + v_oid + "' type=hidden>";
                                    s += "<input name=v_amount value='" + v_amount + "' type=hidden>";
                                    s += "<input name=v_moneytype value='" + v_moneytype + "' type=hidden>";
                                    s += "<input name=v_url value='" + v_url_imt + "' type=hidden>";
                                    // remark1 carries the member and order ids in the form
                                    // "UserID:n,OrderID:n".
                                    s += "<input name=remark1 value='UserID:" + order.MemberID + ",OrderID:" + order.OrderID + "' type=hidden>";
                                    //加密数据
                                    s += "<input name=v_md5info value='" + v_md5info + "' type=hidden>";
                                    //物流信息
                                    s += "<input name=v_rcvname value='" + HttpUtility.HtmlAttributeEncode(order.ReceiverName.Replace("'", "＇")) + "' type=hidden />";
                                    s += "<input name=v_rcvaddr value='" + HttpUtility.HtmlAttributeEncode(order.ReceiverAddress.Replace("'", "＇")) + "' type=hidden />";
                                    s += "<input name=v_rcvtel value='" + HttpUtility.HtmlAttributeEncode(order.ReceiverPhone.Replace("'", "＇")) + "' type=hidden />";
                                    s += "<input name=v_rcvpost value='" + HttpUtility.HtmlAttributeEncode(order.ReceiverPostalcode) + "' type=hidden />";
                                    s += "<input name=v_rcvemail value='" + HttpUtility.HtmlAttributeEncode(order.ReceiverEmail) + "' type=hidden>";
                                    s += "</form>";
                                    ltrPayment.Text = s;

                                    #endregion
                                    break;

                                // PayPal branch: a single-item "_xclick" payment, with shipping
                                // sent as its own field.
                                case 4: //Paypal支付
                                    #region Paypal支付
                                    // Shipping is taken out of the item amount because it is sent
                                    // separately. For example, total 120, advance 0 and shipping
                                    // 20 give amount "100.00" and shipping "20.00".
                                    String pay_paypal = String.Format("{0:f}", (order.TotalPrice - order.AdvancePayment - order.ShipPrice));

                                    s = "<form id=frmPay name=frmPay action=https://www.paypal.com/cgi-bin/webscr method=POST  target='_blank'>";
                                    s += "<input type=hidden name=cmd value=_xclick>";
                                    // The first part of UserID is used as the PayPal business
                                    // account.
                                    s += "<input type=hidden name=business value=" + payment.UserID.Split('|')[0].ToString() + ">";
                                    s += "<input type=hidden name=currency_code value=" + lbHidden.Text.Trim() + ">"; //可用参数：USD和CAD
                                    s += "<input type=hidden name=item_name value=orderNo:" + order.OrderNo + ">";
                                    s += "<input type=hidden name=quantity value=1>";
                                    s += "<input type=hidden name=amount value=" + pay_paypal + ">";
                                    // The return and cancel URLs point at the site root, not at
                                    // ShopFolder.
                                    s += "<input type=hidden name=return value=http://" + Request.Url.Authority + "/OrderComplete.aspx?orderID=" + order.OrderID + ">";
                                    s += "<input type=hidden name=cancel_return value=http://" + Request.Url.Authority + "/default.aspx>";
                                    // The buyer's name and address are put in double-quoted
                                    // attributes and attribute-encoded.
                                    s += "<input type=hidden name=first_name value=\"" + HttpUtility.HtmlAttributeEncode(order.BuyerName) + "\">";
                                    s += "<input type=hidden name=address1 value=\"" + HttpUtility.HtmlAttributeEncode(order.BuyerAddress) + "\">";
                                    s += "<input type=hidden name=shipping value=" + String.Format("{0:f}", order.ShipPrice) + ">";
                                    s += "</form>";
                                    ltrPayment.Text = s;
                                    #endregion
                                    break;

                                // Same ChinaBank request and signature as interface 3, with two
                                // extra fields, bankid "3D" and v_language "EN". Neither extra
                                // field is part of the signed text.
                                case 6: //网银支付 - 中国银行 - 3DES
                                    #region  网银支付 - 中国银行 - 3DES

                                    String key_zgyh_3des = payment.PrivateKey;

                                    String v_oid_3des = order.OrderNo; // 订单号     
                                    String v_mid_3des = payment.UserID.Split('|')[0].ToString(); // 商户号     
                                    string v_url_imt_3des = "http://" + Request.Url.Authority + "/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"]+"ChinaBankReceive.aspx";

                                    String v_amount_3des = String.Format("{0:f}", (order.TotalPrice - order.AdvancePayment));
                                    String v_moneytype_3des = "0"; // 币种  RMB 人民币

                                    // The signed text has the same layout as in interface 3:
                                    // amount, currency, order number, merchant id, URL and key.
                                    string v_md5_3des = v_amount_3des + v_moneytype_3des + v_oid_3des + v_mid_3des + v_url_imt_3des + key_zgyh_3des;
                                    string v_md5info_3des = MD5Util.getMD5(v_md5_3des).ToUpper();

                                    s = "<form id=frmPay name=frmPay method=post action=https://pay3.chinabank.com.cn/PayGate  target='_blank'>";
                                    s += "<input name=v_mid value='" + v_mid_3des + "' type=hidden>";
                                    s += "<input name=v_oid value='" + v_oid_3des + "' type=hidden>";
                                    s += "<input name=v_amount value='" + v_amount_3des + "' type=hidden>";
                                    s += "<input name=v_moneytype value='" + v_moneytype_3des + "' type=hidden>";
                                    s += "<input name=v_url value='" + v_url_imt_3des + "' type=hidden>";
                                    s += "<input name=remark1 value='UserID:" + order.MemberID + ",OrderID:" + order.OrderID + "' type=hidden>";
                                    //加密数据
                                    s += "<input name=v_md5info value='" + v_md5info_3des + "' type=hidden>";
                                    //物流信息
                                    s += "<input name=v_rcvname value='" + HttpUtility.HtmlAttributeEncode(order.ReceiverName.Replace("'", "＇")) + "' type=hidden />";
                                    s += "<input name=v_rcvaddr value='" + HttpUtility.HtmlAttributeEncode(order.ReceiverAddress.Replace("'", "＇")) + "' type=hidden />";
                                    s += "<input name=v_rcvtel value='" + HttpUtility.HtmlAttributeEncode(order.ReceiverPhone.Replace("'", "＇")) + "' type=hidden />";
                                    s += "<input name=v_rcvpost value='" + HttpUtility.HtmlAttributeEncode(order.ReceiverPostalcode) + "' type=hidden />";
                                    s += "<input name=v_rcvemail value='" + HttpUtility.HtmlAttributeEncode(order.ReceiverEmail) + "' type=hidden>";
                                    //网银渠道3DES加密
                                    s += "<input name=bankid value='3D' type=hidden>";
                                    //显示语言英文
                                    s += "<input name=v_language value='EN' type=hidden>";
                                    s += "</form>";

                                    ltrPayment.Text = s;
                                    #endregion
                                    break;

                                // 99bill branch: a signed form with the amount in the smallest
                                // currency unit and a fixed sequence of named parameters.
                                case 7: //快钱支付
                                    #region　快钱支付

                                    //商户主页面提交变量列表
                                    string inputCharset = "1";//参数字符集编码,1代表UTF-8   2代表GBK
                                    string bgUrl = "http://" + Request.Url.Authority + "/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "BillReceive.aspx";//接收支付结果通知的URL地址
                                    string version = "v2.0"; //版本号，固定值成v2.0　
                                    string language = "1"; //语言种类　取值 固定值　1　代表中文显示
                                    string signType = "1";//签名类型　取值 固定值　1　代表MD5签名
                                    string MerchantAcctId = payment.UserID.Split('|')[0].ToString();//人民币网关账号

                                    // The buyer name is URL-encoded as GB2312. That encoded text
                                    // is both signed and sent, and it is attribute-encoded again
                                    // when written into the form.
                                    string payerName = HttpUtility.UrlEncode(order.BuyerName, System.Text.Encoding.GetEncoding("GB2312"));
                                    string OutTradeNo123 = order.OrderNo;
                                    //支付金额
                                    string PayAmount = String.Format("{0:f0}", (order.TotalPrice - order.AdvancePayment) * 100);
                                    // The order's creation time, as fourteen digits from year down
                                    // to seconds.
                                    string PayTimes = order.OrderTime.ToString("yyyyMMddHHmmss");
                                    string payType = "00";//支付方式　
                                    string redoFlag = "1";//标上时效只能支持快钱帐户支付　标上非时效可以支持信用卡支付
                                    string key123 = payment.PrivateKey;


                                    MeltaRo.Utility.KuaiQianPayment bill = new MeltaRo.Utility.KuaiQianPayment();

                                    string signMsgVal = "";
                                    // Each appendParam call extends signMsgVal with one named
                                    // parameter, so the order of these calls fixes the order of
                                    // parameters in the signed text.
                                    signMsgVal = bill.appendParam(signMsgVal, "inputCharset", inputCharset);
                                    signMsgVal = bill.appendParam(signMsgVal, "bgUrl", bgUrl);
                                    signMsgVal = bill.appendParam(signMsgVal, "version", version);
                                    signMsgVal = bill.appendParam(signMsgVal, "language", language);
                                    signMsgVal = bill.appendParam(signMsgVal, "signType", signType);
                                    signMsgVal = bill.appendParam(signMsgVal, "merchantAcctId", MerchantAcctId);

                                    signMsgVal = bill.appendParam(signMsgVal, "payerName", payerName);
                                    signMsgVal = bill.appendParam(signMsgVal, "orderId", OutTradeNo123);
                                    signMsgVal = bill.appendParam(signMsgVal, "orderAmount", PayAmount);
                                    signMsgVal = bill.appendParam(signMsgVal, "orderTime", PayTimes);
                                    signMsgVal = bill.appendParam(signMsgVal, "payType", payType);
                                    signMsgVal = bill.appendParam(signMsgVal, "redoFlag", redoFlag);
                                    // The key is the last item in the signed text but is never
                                    // written into the form.
                                    signMsgVal = bill.appendParam(signMsgVal, "key", key123);
                                    // KuaiQianPayment.GetMD5 hashes the text as UTF-8, and the
                                    // result is uppercased for signMsg.
                                    string signMsg = bill.GetMD5(signMsgVal, "utf-8").ToUpper();


                                    // Unlike the other gateway forms, this one uses quoted
                                    // attributes and no target attribute.
                                    string formHtml = "<form id='frmPay' name='frmPay' method='post' action='https://www.99bill.com/gateway/recvMerchantInfoAction.htm'/>";
                                    formHtml = formHtml + "<input type='hidden' id='inputCharset' name='inputCharset' value='" + inputCharset + "'/>";
                                    formHtml = formHtml + "<input type='hidden' id='bgUrl' name='bgUrl' value='" + bgUrl + "'/>";
                                    formHtml = formHtml + "<input type='hidden' id='version' name='version' value='" + version + "'/>";
                                    formHtml = formHtml + "<input type='hidden' id='language' name='language' value='" + language + "'/>";
                                    formHtml = formHtml + "<input type='hidden' id='signType' name='signType' value='" + signType + "'/>";
                                    formHtml = formHtml + "<input type='hidden' id='signMsg' name='signMsg' value='" + signMsg + "'/>";
                                    formHtml = formHtml + "<input type='hidden' id='merchantAcctId' name='merchantAcctId' value='" + MerchantAcctId + "'/>";
                                    formHtml = formHtml + "<input type='hidden' id='payerName' name='payerName' value='" + HttpUtility.HtmlAttributeEncode(payerName) + "'/>";
                                    formHtml = formHtml + "<input type='hidden' id='orderId' name='orderId' value='" + OutTradeNo123 + "'/>";
                                    formHtml = formHtml + "<input type='hidden' id='orderAmount' name='orderAmount' value='" + PayAmount + "'/>";
                                    formHtml = formHtml + "<input type='hidden' id='orderTime' name='orderTime' value='" + PayTimes + "'/>";
                                    formHtml = formHtml + "<input type='hidden' id='payType' name='payType' value='" + payType + "'/>";
                                    formHtml = formHtml + "<input type='hidden' id='redoFlag' name='redoFlag' value='" + redoFlag + "'/>";
                                    ltrPayment.Text = formHtml;

                                    #endregion
                                    break;

                                // YeePay branch: Buy.CreateForm builds the whole form named frmPay
                                // from the parameters below.
                                case 8: //YeePay接口
                                    #region YeePay接口

                                    string p1_MerId = payment.UserID.Split('|')[0].ToString();    // 商户编号 
                                    string merchantKey = payment.PrivateKey;   //商户密钥

                                    // The order reference is sent as p5_Pid; p2_Order stays empty.
                                    string p2_Order = "";		        // 商品订单号 
                                    string p3_Amt = String.Format("{0:f}", (order.TotalPrice - order.AdvancePayment));		        // 支付金额 
                                    string p4_Cur = "CNY";     	        // 交易币种 
                                    string p5_Pid = order.OrderNo;   	// 商品编号 
                                    string p6_Pcat = "";		        // 商品种类 
                                    string p7_Pdesc = "";				// 商品描述
                                    // The callback URL sits at the site root and carries the
                                    // OrderID.
                                    string p8_Url = "http://" + Request.Url.Authority + "/CallbackYeepay.aspx?OrderID=" + order.OrderID.ToString();			         // 商户接收支付成功数据的地址，支付成功后易宝支付会向该地址发送两次成功通知。
                                    string p9_SAF = "0";                // 送货地址
                                    string pa_MP = "";                  // 扩展信息
                                    // The two card-channel names are passed as a literal argument
                                    // and the form name as the last one.
                                    String formString = Buy.CreateForm(p1_MerId, merchantKey, p2_Order, p3_Amt, p4_Cur, p5_Pid, p6_Pcat, p7_Pdesc, p8_Url, p9_SAF, pa_MP, "神州行卡,联通卡", "frmPay");
                                    ltrPayment.Text = formString;
                                    #endregion
                                    break;

                                // Tenpay branch: builds a payment URL through tenpaymd5.Md5Pay and
                                // places it in a form action.
                                case 10: //财付通支付
                                    #region  财付通支付
                                    
                                    tenpaymd5.Md5Pay md5tmp = new tenpaymd5.Md5Pay();
                                    md5tmp.userID = payment.UserID.Split('|')[0].ToString();
                                    md5tmp.Key = payment.PrivateKey;
                                    md5tmp.Desc = "订单：" + order.OrderNo + "的费用";
                                    // The bill date is the server's current date, not the order
                                    // time.
                                    md5tmp.Date = System.DateTime.Now.ToString("yyyyMMdd");
                                    // long.Parse requires OrderNo to be all digits; any other
                                    // order number throws here.
                                    md5tmp.Sp_billno = long.Parse(order.OrderNo);
                                    string tem11111 = String.Format("{0:f}", (order.TotalPrice - order.AdvancePayment));
                                    // The formatted amount is turned into the smallest currency
                                    // unit. For example "100.50" gives 10050.0, and Math.Round
                                    // removes a fractional result from the double multiply before
                                    // long.Parse reads it.
                                    double tem1111 = Convert.ToDouble(tem11111) * 100;
                                    long tenpay1 = long.Parse(Math.Round(tem1111).ToString());
                                    md5tmp.Total_fee = tenpay1;
                                    md5tmp.Attach = "订单：" + order.OrderNo + "的费用";
                                    // getRealIp supplies the buyer's IP as the request creation
                                    // IP.
                                    md5tmp.Spbill_create_ip = getRealIp();
                                    md5tmp.ReturnURL = "http://" + Request.Url.Authority + "/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "PayResult.aspx";
                                    string PayUrl = "";

                                    // If no URL can be built, Page_Load returns and ltrPayment
                                    // stays empty; no code follows the switch, so nothing else is
                                    // skipped.
                                    if (false == md5tmp.GetPayUrl(out PayUrl))
                                    {
                                        return;
                                    }
                                    else
                                    {
                                        ltrPayment.Text = "<form id=frmPay name=frmPay method=post action=" + PayUrl + "  target='_blank'>" +
                                            "</form>";
                                    }
                                      
                                    #endregion
                                    break;

                                // Alipay branch using AliPayFlower with PaymentType "15"; it
                                // charges the full TotalPrice and passes the shop folder root as
                                // notifyUrl6.
                                case 11://支付宝特价手机购物MD5
                                    #region 支付宝特价手机购物MD5
                                   
                                    string OutTradeNo6 = order.OrderNo.ToString();
                                    //请与贵网站订单系统中的唯一订单号匹配
                                    string Sendurl6 = "https://www.alipay.com/cooperate/gateway.do?";
                                    string Service6 = "create_flower_direct_pay_by_user";

                                    string Partner6 = payment.UserID.Split('|')[1].ToString(); //支付宝合作伙伴身份

                                    string Inputcharset6 = "MD5";
                                
                                    string Subject6 = "订单：" + order.OrderNo + "的费用"; //商品名称不能为空
                                    string body6 = "订单：" + order.OrderNo + "的费用"; //商品描述可以填写和商品名称相同的内容 不能为空
                                    string PaymentType6 = "15"; //支付类型
                                    string Price6 = order.TotalPrice.ToString("0.00"); // 商品单价
                                    
                                    string notifyUrl6 = "http://" + Request.Url.Authority + "/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"];
                                    
                                    string SellerEmail6 = payment.UserID.Split('|')[0].ToString(); //收款支付宝
                                    string key6 = payment.PrivateKey;  //来自支付宝的校验码
                                    string appPath6 = "http://" + Request.Url.Authority + "/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "Alipay_Return.aspx";

                                    string notifyReturnUrl6 = "http://" + Request.Url.Authority + "/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "Alipay_Notify.aspx";

                                    MeltaRo.Utility.AliPayFlower alipay6 = new MeltaRo.Utility.AliPayFlower();
                                    string sParaTemp6 = alipay6.CreatUrl(Sendurl6, Service6, Partner6, Inputcharset6, OutTradeNo6, Subject6, body6, PaymentType6, Price6, notifyUrl6, SellerEmail6, key6, appPath6, notifyReturnUrl6);
                                    ltrPayment.Text = "<form id=frmPay name=frmPay method=post action=" + sParaTemp6 + " target='_blank'>" +
                                        "</form>";

                                    #endregion
                                    break;

                                // Tenpay escrow branch: instead of a form, it writes a pay button
                                // into ltrPayment1 and registers a script that navigates to the
                                // payment URL.
                                case 12://财付通中介担保
                                    #region 财付通中介担保
                                    tenpaymd5_med.Md5Pay_med md5tmpmed = new tenpaymd5_med.Md5Pay_med();
                                    string temMed = String.Format("{0:f}", (order.TotalPrice - order.AdvancePayment));
                                    double temMedFee = Convert.ToDouble(temMed) * 100;
                                    // The amount is in the smallest currency unit, as an int; for
                                    // example "100.50" gives 10050. The same value is used for
                                    // price, total and trade price below.
                                    int tenpayMed = int.Parse(Math.Round(temMedFee).ToString());
                                    md5tmpmed.Attach = "test111";
                                    md5tmpmed.Chnid = "YOUR_TENPAY_CHNID";//商户号
                                    md5tmpmed.Cmdno = 12;
                                    md5tmpmed.Encode_type = 1;
                                    md5tmpmed.Mch_desc = "";
                                    md5tmpmed.Mch_name = "订单" + order.OrderNo + "的费用";
                                    md5tmpmed.Mch_price = tenpayMed;
                                    md5tmpmed.Mch_type = 1;
                                    md5tmpmed.Need_buyerinfo = 2;
                                    md5tmpmed.Seller = payment.UserID.Split('|')[0].ToString();
                                    // GetShippingName looks up the order's shipping method name to
                                    // use as the transport description.
                                    md5tmpmed.Transport_desc = GetShippingName(order.ShippingType);
                                    md5tmpmed.Version = "2";
                                    md5tmpmed.Total_fee = tenpayMed;
                                    md5tmpmed.Trade_price = tenpayMed;
                                    // Transport fee is zero, so the whole amount is charged as the
                                    // item price.
                                    md5tmpmed.Transport_fee = 0;
                                    md5tmpmed.Mch_vno = order.OrderNo;
                                    md5tmpmed.Key = payment.PrivateKey;
                                    md5tmpmed.mch_Returl = "http://" + Request.Url.Authority + "/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "PayResult.aspx";
                                    string medPayUrl = "";
                                    string medScript = "<script language='javascript'>";
                                    medScript += "function tiao() {";
                                    medScript += "window.location.href='";
                                    // The button, the tiao() script and flag are produced only
                                    // when GetPayUrl succeeds. On failure this branch writes
                                    // nothing and flag stays false.
                                    if (md5tmpmed.GetPayUrl(out medPayUrl))
                                    {
                                        flag = true;
                                        ltrPayment1.Text = "<input type='button' class='payonline' value='" + GetResourceString("OrderPayOnline") + "' onclick='tiao()'/>";
                                        medScript += medPayUrl;
                                        medScript += "';}";
                                        medScript += "</script>";
                                        // The script defines tiao(), which sets window.location to
                                        // the payment URL; the button's onclick calls it. The key
                                        // "tiao" registers the script once per page.
                                        RegisterStartupScript("tiao", medScript);
                                    }
                                    
                                    #endregion
                                    break;

                                // IPS branch: posts the order number, amount, date and an MD5
                                // signature to the IPS gateway.
                                case 13://IPS付款
                                    #region IPS付款
                                    string mer_code = payment.UserID.Split('|')[0].ToString();//替换成自己的ips 发的商户号
                                    String key_ips = payment.PrivateKey;
                                    string BillNo = order.OrderNo;
                                    string Amount = String.Format("{0:f}", (order.TotalPrice - order.AdvancePayment));

                                    string merchanturl = "http://" + Request.Url.Authority + "/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "IspOrderReturnBy.aspx";
                                    // Date is today's date in yyyyMMdd and is part of the signed
                                    // text.
                                    string Date = System.DateTime.Now.ToString("yyyyMMdd");
                                    string Currency_Type = "RMB";
                                    string Gateway_Type = "01";
                                    String Lang = "GB";
                                    // This Merchanturl, with a capital M, holds "2" and is sent as
                                    // OrderEncodeType. The return URL is merchanturl with a
                                    // lowercase m; the two names differ only by case.
                                    String Merchanturl = "2";
                                    String RetEncodeType = "12";

                                    // The signed text joins order number, amount, date, the
                                    // literal "RMB" and the key. For example "A1", "100.00" and a
                                    // date give "A1100.00<date>RMB" followed by the key.
                                    string MD5Src = BillNo + Amount + Date + "RMB" + key_ips;
                                    // FormsAuthentication.HashPasswordForStoringInConfigFile
                                    // returns uppercase hex MD5, which is lowercased here for
                                    // SignMD5.
                                    string SignMD5 = System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(MD5Src, "MD5").ToLower();


                                    // Like the 99bill form, this one has no target attribute.
                                    s = "<form id='frmPay' name='frmPay' action='http://pay.ips.com.cn/ipayment.aspx'  METHOD='POST'> ";
                                    s += "<input name='mer_code' id='mer_code'  value='" + mer_code + "' type='hidden'>";
                                    s += "<input name='BillNo' id='Billno' value='" + BillNo + "' type='hidden'>";
                                    s += "<input name='Amount' id='Billno' value='" + Amount + "' type='hidden'>";
                                    s += "<input name='Date' id='Date' value='" + Date + "' type='hidden'>";
                                    s += "<input name='Merchanturl' id='Merchanturl' value='" + merchanturl + "' type='hidden'>";
                                    s += "<input name='SignMD5' id='SignMD5' value='" + SignMD5 + "' type='hidden'>";
                                    s += "<input name='Currency_Type' id='Currency_Type' value='" + Currency_Type + "' type='hidden'>";
                                    s += "<input name='Gateway_Type' id='Gateway_Type' value='" + Gateway_Type + "' type='hidden'>";
                                    s += "<input name='Lang' id='Lang' value='" + Lang + "' type='hidden'>";
                                    s += "<input name='OrderEncodeType' id='OrderEncodeType' value='" + Merchanturl + "' type='hidden'>";
                                    s += "<input name='RetEncodeType' id='RetEncodeType' value='" + RetEncodeType + "' type='hidden'>";
                                    s += "</form>";

                                    ltrPayment.Text = s;

                                    #endregion
                                    break;
                            }
                            #endregion
                        }

                    }
                }
            }
        }

        //运送方式
        public string bShow(object lee)
        {
            // Delegates the shipping-method formatting to WebUtils.bShow.
            return WebUtils.bShow(lee);
        }

        public bool IsMd5Pay_med()
        {
            // True only if the interface 12 branch obtained a payment URL during this request.
            return flag;
        }

        //资源文件
        public string GetResourceString(string str)
        {
            // All labels on this page come from WebUtils.GetString using these resource keys.
            return WebUtils.GetString(str);
        }

        //获取物品附件名称
        public string GetItemNames(string orderProductID)
        {
            // Returns an empty string when the order product has no attached items.
            string rtn = "";
            MeltaRo.Utility.OrderDB orderDB = new MeltaRo.Utility.OrderDB();
            // int.Parse throws if the order product id is not numeric.
            System.Data.SqlClient.SqlDataReader dr = orderDB.GetOrderProductItems(int.Parse(orderProductID));
            if (dr.HasRows)
            {
                rtn += "<font color=blue>";
                while (dr.Read())
                {
                    // Column 4 is the item name and column 5 its extra price. A zero price adds no
                    // suffix; for example, a name with 5.00 gives the name, then "(" plus the
                    // label plus "5.00 )", then <br>.
                    rtn += dr.GetString(4) + (dr.GetDecimal(5)==0?"":"("+GetResourceString("CheckOut_AddPay") + dr.GetDecimal(5).ToString()+" )") + "<br>";
                }
            }
            // The reader is closed on the normal path only after every row has been read.
            dr.Close();
            return rtn;
        }

        //获取货号
        public string GetProductNo(string productID)
        {
            MeltaRo.Utility.ProductDB proDB = new MeltaRo.Utility.ProductDB();
            MeltaRo.Utility.ProductDetails proDetail = proDB.GetProductDetails(int.Parse(productID));
            // Looks the product up by its numeric id and returns its product number.
            return proDetail.ProductNo;
        }

        //获取会员名称
        public string GetMemberName(int memberID)
        {
            MeltaRo.Utility.MemberDB memDB = new MeltaRo.Utility.MemberDB();
            MeltaRo.Utility.MemberDetails memDetail = memDB.GetMemberDetails(memberID);
            // Returns the member's name from the member details for the given id.
            return memDetail.Name;
        }

        //获取配送名称
        public string GetShippingName(int shippingID)
        {
            MeltaRo.Utility.ShippingDB shipDB = new MeltaRo.Utility.ShippingDB();
            MeltaRo.Utility.ShippingDetails shipDetail = shipDB.GetShippingDetails(shippingID);
            // Also used by the interface 12 branch for the transport description.
            return shipDetail.Name;
        }

        //获取支付方式名称
        public string GetPaymentName(int paymentID)
        {
            MeltaRo.Utility.PaymentDB payDB = new MeltaRo.Utility.PaymentDB();
            string rtn = "";
            // Payment id 0 stands for advance payment and gets a resource label without a database
            // lookup.
            if (paymentID == 0) rtn = GetResourceString("AdvancePayment");
            else rtn = payDB.GetPaymentDetails(paymentID).Name;
            return rtn;
        }

        //能否参与优惠
        public string GetIsDiscount(string isDiscount)
        {
            // Only the exact string "1" counts as yes; anything else, including null, gives no.
            if (isDiscount == "1") return GetResourceString("Yes");
            else return GetResourceString("No");

        }

        //获取支付金额
        public string GetPay()
        {
            // The amount still owed; for example a total of 150 with 50 paid in advance gives
            // "100.00".
            decimal temPay = order.TotalPrice - order.AdvancePayment;
            return String.Format("{0:f}", temPay);
        }

        //货待支付
        private void SubmitBtn_Click(object sender, System.EventArgs e)
        {
            MeltaRo.Utility.OrderDB orderDB = new MeltaRo.Utility.OrderDB();
            int orderId = int.Parse(Request.QueryString["OrderID"]);
            order = orderDB.GetOrderDetails(orderId);

            //<PayPal>
            CartItem item = new CartItem();
            item.ItemName = "OrderNo:" + order.OrderNo;
            item.Option1FieldName = "Member:" + WebUtils.CurrentUser.Name;
            item.Quantity = 1;
            // GetPay formats with the current culture and float.Parse reads it back with the same
            // culture, so the amount round-trips; for example "100.00" becomes 100f.
            item.Amount = float.Parse(GetPay());

            // The order is added as one cart item with quantity 1 and the whole remaining amount.
            UploadCompleteCartButton1.CartItems.Add(item);

            UploadCompleteCartButton1.CustomerInfo = GetCustomerInfo();
            //</PayPal>

            UploadCompleteCartButton1.Custom = order.OrderID.ToString();
            // The order id is sent as the custom value, and the return URL is built from
            // SERVER_NAME and the order id.
            UploadCompleteCartButton1.ReturnUrl = Request.ServerVariables["SERVER_NAME"].ToString() + "/OrderComplete.aspx?orderID=" + order.OrderID;
            // The cancel target is Index.html when config.html is non-empty, otherwise
            // /Default.aspx.
            UploadCompleteCartButton1.CancelPurchaseUrl = Request.ServerVariables["SERVER_NAME"].ToString() + (config.html == "" ? "/Default.aspx" : "/Index.html");

        }

        private PayPal.Web.Controls.CustomerInfo GetCustomerInfo()
        {
            // The CustomerInfo constructor takes positional values: buyer name, address, postal
            // code and phone go into their positions and every other position gets an empty
            // string.
            return new PayPal.Web.Controls.CustomerInfo(order.BuyerName, "", order.BuyerAddress, "", "", "", order.BuyerPostalcode, order.BuyerPhone, "", "", "", "", "");
        }

        #region 货币符号
        public string GetCurrency()
        {
            //强制使用系统默认货币
            MeltaRo.Utility.CurrencyDB currDB = new MeltaRo.Utility.CurrencyDB();
            // Always the system default currency sign, whatever currency the order used.
            return currDB.GetDefaultCurrencySign();
        }
        #endregion

        #region 获取IP地址

        /// <summary>
        /// Static, but it reads HttpContext.Current, so it works only during a request.
        /// </summary>
        public static string getRealIp()
        {
            string realIp;

            // The forwarded address is used only when both the Via and X-Forwarded-For headers are
            // present.
            if (System.Web.HttpContext.Current.Request.ServerVariables["HTTP_VIA"] != null && System.Web.HttpContext.Current.Request.ServerVariables["HTTP_X_FORWARDED_FOR"] != null) // using proxy
            {
                // The X-Forwarded-For header value is returned as is, so it can hold a
                // comma-separated chain of addresses.
                realIp = System.Web.HttpContext.Current.Request.ServerVariables["HTTP_X_FORWARDED_FOR"].ToString();  // Return real client IP.  
            }
            else// not using proxy or can't get the Client IP
            {
                // Without both proxy headers, the direct connection address is returned.
                realIp = System.Web.HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"].ToString();  //While it can't get the Client IP, it will return proxy IP.  
            }

            return realIp;
        }
        #endregion

        #region Web 窗体设计器生成的代码
        /// <summary>
        /// InitializeComponent runs before base.OnInit, so the Load and Click handlers are attached
        /// before those events fire.
        /// </summary>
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
            this.UploadCompleteCartButton1.Click += new System.EventHandler(this.SubmitBtn_Click);
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion
    }
}
