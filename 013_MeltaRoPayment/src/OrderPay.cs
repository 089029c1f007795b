/*
 * Turns a stored order into a payment request for whichever online payment gateway its payment
 * type is set up for. Page_Load reads the order id from the query string and hands it to
 * CreateUrl. CreateUrl loads the order and the payment row, then switches on the row's
 * InterfaceID. Some gateways return a URL that Page_Load redirects to. Others write an
 * auto-submitting HTML form straight into the response and usually end it there. Every branch
 * reads account data from PaymentDetails.UserID, a '|'-separated string, and signing material from
 * PaymentDetails.PrivateKey.
 */
using System;
using System.Web;
using System.Text;
using System.Net;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Security.Cryptography.X509Certificates;

using MeltaRo.Common;
using MeltaRo.Utility;
using MeltaRo.Entity;
using MeltaRo.Logger;
using MeltaRo.Payment;

using MeltaRo.Payment.CiticServices;

using cn.com.chinabank;
using cn.com.chinabank.CBSecurity;

using com.hitrust.trustpay.client;
using com.hitrust.trustpay.client.b2c;

namespace MeltaRo.Payment
{
    /// <summary>
    /// Page that sends the buyer on to a payment gateway; it derives from PaymentBase, and the
    /// unqualified config member used for the site name is reached from here.
    /// </summary>
    public class OrderPay : PaymentBase
    {
        #region 窗体加载事件
        /// <summary>
        /// Designer-style reference to the page's server form; nothing in this class reads it.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlForm Form1;

        /// <summary>
        /// Runs only on the first GET (not on postback), so a posted-back page never builds a
        /// second payment request for the same order.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Raw query-string value; it is parsed to int only after Utils.IsInt accepts it.
            string orderID;
            //在此处放置用户代码以初始化页面
            if (!this.IsPostBack)
            {
                // A missing OrderID parameter falls to the last else, which shows the "no such
                // order" message and a redirect script to default.aspx.
                if (Request.QueryString["OrderID"] != null)
                {
                    orderID = Request.QueryString["OrderID"];
                    // Non-numeric ids are rejected here, before int.Parse, so the parse calls
                    // below never see text that IsInt has refused.
                    if (MeltaRo.Common.Utils.IsInt(orderID))
                    {
                        // Any UnionPay parameter, even an empty one, takes this branch instead of
                        // CreateUrl.
                        if (Request.QueryString["UnionPay"] != null)
                        {
                            string unionPay = Request.QueryString["UnionPay"];
                            // UnionPayUrl returns an empty string, and the value is not used, so
                            // this branch writes nothing to the response.
                            UnionPayUrl(int.Parse(orderID), unionPay);
                        } 
                        else
                        {
                            // CreateUrl either returns a URL, returns an empty string, returns the
                            // marker "cmbTel", or writes and ends the response itself so that
                            // control never comes back here.
                            string result = CreateUrl(int.Parse(orderID));
                            // An empty result means no branch produced a URL, including an
                            // InterfaceID that matches no case.
                            if (result != "")
                            {
                                // "cmbTel" is set only by case 39, which has already written its
                                // own form to the response, so a redirect here would discard it.
                                if (result != "cmbTel")
                                {
                                    // Response.Redirect(string) ends the response, so nothing
                                    // after this line runs for the redirect path.
                                    Response.Redirect(result);
                                }
                            }
                            else
                            {
                                // ShowMsg and Redirect return script text that is written into the
                                // page; both are written in order, so the message shows before the
                                // browser is sent to default.aspx.
                                Response.Write(MeltaRo.Common.Utils.ShowMsg("请选择正确的支付接口进行支付！"));
                                Response.Write(MeltaRo.Common.Utils.Redirect("default.aspx"));
                            }
                        }
                    }
                    else
                    {
                        // Reached when OrderID is present but IsInt rejects it.
                        Response.Write(MeltaRo.Common.Utils.ShowMsg("不存在该支付订单！"));
                        Response.Write(MeltaRo.Common.Utils.Redirect("default.aspx"));
                    }
                }
                else
                {
                    // Reached when the query string has no OrderID at all.
                    Response.Write(MeltaRo.Common.Utils.ShowMsg("不存在该支付订单！"));
                    Response.Write(MeltaRo.Common.Utils.Redirect("default.aspx"));
                }
            }
        }
        #endregion

        #region OnInit
        /// <summary>
        /// Standard Web Forms hook; base.OnInit runs first so the page's own init events fire
        /// before InitializeComponent.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);

            // InitializeComponent has an empty body, so this call has no effect.
            InitializeComponent();
        }
        #endregion

        #region 初始化生成 URL 地址

        #region 银联电子支付
        /// <summary>
        /// Always returns an empty string; neither argument is read.
        /// </summary>
        private string UnionPayUrl(int orderID, string unionPay)
        {
            return "";
        }
        #endregion
       
        #region 初始化生成 URL 地址
        /// <summary>
        /// Builds the gateway request for one order. It loads the order, then the payment row
        /// chosen by the order's PaymentType, then selects a branch by that row's InterfaceID. It
        /// returns a URL for cases 2, 3, 10, 12, 13, 15 and 16, returns "cmbTel" for case 39, and
        /// returns "" when no case matches or a branch only writes to the response. Cases that call
        /// Response.End stop the request inside this method.
        /// </summary>
        private string CreateUrl(int orderID)
        {
            //定义订单会员和支付方式
            OrderDB orderDb = new OrderDB();
            // OrderNo, NeedPayMoney, receiver fields, OrderTime and Quantity all come from this
            // object; the branches below read them without null checks.
            OrderDetails orderDetails = orderDb.GetOrderDetails(orderID);

            //定义返回地址
            string result = "";

            PaymentDB configDB = new PaymentDB();
            // The order's PaymentType is the key that selects the configured payment row; that row
            // supplies InterfaceID, UserID and PrivateKey.
            PaymentDetails paymentDetails = configDB.GetPaymentDetails(orderDetails.PaymentType);

            // Each case number is a gateway id stored in the payment row; any id that has no case
            // leaves result as "".
            switch (paymentDetails.InterfaceID)
            {
                #region 支付宝币种支付
                // Case 15 uses the longest AliPayment.CreatUrl overload: it passes the trade
                // service name first and takes no gateway URL parameter.
                case 15:
                    string OutTradeNo1 = orderDetails.OrderNo.ToString(); //网站订单系统中唯一的订单号
                    string order_create_by_buyer = "trade_create_by_buyer";//此字符固定,标识使用的是支付宝即时到帐接口
                    // UserID must hold "sellerAccount|partnerId"; without a '|' the index [1]
                    // throws IndexOutOfRangeException.
                    string Partner1 = paymentDetails.UserID.Split('|')[1].ToString();  //合作伙伴ID
                    string signName1 = "MD5";  //生成签名所用的签名类型
                    string ProductName1 = "订单：" + orderDetails.OrderNo + "的费用";  //商品的名称
                    string ProductDescription1 = "订单：" + orderDetails.OrderNo + "的费用";    //商品的描述
                    string unitPrice1 = "1";  //商品的单价
                    // Formats with exactly two decimals, e.g. NeedPayMoney 12.5 becomes "12.50".
                    string totalPrice1 = orderDetails.NeedPayMoney.ToString("0.00");  //商品的总数
                    string extendInfo1 = "1";   //交易信息扩展参数，如返佣金额等

                    //收货地址
                    string ReturnUrl1 = "http://" + this.Request.Url.Authority + "/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"];
                    // Index [0] of the same '|'-split UserID is the seller account, so both halves
                    // of UserID are used by this branch.
                    string SellerEmail1 = paymentDetails.UserID.Split('|')[0].ToString();//收款支付宝账号（签约的支付宝账号）
                    //合作伙伴安全校验码	Chr	50	是	该校验码为合作伙伴与支付宝约定的一个安全校验码，用于防止信息在传输过程中被非法篡改。目前采用的是MD5校验方式
                    string AlipayKey1 = paymentDetails.PrivateKey; //支付宝密钥
                    // Return and notify pages are built from the request host plus the ShopFolder
                    // app setting, so ShopFolder must end with '/' for the page name to join
                    // cleanly.
                    string Url_Return1 = "http://" + this.Request.Url.Authority + "/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "Alipay_Return.aspx";//支付宝到商家的返回页
                    string Url_Notify1 = "http://" + this.Request.Url.Authority + "/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "Alipay_Notify.aspx";//支付宝异步通知接口
                    string _input_charset1 = "utf-8";//设置字符集，提高数字证书，推荐UTF8提高数字证书，推荐UTF8
                    string _paymethod1 = "POST";
                    string _defaultbank1 = "0";//网银支付的默认银行
                    string _provider = "BUYER_PAY";       //卖家提供的物品配送方式
                    string _logistics_type = "EXPRESS";  //物流类型
                    string _shipping_flag = "0";  //国内外货物标记        
                    string _payMethod = "BUYER_PAY";  //交易中支付宝介入程度

                    //生成即时到帐接口的URL网址并作为返回值返回
                    AliPayment aliPayment1 = new AliPayment();
                    // The argument order must match the overload's parameter list exactly, since
                    // every argument is a string and a swap would still compile.
                    result = aliPayment1.CreatUrl(order_create_by_buyer, Partner1, signName1, OutTradeNo1, ProductName1, ProductDescription1, unitPrice1, totalPrice1, ReturnUrl1, SellerEmail1, AlipayKey1, Url_Return1, _input_charset1, Url_Notify1, _paymethod1, _defaultbank1, _provider, _logistics_type, _shipping_flag, _payMethod, extendInfo1);
                    break;
                #endregion

                #region 支付宝担保交易
                // Case 16 passes the gateway URL first and uses the 18-argument CreatUrl overload.
                case 16:
                    string AlipayUrl2 = "https://www.alipay.com/cooperate/gateway.do?";//支付宝标准双接口的支付网关地址
                    string service_exchange2 = "create_partner_trade_by_buyer";//由于担保交易支持即时到帐和普通担保的形式，需要由此字符来区分方式      
                    string SellerEmail2 = paymentDetails.UserID.Split('|')[0].ToString();//收款支付宝账号（签约的支付宝账号）
                    string signName2 = "MD5";//生成签名所用的签名类型
                    string AlipayKey2 = paymentDetails.PrivateKey; //支付宝密钥
                    string Partner2 = paymentDetails.UserID.Split('|')[1].ToString();//合作伙伴ID
                    string _input_charset2 = "utf-8";//设置字符集，推荐UTF8提高数字证书加密强度
                    string ReturnUrl2 = "http://" + this.Request.Url.Authority + "/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"];//收获地址
                    string OutTradeNo2 = orderDetails.OrderNo.ToString();//网站订单系统中唯一订单号，必填 
                    string ProductName2 = "订单：" + orderDetails.OrderNo + "的费用";//商品的名称 
                    string ProductDescription2 = "订单：" + orderDetails.OrderNo + "的费用";//商品的描述 
                    string totalPrice2 = orderDetails.NeedPayMoney.ToString("0.00");//商品的总价格
                    string unitPrice2 = "1";//商品的单价
                    string _provider2 = "EXPRESS";     //卖家提供的物品配送方式
                    string _defaultbank2 = "0";   //网银支付的默认银行
                    string _payMethod2 = "BUYER_PAY";     //交易中支付宝介入程度          
                    string Url_Return2 = "http://" + this.Request.Url.Authority + "/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "Alipay_Return.aspx";  //支付宝到商家返回页
                    string Url_Notify2 = "http://" + this.Request.Url.Authority + "/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "Alipay_Notify.aspx";//支付宝异步通知接口

                    //生成担保交易接口的URL网址并作为返回值返回
                    AliPayment aliPayment2 = new AliPayment();
                    // Same overload family as case 15 but with a different argument order and
                    // count; check it against the overload before editing.
                    result = aliPayment2.CreatUrl(AlipayUrl2, service_exchange2, Partner2, signName2, OutTradeNo2, ProductName2, ProductDescription2, totalPrice2, ReturnUrl2, SellerEmail2, AlipayKey2, Url_Return2, _input_charset2, Url_Notify2, _provider2, _defaultbank2, _payMethod2, unitPrice2);
                    break;
                #endregion

                #region 支付宝即时到帐
                // Case 2 uses the shortest CreatUrl overload, with 14 arguments and no logistics
                // fields.
                case 2:
                    string AlipayUrl = "https://www.alipay.com/cooperate/gateway.do?";//支付宝标准双接口的支付网关地址
                    string service = "create_direct_pay_by_user";//接口名称，固定值
                    string SellerEmail = paymentDetails.UserID.Split('|')[0].ToString();//收款支付宝账号（签约的支付宝账号）
                    string _input_charset = "utf-8";//设置字符集，推荐UTF8提高数字证书加密强度          
                    string signName = "MD5";//生成签名所用的签名类型
                    // Unlike cases 15 and 16, ReturnUrl here carries the internal OrderID as a
                    // query parameter on CheckoutSucc.aspx.
                    string ReturnUrl = "http://" + this.Request.Url.Authority + "/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "CheckoutSucc.aspx?OrderID=" + orderDetails.OrderID;//收获地址
                    string AlipayKey = paymentDetails.PrivateKey; //支付宝密钥
                    string Partner = paymentDetails.UserID.Split('|')[1].ToString();//合作伙伴ID
                    string Url_Return = "http://" + this.Request.Url.Authority + "/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "Alipay_Return.aspx";//支付宝到商家的返回页
                    string Url_Notify = "http://" + this.Request.Url.Authority + "/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "Alipay_Notify.aspx";//支付宝异步通知接口
                    string OutTradeNo = orderDetails.OrderNo.ToString(); //网站订单系统中唯一的订单号，必填
                    string ProductName = "订单：" + orderDetails.OrderNo + "的费用"; //商品的名称      
                    string ProductDescription = "订单：" + orderDetails.OrderNo + "的费用"; //商品的描述
                    string totalPrice = orderDetails.NeedPayMoney.ToString("0.00");  //商品的总数

                    //生成即时到帐接口的URL网址并作为返回值返回
                    AliPayment aliPayment = new AliPayment();
                    // The returned URL becomes result, and Page_Load redirects to it.
                    result = aliPayment.CreatUrl(AlipayUrl, service, Partner, signName, OutTradeNo, ProductName, ProductDescription, totalPrice, ReturnUrl, SellerEmail, AlipayKey, Url_Return, _input_charset, Url_Notify);

                    break;
                #endregion

                #region 网银在线
                // Case 3 signs its fields itself with MD5 and then passes everything to
                // ChinaBankPayment.CreatUrl.
                case 3:
                    #region 定义参数列表
                    string MerID = paymentDetails.UserID.Split('|')[0].ToString();   //客户号
                    DateTime OrderTime = DateTime.Now;

                    // The invariant culture keeps the digits Gregorian and ASCII whatever culture
                    // the server runs under.
                    string OrderDate = OrderTime.ToString("yyyyMMdd", System.Globalization.DateTimeFormatInfo.InvariantInfo);  //交易日期
                    string OrderTime2 = OrderTime.ToString("HHmmss", System.Globalization.DateTimeFormatInfo.InvariantInfo);  //交易时间
                    // The gateway order number is built from the clock and the merchant id, not
                    // from the stored order, e.g. "yyyyMMdd-<MerID>-HHmmss"; two requests in the
                    // same second from the same merchant get the same value.
                    string OrderID = OrderDate + "-" + MerID + "-" + OrderTime2; //定单号			
                    // "{0:f}" uses the current culture's decimal separator and two decimals, e.g.
                    // 12.5 becomes "12.50".
                    string Amount = string.Format("{0:f}", orderDetails.NeedPayMoney); //总金额
                    string ChExpand = "0"; //定单详细
                    string MerURL = "http://" + this.Request.Url.Authority + "/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "ChinaBankReceive.aspx";//通知url
                    // MerVAR is the only field in this request that carries the stored OrderID.
                    string MerVAR = orderDetails.OrderID.ToString();  //备注字段
                    string MerLink = "[url:=http://" + this.Request.Url.Authority + "/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "chinabankautoreceive.aspx]";
                    // The string to hash is the plain concatenation Amount + ChExpand + OrderID +
                    // MerID + MerURL + PrivateKey, and the order matters; the key itself goes only
                    // into the hash.
                    string MerKey = Amount + ChExpand + OrderID + MerID + MerURL + paymentDetails.PrivateKey;  //不传

                    // The MD5 hex digest is upper-cased before it is sent.
                    string strKey = MD5Util.getMD5(MerKey).ToUpper(); //加密类型MD5
                    // 中文转码
                    string BuyerName = orderDetails.ReceiverName.Replace("'", "＇");
                    // ASCII apostrophes in the buyer fields are swapped for the full-width form,
                    // so no ASCII apostrophe reaches ChinaBankPayment.
                    string BuyerAddress = orderDetails.ReceiverAddress.Replace("'", "＇");
                    string BuyerTelephone = orderDetails.ReceiverPhone.Replace("'", "＇");
                    string BuyerPostalcode = orderDetails.ReceiverPostalcode.Replace("'", "＇");
                    string Email = orderDetails.ReceiverEmail.Replace("'", "＇");
                    #endregion

                    //生成网银在线接口的URL网址并作为返回值返回
                    ChinaBankPayment chinaBankPayment = new ChinaBankPayment();
                    // Only the hash strKey is passed, never MerKey, so the private key leaves this
                    // method only inside the digest.
                    result = chinaBankPayment.CreatUrl(MerID, OrderID, Amount, ChExpand, MerURL, MerVAR, MerLink, strKey, BuyerName, BuyerAddress, BuyerTelephone, BuyerPostalcode, Email);
                    break;
                #endregion

                #region 快钱支付
                // Case 7 builds a signed parameter string, writes a self-submitting GET form and
                // returns "".
                case 7:
                    string Merid_99Bill = paymentDetails.UserID.Split('|')[0].ToString();  //客户号
                    string Inputcharset_99bill = "1";                 //此处值固定 普通网关接口默认值为1
                    // Both return pages are built from Utils.webSite rather than from the request
                    // host as in the earlier cases.
                    string PageReturl_99bill = MeltaRo.Common.Utils.webSite + "Payment/BillReceiveShow.aspx";    //商户接收支付成功数据的地址，只有当数据以https://,http://开头才生效      
                    string BGReturnUrl_99bill = MeltaRo.Common.Utils.webSite + "Payment/BillReceive.aspx";    //商户接收服务器通知支付成功数据,
                    string _version_99bill = "v2.0";   //网关接口版本，固定为v2.0
                    string Language_99bill = "1";    //语言。目前只支持1代表对应中文页面
                    string SignType = "4";         //签名类型 固定值为4 代表采用MD5方式来计算签名信息  如果没有其他理由那么必须4
                    // The payer name is URL-encoded as GB2312 bytes before it is signed and placed
                    // in the form.
                    string Payername = System.Web.HttpUtility.UrlEncode(orderDetails.BuyerName, System.Text.Encoding.GetEncoding("GB2312"));     //订单付款人姓名需要编码
                    string payercontacttype = "1";    //付款人联系方式类型。固定值为：1
                    string payercontact = "";         //付款人联系方式。邮箱地址或手机号码
                    string orderid_99bill = orderDetails.OrderNo;  //商户的订单号

                    // Amount in fen with no decimals, e.g. 12.5 × 100 = 1250 becomes "1250".
                    string orderamount_99bill = string.Format("{0:f0}", orderDetails.NeedPayMoney * 100);   //订单金额，以分为单位

                    // Uses the stored order time, not the current time, so the value is the same
                    // each time the same order is paid.
                    string ordertime_99bill = orderDetails.OrderTime.ToString("yyyyMMddHHmmss");  //订单时间
                    string product_name_99bill = "";                   //商品名称
                    string product_num_99Bill = "";                    //商品数量
                    string product_id_99bill = "";                 //商品代码
                    string productdesc_99bill = "";                    //商品描述
                    string ext1_99bill = "";                               //扩展字段1
                    string ext2_99bill = "";                               //扩展字段2 不启用
                    string paytype_99bill = "00";                          //支付方式
                    string bankId_99bill = "";                         //银行代码
                    string redoFlag = "0";                             //能否发起多次支付
                    string pid_99bill = "";                            //快钱为用户提供合作伙伴注册商户的渠道 此参数为合作伙伴商户编号

                    //生成MD5支付字符串
                    KuaiQianPayment kqpayment = new KuaiQianPayment();
                    string sMessage_99bill = "";
                    // appendParam is applied in this fixed sequence and each call gets back the
                    // growing string, so the signed text follows exactly this field order;
                    // reordering the calls changes the signature.
                    sMessage_99bill = kqpayment.appendParam(sMessage_99bill, "inputCharset", Inputcharset_99bill);
                    sMessage_99bill = kqpayment.appendParam(sMessage_99bill, "pageUrl", PageReturl_99bill);
                    sMessage_99bill = kqpayment.appendParam(sMessage_99bill, "bgUrl", BGReturnUrl_99bill);
                    sMessage_99bill = kqpayment.appendParam(sMessage_99bill, "version", _version_99bill);
                    sMessage_99bill = kqpayment.appendParam(sMessage_99bill, "language", Language_99bill);
                    sMessage_99bill = kqpayment.appendParam(sMessage_99bill, "signType", SignType);
                    sMessage_99bill = kqpayment.appendParam(sMessage_99bill, "merchantAcctId", Merid_99Bill);
                    sMessage_99bill = kqpayment.appendParam(sMessage_99bill, "payerName", Payername);
                    sMessage_99bill = kqpayment.appendParam(sMessage_99bill, "payerContactType", payercontacttype);
                    sMessage_99bill = kqpayment.appendParam(sMessage_99bill, "payerContact", payercontact);
                    sMessage_99bill = kqpayment.appendParam(sMessage_99bill, "orderId", orderid_99bill);
                    sMessage_99bill = kqpayment.appendParam(sMessage_99bill, "orderAmount", orderamount_99bill);
                    sMessage_99bill = kqpayment.appendParam(sMessage_99bill, "orderTime", ordertime_99bill);
                    sMessage_99bill = kqpayment.appendParam(sMessage_99bill, "productName", product_name_99bill);
                    sMessage_99bill = kqpayment.appendParam(sMessage_99bill, "productNum", product_num_99Bill);
                    sMessage_99bill = kqpayment.appendParam(sMessage_99bill, "productId", product_id_99bill);
                    sMessage_99bill = kqpayment.appendParam(sMessage_99bill, "productDesc", productdesc_99bill);
                    sMessage_99bill = kqpayment.appendParam(sMessage_99bill, "ext1", ext1_99bill);
                    sMessage_99bill = kqpayment.appendParam(sMessage_99bill, "ext2", ext2_99bill);
                    sMessage_99bill = kqpayment.appendParam(sMessage_99bill, "payType", paytype_99bill);
                    sMessage_99bill = kqpayment.appendParam(sMessage_99bill, "bankId", bankId_99bill);
                    sMessage_99bill = kqpayment.appendParam(sMessage_99bill, "redoFlag", redoFlag);
                    sMessage_99bill = kqpayment.appendParam(sMessage_99bill, "pid", pid_99bill);
                    string kqSign = "";
                    // SignMsgStr signs the assembled parameter string with PrivateKey; the result
                    // goes into the signMsg field.
                    kqSign = kqpayment.SignMsgStr(sMessage_99bill, paymentDetails.PrivateKey);
                    // Values are put into single-quoted attributes without HTML encoding.
                    string _returnURL = @"<form name='kqPay' method='get' action='https://www.99bill.com/gateway/recvMerchantInfoAction.htm'/>";
                    _returnURL += @"<input type='hidden' name='inputCharset' value='" + Inputcharset_99bill + @"'/>";
                    _returnURL += @"<input type='hidden' name='pageUrl' value='" + PageReturl_99bill + @"'/>";
                    _returnURL += @"<input type='hidden' name='bgUrl' value='" + BGReturnUrl_99bill + @"'/>";
                    _returnURL += @"<input type='hidden' name='version' value='" + _version_99bill + @"'/>";
                    _returnURL += @"<input type='hidden' name='language' value='" + Language_99bill + @"'/>";
                    _returnURL += @"<input type='hidden' name='signType' value='" + SignType + @"'/>";
                    _returnURL += @"<input type='hidden' name='merchantAcctId' value='" + Merid_99Bill + @"'/>";
                    _returnURL += @"<input type='hidden' name='payerName' value='" + Payername + @"'/>";
                    _returnURL += @"<input type='hidden' name='payerContactType' value='" + payercontacttype + @"'/>";
                    _returnURL += @"<input type='hidden' name='orderId' value='" + orderid_99bill + @"'/>";
                    _returnURL += @"<input type='hidden' name='orderAmount' value='" + orderamount_99bill + @"'/>";
                    _returnURL += @"<input type='hidden' name='orderTime' value='" + ordertime_99bill + @"'/>";
                    _returnURL += @"<input type='hidden' name='productName' value='" + product_name_99bill + @"'/>";
                    _returnURL += @"<input type='hidden' name='productNum' value='" + product_num_99Bill + @"'/>";
                    _returnURL += @"<input type='hidden' name='productId' value='" + product_id_99bill + @"'/>";
                    _returnURL += @"<input type='hidden' name='productDesc' value='" + productdesc_99bill + @"'/>";
                    _returnURL += @"<input type='hidden' name='ext1' value='" + ext1_99bill + @"'/>";
                    _returnURL += @"<input type='hidden' name='ext2' value='" + ext2_99bill + @"'/>";
                    _returnURL += @"<input type='hidden' name='payType' value='" + paytype_99bill + @"'/>";
                    _returnURL += @"<input type='hidden' name='bankId' value='" + bankId_99bill + @"'/>";
                    _returnURL += @"<input type='hidden' name='redoFlag' value='" + redoFlag + @"'/>";
                    _returnURL += @"<input type='hidden' name='pid' value='" + pid_99bill + @"'/>";
                    // signMsg is the signature from the string built above, so the hidden fields
                    // must carry the same values that were appended there.
                    _returnURL += @"<input type='hidden' name='signMsg' value='" + kqSign + @"'/>";
                    _returnURL += @"<input type='submit' name='submit' style='display:none;' /></form>";
                    // The script clicks the hidden submit button, so the browser posts the form as
                    // soon as the page loads.
                    _returnURL += "<script language='javascript'>document.kqPay.submit.click();</script>";
                    // The whole form, including the signature, is written to the application log.
                    MeltaRoLogger.AddLogger(_returnURL);
                    // Written directly to the response; result stays "" for this case.
                    Response.Write(_returnURL);
                    break;
                #endregion

                #region 财付通银行卡支付
                // Case 10 fills a TenPayment object and asks it for the gateway URL.
                case 10:
                    TenPayment tenpaymentB = new TenPayment();              //#为了和以前接口 兼容 仍沿用tenpayment
                    tenpaymentB.userID = paymentDetails.UserID.Split('|')[0].ToString();
                    tenpaymentB.Key = paymentDetails.PrivateKey;
                    tenpaymentB.Desc = "OrderNo:" + orderDetails.OrderNo;
                    tenpaymentB.Date = DateTime.Now.ToString("yyyyMMdd");
                    // The bill number is the internal OrderID padded on the right with zeros to 10
                    // digits, e.g. 123 becomes "1230000000"; ids longer than 10 digits are left as
                    // they are, and a value past long's range would make long.Parse throw.
                    tenpaymentB.Sp_billno = long.Parse(orderDetails.OrderID.ToString().PadRight(10, '0'));
                    string sprice = string.Format("{0:f}", orderDetails.NeedPayMoney);
                    // The amount goes to a two-decimal string, then to double, then × 100;
                    // Math.Round clears binary fractions such as 28.999999999999996 so the value
                    // becomes a whole fen count like 29.
                    double finalprice = Math.Round(Convert.ToDouble(sprice) * 100);
                    // Parsing the rounded double's text gives a plain integer, e.g. "1250", so the
                    // fee has no decimal point.
                    long additionalmoney = long.Parse(finalprice.ToString());
                    //#此处如果加0 将会报256错误  不知道为什么 有不能出现.00
                    //#sprice为字串 finalprice是double类型 additionamoney是long型
                    tenpaymentB.Total_fee = additionalmoney;
                    tenpaymentB.Attach = orderDetails.OrderNo;
                    // The client IP is sent with the request.
                    tenpaymentB.spbill_create_ip = Utils.GetIP();
                    tenpaymentB.ReturnURL = "http://" + this.Request.Url.Authority + "/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "PayResult.aspx";
                    //#接口完毕。开始函数 返回网关地址
                    string PayUrlb = "";
                    // GetPayUrl fills PayUrlb through the out parameter and returns true when a
                    // URL was built.
                    bool ErrorFlagb = tenpaymentB.GetPayUrl(out PayUrlb);
                    if (ErrorFlagb == false)
                    {

                    }

                    else
                    {
                        // Only a true flag copies the URL into result; on false result stays ""
                        // and Page_Load shows the "choose a valid payment" message.
                        result = PayUrlb;
                    }
                    break;
                #endregion

                #region 财付通线上支付
                // Case 12 uses TenPayment_med with the same fen conversion as case 10 but int
                // rather than long.
                case 12:               //#财付通新增加一个银行直接支付接口 为tenpay_med类
                    TenPayment_med tenpaymedB = new TenPayment_med();
                    string sprice1 = string.Format("{0:f}", orderDetails.NeedPayMoney);
                    double finalprice1 = Math.Round(Convert.ToDouble(sprice1) * 100);
                    // int.Parse limits the fen amount to int range; larger totals throw
                    // OverflowException.
                    int additionalmoney1 = int.Parse(finalprice1.ToString());
                    tenpaymedB.Attach = "meltaro";
                    tenpaymedB.Chnid = "YOUR_CHNID";
                    //		#财付通后台底层软件的编译命令此处应该为12 和测试环境中编译命令3 不一样。所以此处用12
                    tenpaymedB.Cmdno = 12;
                    tenpaymedB.Encode_type = 2;
                    tenpaymedB.Mch_desc = "订单" + orderDetails.OrderNo + "的费用";
                    tenpaymedB.Mch_name = "订单" + orderDetails.OrderNo + "的费用";
                    tenpaymedB.Mch_price = additionalmoney1;
                    tenpaymedB.Mch_type = 1;
                    tenpaymedB.Need_buyerinfo = 2;
                    tenpaymedB.Seller = paymentDetails.UserID.Split('|')[0].ToString();
                    tenpaymedB.Transport_desc = "";
                    tenpaymedB.Version = "2";

                    // Total, trade price and item price all carry the same fen amount, and
                    // transport fee is 0, so the parts add up to the total.
                    tenpaymedB.Total_fee = additionalmoney1;
                    tenpaymedB.Trade_price = additionalmoney1;
                    tenpaymedB.Transport_fee = 0;
                    // Same zero-padded 10-digit id as case 10, but kept as a string.
                    tenpaymedB.Mch_vno = orderDetails.OrderID.ToString().PadRight(10, '0');
                    tenpaymedB.Key = paymentDetails.PrivateKey;
                    tenpaymedB.mch_Returl = "http://" + this.Request.Url.Authority + "/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "PayResult.aspx";
                    //#接口完毕。开始函数 返回网关地址
                    string PayUrl = "";
                    // Same out-parameter pattern as case 10: true means PayUrl holds the gateway
                    // URL.
                    bool ErrorFlag = tenpaymedB.GetPayUrl(out PayUrl);
                    if (ErrorFlag == false)
                    {

                    }

                    else
                    {
                        result = PayUrl;
                    }
                    break;
                #endregion

                #region IPS支付
                // Case 13 passes fixed language, currency and encoding codes to
                // IpsPayment.CreatUrl, which returns the URL.
                case 13:
                    string MerchantID_ips = paymentDetails.UserID.Split('|')[0].ToString();     //Ips商户号
                    string PrivateKey_ips = paymentDetails.PrivateKey;    //IPS私钥

                    string OrderCode_ips = orderDetails.OrderNo;       //订单号
                    // Two-decimal amount string in the current culture, e.g. "12.50".
                    string BillAmount_ips = string.Format("{0:f}", orderDetails.NeedPayMoney);     //总金额
                    string ReturnPage_ips = "http://" + this.Request.Url.Authority + "/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "IspOrderReturnBy.aspx";
                    DateTime _date_ips = DateTime.Now;
                    string Date_ips = _date_ips.ToString("yyyyMMdd");
                    string Currency_ips = "RMB";
                    string Lang_ips = "01";     //简体中文
                    string Merchant_Url_ips = "GB";
                    // The order-sign code and return-sign code are separate parameters, each with
                    // its own code set as the comments show.
                    string orderEncodeType_ips = "2";  //订单 md5 加密类型 1 SHA 2 MD5
                    string retEncodeType_ips = "12";  //返回信息 md5 加密类型 11 SHA 12 MD5

                    IpsPayment _ips = new IpsPayment();
                    // The returned URL becomes result, and Page_Load redirects to it.
                    result = _ips.CreatUrl(MerchantID_ips, PrivateKey_ips, OrderCode_ips, BillAmount_ips, Date_ips, ReturnPage_ips, Currency_ips,
                        Lang_ips, Merchant_Url_ips,  orderEncodeType_ips, retEncodeType_ips);
                    break;
                #endregion

                #region 由中国工商银行完成的支付方式
                // Case 14 builds nothing here.
                case 14:
                    // Response.End stops the request at once, so the buyer gets an empty response
                    // for this gateway.
                    Response.End();

                    break;
                #endregion

                #region 招商银行B2C在线支付
                // Case 31 serializes a CMBPayment object, signs part of its XML, serializes it
                // again with the signature and posts it through a self-submitting form.
                case 31:
                    CMBPayment cmbpayment = new CMBPayment();
                    StringBuilder postCMBString = new StringBuilder();
                    cmbpayment.InterfaceVersion = "1.0.0.0";
                    cmbpayment.TestFlag = "N";
                    cmbpayment.InternetShop = paymentDetails.UserID.Split('|')[0];    //对应招行"团购商户号"
                    // Takes 10 characters from index 2 of OrderNo, e.g. a 12-character order
                    // number loses its first two characters; fewer than 12 characters makes
                    // Substring throw.
                    cmbpayment.OrderID = orderDetails.OrderNo.Substring(2, 10);  //招行对订单号有要求
                    cmbpayment.PrivateKey = paymentDetails.PrivateKey;  //私钥
                    cmbpayment.OrderDate = orderDetails.OrderTime.ToString("yyyyMMdd");
                    cmbpayment.OrderTime = orderDetails.OrderTime.ToString("HHmmss");
                    cmbpayment.NumberStage = 1;  //招行在线支付中都是按期数
                    cmbpayment.Phone = orderDetails.ReceiverMobile;
                    cmbpayment.ReceiverAddress = "中国";   //中国也属必填属性
                    cmbpayment.ProductGroupID = "12345678";  //平台内部保留的产品组编码 不用理会
                    cmbpayment.Paramter = orderDetails.OrderNo;  //商户自定义附加数据
                    cmbpayment.HidePed = "Y";        //Y表示不允许在支付页面輸入密码
                    cmbpayment.GoodsName = "订单：" + orderDetails.OrderNo + "的费用";
                    cmbpayment.CurType = 156;   //156代表人民币
                    cmbpayment.Amount = orderDetails.NeedPayMoney.ToString();
                    cmbpayment.MerID = "memberid: " + Convert.ToString(orderDetails.MemberID);
                    cmbpayment.PrivateKey = paymentDetails.PrivateKey;
                    cmbpayment.Url = MeltaRo.Common.Utils.webSite + "CMBPaymentReturn.aspx";
                    // 此处将对象转XML，再取XML的部分加密
                    string sr_cmb = cmbpayment.ToXmlString();
                    // The signed part runs from the "<$Head$>" tag through the end of "</$Body$>";
                    // if either tag is missing IndexOf returns -1 and the Substring below throws
                    // or picks the wrong range.
                    int indexofhead = sr_cmb.IndexOf("<$Head$>");
                    int indexofbody = sr_cmb.IndexOf("</$Body$>");
                    // 9 is the length of "</$Body$>", so the slice ends just after that closing
                    // tag.
                    string head_cmb = sr_cmb.Substring(indexofhead, indexofbody + 9 - indexofhead);
                    // The private key is prepended to the slice before Encrypto, so the same key
                    // must be used to check the signature.
                    cmbpayment.Signature = cmbpayment.Encrypto(cmbpayment.PrivateKey + head_cmb);   //私钥也要在签名值里面
                    // 此处加密包括私钥
                    string testsr_cmb = cmbpayment.ToXmlString();
                    postCMBString.Append(@"<form method='post' name='cmbpay' action='https://netpay.cmbchina.com/cdpay/cdpay.dll?cdpay'>");
                    // The XML is placed in a single-quoted attribute without encoding.
                    postCMBString.Append(@"<input type='hidden' name='Request' value='" + testsr_cmb + @"'/></form>");
                    postCMBString.Append(@"<script type='text/javascript'>document.cmbpay.submit();</script>"); //自动提交表单 可跳过客户端点击确认按钮
                    Response.Write(postCMBString.ToString());
                    // The form is the whole response; End stops the page before Page_Load can
                    // redirect or show a message.
                    Response.End();
                    break;
                #endregion

                #region 交通银行支付
                // Case 32 uses a COM component that is set up from an XML file under the shop
                // folder; it provides the merchant id, the signing call and the post URL.
                case 32:
                    B2CCLIENTCOMCTRLLib.B2CClientCOM B2C = new B2CCLIENTCOMCTRLLib.B2CClientCOMClass();
                    // Initialize must run before GetMerchantID, Sign_detachsign or GetOrderReqURL
                    // is called on this component.
                    B2C.Initialize(Server.MapPath("/" + MeltaRo.Common.Utils.ShopFolder + "Payment/Comm/B2CMerchant.xml"));
                    CommPayment ccbpayment = new CommPayment();
                    // The merchant id comes from the component's configuration, not from
                    // PaymentDetails.UserID.
                    ccbpayment.MerID = B2C.GetMerchantID();
                    ccbpayment.Orderid = orderDetails.OrderNo.ToString();
                    ccbpayment.OrderDate = DateTime.Now.ToString("yyyyMMdd");
                    ccbpayment.OrderTime = DateTime.Now.ToString("hhmmss");
                    ccbpayment.TranType = "0";
                    ccbpayment.Amount = orderDetails.NeedPayMoney.ToString("f2");
                    ccbpayment.CurType = "CNY";
                    ccbpayment.OrderContent = "";
                    ccbpayment.OrderMono = "";
                    ccbpayment.PhdFlag = "1";
                    ccbpayment.NotifyType = "1";
                    ccbpayment.MerURL = MeltaRo.Common.Utils.webSite + "CommPaymentNotify.aspx";
                    ccbpayment.GoodsURL = MeltaRo.Common.Utils.webSite + "CommPaymentReturn.aspx";
                    ccbpayment.JumpSeconds = "0";
                    ccbpayment.PayBatchNo = "";
                    ccbpayment.ProxyMerName = "";
                    ccbpayment.ProxyMerType = "";
                    ccbpayment.ProxyMerCredentials = "";
                    ccbpayment.NetType = "0";
                    // SignData builds the text to be signed from the fields set above, so all of
                    // them must be assigned before this call.
                    string src = ccbpayment.SignData();
                    // Detached signature of that text, sent in merSignMsg.
                    string sign_src = B2C.Sign_detachsign(src);
                    // The form's target URL comes from the component's configuration, not from a
                    // literal.
                    string content = "<form name = 'commpay' method = 'post' action = '" + B2C.GetOrderReqURL() + "'>";
                    content = content + "<input type = 'hidden' name = 'interfaceVersion' value ='" + ccbpayment.InterfaceVersion + "' >";
                    content = content + "<input type = 'hidden' name = 'merID' value ='" + ccbpayment.MerID + "' >";
                    content = content + "<input type = 'hidden' name = 'orderid' value ='" + ccbpayment.Orderid + "' >";
                    content = content + "<input type = 'hidden' name = 'orderDate' value ='" + ccbpayment.OrderDate + "' >";
                    content = content + "<input type = 'hidden' name = 'orderTime' value ='" + ccbpayment.OrderTime + "' >";
                    content = content + "<input type = 'hidden' name = 'tranType' value = '" + ccbpayment.TranType + "'>";
                    content = content + "<input type = 'hidden' name = 'amount' value = '" + ccbpayment.Amount + "'>";
                    content = content + "<input type = 'hidden' name = 'curType' value = '" + ccbpayment.CurType + "'>";
                    content = content + "<input type = 'hidden' name = 'orderContent' value = '" + ccbpayment.OrderContent + "'>";
                    content = content + "<input type = 'hidden' name = 'orderMono' value = '" + ccbpayment.OrderMono + "'>";
                    content = content + "<input type = 'hidden' name = 'phdFlag' value = '" + ccbpayment.PhdFlag + "'>";
                    content = content + "<input type = 'hidden' name = 'notifyType' value = '" + ccbpayment.NotifyType + "'>";
                    content = content + "<input type = 'hidden' name = 'merURL' value = '" + ccbpayment.MerURL + "'>";
                    content = content + "<input type = 'hidden' name = 'goodsURL' value = '" + ccbpayment.GoodsURL + "'>";
                    content = content + "<input type = 'hidden' name = 'jumpSeconds' value = '" + ccbpayment.JumpSeconds + "'>";
                    content = content + "<input type = 'hidden' name = 'payBatchNo' value = '" + ccbpayment.PayBatchNo + "'>";
                    content = content + "<input type = 'hidden' name = 'proxyMerName' value = '" + ccbpayment.ProxyMerName + "'>";
                    content = content + "<input type = 'hidden' name = 'proxyMerType' value = '" + ccbpayment.ProxyMerType + "'>";
                    content = content + "<input type = 'hidden' name = 'proxyMerCredentials' value = '" + ccbpayment.ProxyMerCredentials + "'>";
                    content = content + "<input type = 'hidden' name = 'netType' value = '" + ccbpayment.NetType + "'>";
                    // The form fields repeat the signed fields; a value changed after SignData
                    // would not match the signature.
                    content = content + "<input type = 'hidden' name = 'merSignMsg' value = '" + sign_src + "'>";
                    content += "<script language='javascript'>document.commpay.submit();</script>";
                    Response.Write(content);
                    // Ends the request after the form is written.
                    Response.End();
                    break;
                #endregion

                #region 中国银行上海分行支付
                // Case 33 pads the order number and amount to fixed widths, signs their
                // concatenation through Bankofshanghai.sign and posts a form.
                case 33:
                    string MerId = paymentDetails.UserID.Split('|')[0].ToString();//有四位商户
                    string Version = "20070129";   //冻结
                    // Order number right-padded with '0' to 16 characters; a longer number stays
                    // as it is.
                    string OrdId = orderDetails.OrderNo.PadRight(16, '0');
                    // Fen amount with no decimals, left-padded to 12 digits, e.g. 12.5 becomes
                    // "1250" and then "000000001250".
                    string TransAmount = (orderDetails.NeedPayMoney * 100).ToString("f0").PadLeft(12, '0');
                    string CurrencyID = "156";   //表示人民币
                    //发送交易日期
                    string TransDate = Bankofshanghai.getTransDate();
                    //商户通知URL
                    string BackgroundUrl = MeltaRo.Common.Utils.webSite + "Bankofshanghai_Notify.aspx";
                    //商户Return URL
                    string PageRetUrl = MeltaRo.Common.Utils.webSite + "Bankofshanghai_Return.aspx";
                    string TransType = "0001";  //冻结
                    //网关号
                    string GateId = "";
                    //支付索引
                    string OrderMemo = orderDetails.OrderNo;
                    //签名字串
                    string signSource = MerId + OrdId + TransAmount + CurrencyID + TransDate
                        + TransType + OrderMemo;
                    //签名后字串
                    string strSigned = null;
                    // The signed text is MerId + OrdId + TransAmount + CurrencyID + TransDate +
                    // TransType + OrderMemo in that order; the form sends each of these as its own
                    // field.
                    strSigned = Bankofshanghai.sign(MerId, signSource);
                    // Only a non-null, 256-character result counts as a valid signature; anything
                    // else writes a failure text instead of the form.
                    if (strSigned == null || strSigned.Length != 256)
                    {
                        Response.Write("签名失败！");
                    }
                    else
                    {
                        //组织表单数据，提交给支付网关
                        String formContent = "<form name='myform' " + " method='post' " + "action='https://payment.chinapay.com/pay/TransGet'>";
                        formContent += "<input type='hidden' " + " name='MerId' " + " value='" + MerId + "' />";
                        formContent += "<input type='hidden' " + " name='Version' " + "  value='" + Version + "' />";
                        formContent += "<input type='hidden' " + " name='OrdId' " + " value='" + OrdId + "' />";
                        formContent += "<input type='hidden' " + " name='TransAmt' value='" + TransAmount + "' />";
                        formContent += "<input type='hidden' " + " name='CuryId' value='" + CurrencyID + "' />";
                        formContent += "<input type='hidden' " + " name='TransDate' value='" + TransDate + "' />";
                        formContent += "<input type='hidden' " + " name='TransType' value='" + TransType + "' />";
                        formContent += "<input type='hidden' " + " name='BgRetUrl' value='" + BackgroundUrl + "' />";
                        formContent += "<input type='hidden' " + " name='PageRetUrl' value='" + PageRetUrl + "' />";
                        formContent += "<input type='hidden' " + " name='GateId' value='" + GateId + "' />";
                        formContent += "<input type='hidden' " + " name='Priv1' value='" + OrderMemo + "' />";
                        formContent += "<input type='hidden' " + " name='ChkValue' value='" + strSigned + "' />";
                        formContent += "<input type='submit' style='display:none;'></form>";
                        formContent += "<script language='javascript'>document.myform.submit();</script>";
                        Response.Write(formContent);
                    }
                    // Runs on both paths, so a failed signature also ends the request here.
                    Response.End();


                    break;
                #endregion

                #region 招商银行支付
                // Case 34 gets a verification code from the FirmClientClass COM component and
                // posts it with the bill fields.
                case 34:
                    string O_MerId1 = paymentDetails.UserID.Split('|')[0].ToString();//有四位商户
                    string key1 = paymentDetails.PrivateKey;                            //私钥
                    string OrderAmount = orderDetails.NeedPayMoney.ToString("f2");
                    // Same 10-character slice from index 2 as case 31, so OrderNo needs at least
                    // 12 characters.
                    string OrderID1 = orderDetails.OrderNo.Substring(2, 10);
                    string MerchantUrl = MeltaRo.Common.Utils.webSite + "payment/CMBReturn.aspx";
                    string date = DateTime.Now.ToString("yyyyMMdd");
                    string branchId = "0755";
                    //实例化组件
                    //组件是ActiveX控件,请在页面引入控件
                    CMBCHINALib.FirmClientClass firmClient = new CMBCHINALib.FirmClientClass();
                    //生成验证码
                    string verifyCode = firmClient.exGenMerchantCode(key1, date, branchId, O_MerId1, OrderID1, OrderAmount, orderDetails.OrderNo, MerchantUrl, orderDetails.MemberID + OrderID1, O_MerId1, Utils.GetIP(), "54011600", "").ToString();
                    //构造表单
                    string bankForm = string.Empty;
                    // The posted fields must match the values passed to exGenMerchantCode, since
                    // MerchantCode is computed from them.
                    bankForm += @"<form  name='myform' action='https://netpay.cmbchina.com/netpayment/BaseHttp.dll?PrePayC2'  method='post'>";
                    bankForm += @"<input type='hidden' name='date' value='" + date + @"'>";
                    bankForm += @"<input type='hidden' name='cono' value='" + O_MerId1 + @"'>";
                    bankForm += @"<input type='hidden' name='branchid' value='" + branchId + @"'>";
                    bankForm += @"<input type='hidden' name='billno' value='" + OrderID1 + @"'>";
                    bankForm += @"<input type='hidden' name='amount' value='" + OrderAmount + @"'>";
                    bankForm += @"<input type='hidden' name='MerchantUrl' value='" + MerchantUrl + @"'>";
                    bankForm += @"<input type='hidden' name='MerchantPara' value='" + orderDetails.OrderNo + @"'>";
                    bankForm += @"<input type='hidden' name='MerchantCode' value='" + verifyCode + @"'>";
                    bankForm += @"</form>";
                    bankForm += "<script language='javascript'>document.myform.submit();</script>";
                    // Written directly and then ended; this case never returns a value.
                    Response.Write(bankForm);
                    Response.End();
                    break;
                #endregion

                #region 工商银行B2C在线支付
                // Case 35 serializes an ICBC object to XML, signs it with a COM utility, and posts
                // the Base64 XML, the signature and the certificate.
                case 35:
                    ICBC icbc = new ICBC();
                    icbc.OrderDate = DateTime.Now.ToString("yyyyMMddHHmmss");  //格式yyyyMMddHHmmss
                    icbc.OrderID = orderDetails.OrderNo.ToString();     //要求前8位不得重复
                    // Fen amount with no decimals, e.g. 12.5 × 100 becomes "1250".
                    icbc.Amount = (orderDetails.NeedPayMoney * 100).ToString("f0");      //金额只允许整数，无小数点，以分为单位
                    icbc.MerID = paymentDetails.UserID.Split('|')[1].ToString();             // 商城号
                    icbc.MerAcct = paymentDetails.UserID.Split('|')[0].ToString();  // 支付帐户
                    String merCert = "";
                    icbc.GoodsID = orderDetails.OrderNo.ToString();                          // 商品代码
                    icbc.GoodsName = "订单：" + orderDetails.OrderNo + "的费用";       // 商品名称
                    icbc.GoodsNum = orderDetails.Quantity.ToString();                  // 商品数量
                    // Removes the decimal point from TotalPrice's text, e.g. "12.50" becomes
                    // "1250"; the result depends on how many decimals ToString prints.
                    icbc.CarriageAmt = orderDetails.TotalPrice.ToString().Replace(".", "");                // 运费  元和角分之间不能使用小数点来分隔
                    icbc.MerHint = "有买有送，尽在佳选！佳选商城感谢您的支持！";
                    icbc.Remark1 = "";
                    icbc.Remark2 = "";
                    icbc.MerURL = MeltaRo.Common.Utils.webSite + "payment/ICBCReturn.aspx";                          // 商户接收支付成功数据的地址
                    icbc.MerVAR = "test";                         // 商城自定义数据
                    // The XML is taken once and reused for signing, verifying and the tranData
                    // field, so all three use the same bytes.
                    String XmlString = icbc.ToXmlString();
                    String pkeypasswd = paymentDetails.PrivateKey.ToString().Trim();
                    String merSignMsg = "";
                    ICBCEBANKUTILLib.B2CUtil util = new ICBCEBANKUTILLib.B2CUtilClass();
                    // init takes three paths from the ICBC object and the key password from
                    // PrivateKey; 0 means success.
                    if (util.init(icbc.Path1, icbc.Path2, icbc.Path3, pkeypasswd) == 0)
                    {
                        // 做 Sign
                        merSignMsg = util.signC(XmlString, XmlString.Length);
                        // The new signature is checked at once; only on success is the certificate
                        // read, otherwise merCert stays "".
                        if (util.verifySignC(XmlString, XmlString.Length, merSignMsg, merSignMsg.Length) == 0)
                        {
                            merCert = util.getCert(1);
                        }

                    }
                    else
                    {
                        // When init fails, the utility's return code is the exception message and
                        // no form is written.
                        throw new Exception(util.getRC().ToString());
                    }
                    // Encoding.Default is the server's ANSI code page, so the Base64 bytes depend
                    // on the machine's system locale.
                    byte[] arry = System.Text.Encoding.Default.GetBytes(XmlString);

                    string submitContent = "<form name='Icbd' method='post' action='https://mybank.icbc.com.cn/servlet/NewB2cMerPayReqServlet'>";
                    submitContent += "<input name='interfaceName' type='hidden' value='ICBC_PERBANK_B2C'/>";
                    submitContent += "<input name='interfaceVersion' type='hidden' value='1.0.0.10' />";
                    // tranData is the Base64 of the same XML string that was signed.
                    submitContent += "<input name='tranData' type='hidden' value='" + Convert.ToBase64String(arry) + "' />";
                    submitContent += " <input name='merSignMsg' type='hidden' value='" + merSignMsg + "' />";
                    submitContent += "<input name='merCert' type='hidden' value='" + merCert + "' />";  //清算公钥证书，验签使用
                    submitContent += "<input type='submit' style='display:none;'></form>";
                    submitContent += "<script language='javascript'>document.Icbd.submit();</script>";
                    Response.Write(submitContent);

                    Response.End();
                    break;
                #endregion

                #region 中信银行B2C在线支付
                // Case 36 first logs in to a web service to get a token, then builds a signed
                // purchase message with that token and posts it as Base64.
                case 36:
                    CiticLoginModel login = new CiticLoginModel();
                    login.infoType = "0800";
                    login.posTime = DateTime.Now.ToString("yyyyMMddHHmmss");
                    // A random 6-digit position id is made for each request.
                    login.posID = CiticUtils.Rndnum(6);
                    login.transTime = DateTime.Now.ToString("HHmmssff");
                    login.transDate = DateTime.Now.ToString("yyyyMMdd");
                    login.retCode = String.Empty;
                    login.terminalID = "88800888";
                    login.merchantID = paymentDetails.UserID.Split('|')[0].ToString();
                    login.merchantName = config.SiteName;
                    login.password = "YOUR_CITIC_PASSWORD";
                    login.commentRes = String.Empty;
                    login.resParam = new ResParam();
                    login.reserved = String.Empty;

                    // The login model is serialized under the root name "login" before it is sent.
                    string loginSource = CiticUtils.Serialize(login, "login");

                    PaymentServicesService pay = new PaymentServicesService();

                    // The service proxy sends the process's default Windows credentials, and the
                    // new cookie container holds any cookies the service sets.
                    pay.Credentials = CredentialCache.DefaultCredentials;
                    pay.CookieContainer = new CookieContainer();

                    // A client certificate is loaded from a .pfx file under the site root, with
                    // PrivateKey as its password; a wrong password or a missing file throws here.
                    X509Certificate cert = new X509Certificate2(
                        Server.MapPath(@"/Payment/ChinaCiticBank/test.pfx"),
                        paymentDetails.PrivateKey
                        );
                    pay.ClientCertificates.Add(cert);

                    // The login call must succeed first, because the token in its reply goes into
                    // the purchase request.
                    string _loginRes = pay.login(loginSource);

                    // The reply replaces the request object, so from here on login holds the
                    // returned retCode, commentRes and resParam.
                    login = MeltaRoXmlHelper.DeserializeString<MeltaRo.Payment.CiticLoginModel>(_loginRes);

                    // "0000000" is the only return code taken as success; any other code throws
                    // with commentRes as the message.
                    if (login.retCode == "0000000")
                    {
                        Merchant merchant = new Merchant();
                        merchant.merURL = MeltaRo.Common.Utils.webSite + @"payment/ChinaCiticBankReturn.aspx";
                        merchant.merID = paymentDetails.UserID.Split('|')[0].ToString();
                        merchant.merName = config.SiteName;
                        merchant.terminalID = @"88800888";
                        // The token comes from the login reply.
                        merchant.token = login.resParam.token;

                        Purchase purchase = new Purchase();
                        purchase.posTime = DateTime.Now.ToString("yyyyMMddHHmmss");
                        purchase.posID = CiticUtils.Rndnum(6);
                        purchase.batchNo = @"000002";
                        purchase.orderID = orderDetails.OrderNo;
                        purchase.transTime = DateTime.Now.ToString("HHmmssff");
                        purchase.transDate = DateTime.Now.ToString("yyyyMMdd");
                        // Fen amount left-padded to 13 digits, e.g. 12.5 becomes "1250" and then
                        // "0000000001250".
                        purchase.purchAmount = (orderDetails.NeedPayMoney * 100).ToString("f0").PadLeft(13, '0');
                        purchase.productType = @"000000";
                        purchase.dividedNum = @"00";
                        purchase.currency = @"156";
                        // The 8-character time string is left-padded with zeros to 17 characters.
                        purchase.timeStamp = DateTime.Now.ToString("HHmmssss").PadLeft(17, '0');
                        // The signed text joins fixed-width fields: the order number right-padded
                        // with spaces to 19 characters, then batch number, position id, amount and
                        // timestamp; an order number longer than 19 characters is not cut and
                        // would shift the fields after it.
                        string signStr =
                            purchase.orderID.PadRight(19, ' ') +
                            purchase.batchNo +
                            purchase.posID +
                            purchase.purchAmount +
                            purchase.timeStamp;
                        // The signature is set on purchase before serialization, so it is part of
                        // the pareq XML.
                        purchase.signature = CiticUtils.SignMsgStr(signStr, paymentDetails.PrivateKey);
                        purchase.exponent = "2";

                        CiticPareqModel singlePay = new CiticPareqModel();
                        singlePay.merchant = merchant;
                        singlePay.purchase = purchase;
                        singlePay.reserved = String.Empty;

                        // Serialized under the root name "pareq", then encoded with
                        // Encoding.Default before Base64, so the bytes follow the server's code
                        // page.
                        string singlePaySource = CiticUtils.Serialize(singlePay, "pareq");
                        byte[] data = System.Text.Encoding.Default.GetBytes(singlePaySource);
                        string singlePayBase64 = Convert.ToBase64String(data);

                        MeltaRoLogger.AddLogger(singlePaySource);
                        MeltaRoLogger.AddLogger(singlePayBase64);

                        // The form posts the Base64 request and the merchant id; the script
                        // submits it on load.
                        string payContent = "<form name='myform' method='post' action='https://202.108.57.21/Payment/payerauth.do'>";
                        payContent += "<input name='PaReq' type='hidden' value='" + singlePayBase64 + "'/>";
                        payContent += "<input name='MercID' type='hidden' value='" + merchant.merID + "' /></form>";
                        payContent += "<script language='javascript'>document.myform.submit();</script>";
                        Response.Write(payContent);

                        Response.End();
                    }
                    else
                        throw new Exception(login.commentRes);
                    // Not reached on success because Response.End has already stopped the request.
                    break;
                #endregion

                #region 光大银行网关支付
                // Case 37 fills an EverbrightBank object, gets a signed request message and posts
                // it in one field.
                case 37:
                    EverbrightBank everBright = new EverbrightBank();
                    //商户方信息
                    everBright.MerNo = paymentDetails.UserID.Split('|')[0].ToString();                             //商户往来账户号 支付网关分配给商户的会员号
                    everBright.MerType = "9399";                                          //=E-SHOP
                    everBright.MerName = config.SiteName;                                               //商户名称（与光大商户合作协议上的名称）
                    everBright.TermNo = "60210001";                                          //终端机(分配给每个商户)
                    everBright.MerArea = "5840";                                             //产生光大商户的业务开展地区
                    everBright.EntCertNo = "000000000000000";                                  //企业营业执照号码
                    everBright.NotifyURL = MeltaRo.Common.Utils.webSite + "payment/EverbrightBrankReturn.aspx";               //后台网页通知的URL
                    everBright.MemberID = "";                                          //预留给会员信息

                    //订单信息
                    everBright.TrustedUrl = "";                                        //为空
                    everBright.OrderDate = orderDetails.OrderTime.ToString("yyyyMMddHHmmss");                              //订单日期与本机日期在两小时内
                    everBright.OriOrderNo = orderDetails.OrderNo;                                        //商户原始订单
                    // The flow number is the order number plus "-" and three random digits, so
                    // paying the same order again gives a different flow number.
                    everBright.OrderFlowNo = orderDetails.OrderNo + "-" + Utils.Rndnum(3);                                       //流水号由订单号加三位随机数
                    everBright.CurrID = "001";                                               //币种为人民币
                    // The amount is passed in yuan, not fen, unlike most other cases.
                    everBright.OrderAmt = orderDetails.NeedPayMoney;                                     //订单金额（人民币元）
                    everBright.FeeAmt = 0;                                             //手续费设为0
                    everBright.IntAmt = 0;                                             //借款期利息金额
                    everBright.DbtTerm = "00";                                           //借款期限00代表本期支付
                    everBright.PGType = "2";                                             //支付网关类型2表示一般支付
                    // 48 hours, which the existing comment gives as the upper limit.
                    everBright.TTL = 48;                                                 //允许冲正最大时间单位小时不得大于48小时
                    everBright.Memo = "";                                              //支付备注

                    // SignMessage builds and signs the request from the fields above, so every
                    // field must be set before this call.
                    string ReqMsg = everBright.SignMessage();
                    // The signed message is passed to P7Verify before posting; its result is not
                    // read here.
                    everBright.P7Verify(ReqMsg);
                    string Content = @"<form name='myform' method='post' action='https://xykpay.cebbank.com/PayGate/order/PG_OrderInf.do'>";
                    Content += @"<input name='signReqMsg' type='hidden' value='" + ReqMsg + @"' /></form>";
                    Content += "<script language='javascript'>document.myform.submit();</script>";
                    Response.Write(Content);
                    Response.End();
                    break;
                #endregion

                #region 农行B2C支付
                // Case 38 posts a payment request through the library's PaymentRequest and
                // redirects to the URL in the reply.
                case 38:
                    com.hitrust.trustpay.client.b2c.Order order = new com.hitrust.trustpay.client.b2c.Order();
                    order.OrderNo = orderDetails.OrderNo;
                    order.BuyIP = Utils.GetIP();
                    order.OrderDesc = "订单：" + orderDetails.OrderNo + "的费用";
                    // In a .NET custom format, '/' is the culture's date separator; the Replace
                    // makes the output use '/' even when that separator is '-'.
                    order.OrderDate = System.DateTime.Now.ToString("yyyy/MM/dd").Replace("-", "/");
                    order.OrderTime = System.DateTime.Now.ToString("HH:mm:ss");
                    // The amount goes in as double yuan.
                    order.OrderAmount = Convert.ToDouble(orderDetails.NeedPayMoney);
                    order.OrderURL = MeltaRo.Common.Utils.webSite + @"OrderDetail.aspx?orderid=" + orderDetails.OrderID;


                    // The request object wraps the order with fixed product, payment and notify
                    // types.
                    PaymentRequest req = new PaymentRequest();
                    req.Order = order;
                    req.ProductType = "1";       //商品类型
                    req.PaymentType = "1";       //支付方式
                    req.NotifyType = "1";   //通知类型
                    req.ResultNotifyURL = MeltaRo.Common.Utils.webSite + "payment/ABCNotify.aspx";  //返回通知信息的商户URL地址  为必填项 不能缺少
                    // The internal OrderID travels in MerchantRemarks so the notify page can find
                    // the order.
                    req.MerchantRemarks = orderDetails.OrderID.ToString();  //返加参数
                    req.PayLinkType = "1";  //专业版账户信息文件代码   囊括了商户号和通讯路径  在XML进行配置 这里是XML节点对应的中间层序号
                    // postRequest sends the request and blocks until the reply arrives.
                    TrxResponse response = req.postRequest();

                    if (response.isSuccess())
                    {
                        // Redirect ends the request, so the Response.End below runs only on the
                        // error path.
                        Response.Redirect(response.getValue("PaymentURL"));         // 跳转到农行在线
                    }
                    else
                    {
                        // On failure the return code and error message are written to the page as
                        // HTML.
                        string errorInfo = "ReturnCode   = [" + response.ReturnCode + "]<br/>ErrorMessage = [" + response.ErrorMessage + "]<br/>";
                        Response.Write(errorInfo);
                    }
                    // Stops the request after the error text is written.
                    Response.End();

                    break;
                #endregion

                #region 招行一网通无卡支付
                // Case 39 builds PayData XML inside a hidden form field and posts it into a hidden
                // iframe, then returns "cmbTel" so Page_Load leaves the response as it is.
                case 39:
                    string O_MerId2 = paymentDetails.UserID.Split('|')[0].ToString();//有四位商户
                    string orderAmount2 = orderDetails.NeedPayMoney.ToString("f2");
                    // The same 10-character slice from index 2 as cases 31 and 34.
                    string OrderID2 = orderDetails.OrderNo.Substring(2, 10);
                    string MerchantUrl2 = MeltaRo.Common.Utils.webSite + "payment/CMBTelReturn.aspx";
                    DateTime TelTime = DateTime.Now;
                    // Both times use DateTime.ToString() with no format, so their text follows the
                    // server's current culture; the expiry is 30 days after the transaction time.
                    string orderTime1 = TelTime.ToString();
                    TelTime = DateTime.Now.AddDays(30);
                    string orderTime2 = TelTime.ToString();
                    string branchId2 = "0755";
                    //实例化组件
                    string tel = orderDetails.ReceiverMobile == "" ? orderDetails.ReceiverPhone : orderDetails.ReceiverMobile;
                    // The text placed in Merchant_Name is taken from PrivateKey.
                    var cmbTelMerCode = paymentDetails.PrivateKey;//客户在银行的签约号码
                    var htmlCode = string.Empty;
                    var payDatacode = string.Empty;
                    var shopName = config.SiteName;//商城名称
                    // The form below targets this hidden iframe by name, so the gateway's reply
                    // loads inside it and the page itself stays.
                    htmlCode += "<iframe style='display:none;' name='myself'></iframe>";
                    // The rest of this input tag is added after the XML: value opens here, the XML
                    // follows, and name and id close the tag.
                    htmlCode += @"<form  name='cmbTelForm' lang=zh_cn action='https://www.sz2.cmbchina.com/netpayment/BaseHttp.dll?PrePayTel'  method='post' target='myself'>";
                    htmlCode += @"<input type='hidden' value='";
                    // Element values are joined in with no XML escaping, so they must not contain
                    // markup characters.
                    payDatacode += "<PayData>";
                    payDatacode += "<Version>1.1</Version>";
                    payDatacode += "<CommandType>0001</CommandType>";
                    payDatacode += "<Merchant>";
                    payDatacode += "<Merchant_ID>" + O_MerId2 + "</Merchant_ID>";
                    payDatacode += "<Merchant_Name>" + cmbTelMerCode + "</Merchant_Name>";
                    payDatacode += "<Merchant_BranchId>" + branchId2 + "</Merchant_BranchId>";
                    payDatacode += "<Merchant_NotifyFlag>Y</Merchant_NotifyFlag>";
                    payDatacode += "<Merchant_NotifyUrl>" + MerchantUrl2 + "</Merchant_NotifyUrl>";
                    payDatacode += "<Merchant_NotifyParams>" + orderDetails.OrderNo + "</Merchant_NotifyParams>";
                    payDatacode += "<Merchant_ExtInfo>" + orderDetails.OrderNo + "</Merchant_ExtInfo>";//这个参数将传给对账单加密，确保只是自己公司的
                    payDatacode += "</Merchant>";

                    payDatacode += "<Buyer>";
                    payDatacode += "<Buyer_Telephone>" + tel + "</Buyer_Telephone>";
                    payDatacode += "<Buyer_Relation>";
                    payDatacode += "<IDCard></IDCard>";
                    payDatacode += "<Account></Account>";
                    payDatacode += "<Telphone>" + tel + "</Telphone>";
                    payDatacode += "<CreditCard></CreditCard>";
                    payDatacode += "</Buyer_Relation>";
                    payDatacode += "<Buyer_OrderKey></Buyer_OrderKey>";
                    payDatacode += "<Buyer_ExtInfo></Buyer_ExtInfo>";
                    payDatacode += "</Buyer>";
                    payDatacode += "<Order>";
                    payDatacode += "<Order_No>" + OrderID2 + "</Order_No>";//会员等生成的订单号，要保证唯一
                    payDatacode += "<Order_Amount>" + orderAmount2 + "</Order_Amount>";//这里一定要精确到分，比如30元，要写30.00
                    payDatacode += "<Order_Currency>RMB</Order_Currency>";
                    payDatacode += "<Order_TransTime>" + orderTime1 + "</Order_TransTime>";
                    payDatacode += "<Order_ExpireTime>" + orderTime2 + "</Order_ExpireTime>";
                    payDatacode += "<Order_Summary>" + shopName + "订单</Order_Summary>";
                    payDatacode += "<Order_ExtInfo>";
                    payDatacode += "<Goods>";
                    payDatacode += "<Type>Travel.TrainTicket</Type>";
                    payDatacode += "<Name>" + shopName + "商品</Name>";
                    payDatacode += "<Brand>meltaro</Brand>";
                    payDatacode += "<Price>" + orderAmount2 + "</Price>";
                    payDatacode += "<Count>1</Count>";
                    payDatacode += "<Summary>" + shopName + "商品</Summary>";
                    payDatacode += "</Goods>";
                    payDatacode += "</Order_ExtInfo>";
                    payDatacode += "</Order>";
                    payDatacode += "</PayData>";
                    // The XML sits inside a single-quoted attribute, so it must not contain an
                    // apostrophe either.
                    htmlCode += payDatacode;
                    htmlCode += "' name='PayData' ID='PayData'>";
                    htmlCode += @"</form>";
                    htmlCode += "<script language='javascript'>document.cmbTelForm.submit();</script>";
                    Encoding Telencoding = System.Text.Encoding.GetEncoding("gb2312");
                    // The encoding is switched to GB2312 for the write and then set back to UTF-8
                    // before the method returns.
                    Response.ContentEncoding = Telencoding;
                    MeltaRoLogger.AddLogger(payDatacode);
                    Response.Write(htmlCode);
                    // This marker is what stops Page_Load from redirecting or showing its error
                    // for this case.
                    result = "cmbTel";
                    Encoding utfencoding = System.Text.Encoding.GetEncoding("utf-8");
                    Response.ContentEncoding = utfencoding;
                    break;
                #endregion

                #region 银联在线支付
                // Case 40 fills the ChinaUnionPay static fields, passes them as a positional array
                // to createPayHtml, and writes the form it returns.
                case 40:
                    // securityKey is set before createPayHtml runs, since it is a static field on
                    // ChinaUnionPay.
                    ChinaUnionPay.securityKey = paymentDetails.PrivateKey;  // the merchant key of the Payment row signs the request
                    // 交易参数
                    String[] parms = {
                        ChinaUnionPay.version,                              //版本号
                        ChinaUnionPay.charset,                              //字符编码
                        ChinaUnionPay.transType,                            //交易类型
                        ChinaUnionPay.origQid = "",                         //原交易流水号
                        ChinaUnionPay.merId = paymentDetails.UserID.Split('|')[0].ToString(),      //商户代码
                        ChinaUnionPay.merAbbr = config.SiteName,                      //商户简称
                        ChinaUnionPay.acqCode = "",           //收单机构代码
                        ChinaUnionPay.merCode = "",                   //商户类别
                        ChinaUnionPay.commodityUrl = "",                      //商品URL
                        ChinaUnionPay.commodityName = orderDetails.OrderNo,        //商品名称
                        ChinaUnionPay.commodityUnitPrice = (orderDetails.TotalPrice / orderDetails.Quantity * 100).ToString("f0"),         //商品单价
                        ChinaUnionPay.commodityQuantity = orderDetails.Quantity.ToString(),       //商品数量
                        ChinaUnionPay.commodityDiscount = (orderDetails.ShipPrice*100).ToString("f0"),       //商品优惠
                        ChinaUnionPay.transferFee = (orderDetails.ShipPrice*100).ToString("f0"),        //运输费用
                        ChinaUnionPay.orderNumber = orderDetails.OrderNo,          //订单号
                        ChinaUnionPay.orderAmount = (orderDetails.NeedPayMoney*100).ToString("f0"),       //交易金额
                        ChinaUnionPay.orderCurrency = "156",          //交易币种
                        ChinaUnionPay.orderTime = DateTime.Now.ToString("yyyyMMddHHmmss"),  //交易时间
                        ChinaUnionPay.customerIp = MeltaRo.Common.Utils.GetIP(),           //IP地址
                        ChinaUnionPay.customerName = "",                    //姓名
                        ChinaUnionPay.defaultPayType = "",                  //默认支付方式
                        ChinaUnionPay.defaultBankNumber = "",               //默认银行卡号
                        ChinaUnionPay.transTimeout = "120000",              //交易超时时间
                        ChinaUnionPay.frontEndUrl= MeltaRo.Common.Utils.webSite + "payment/ChinaUnionPay_Return.aspx",             //前台通知URL
                        ChinaUnionPay.backEndUrl = MeltaRo.Common.Utils.webSite + "payment/ChinaUnionPay_Notify.aspx",             //后台通知URL
                        ChinaUnionPay.merReserved = "",                     //商户保留域 
                    };

                    // 构造提交支付网关表单
                    String form = ChinaUnionPay.createPayHtml(parms);

                    // The full form is written to the application log.
                    MeltaRoLogger.AddLogger(form);
                    // The response charset is set to ChinaUnionPay.charset, so the header and the
                    // bytes written match.
                    Response.ContentType = "text/html;charset= " + ChinaUnionPay.charset;
                    Response.ContentEncoding = Encoding.GetEncoding(ChinaUnionPay.charset);
                    // Any write failure comes back as a plain Exception that carries only the
                    // original message.
                    try
                    {
                        Response.Write(form);
                    }
                    catch (Exception ex)
                    {
                        throw new Exception(ex.Message);
                    }
                    // Ends the request after the form is written.
                    Response.End();
                    break;
                #endregion
            }

            // For cases that end the response this line is never reached; for others it hands the
            // URL, "", or "cmbTel" back to Page_Load.
            return result;
        }
        #endregion
        #endregion

        /// <summary>
        /// Builds a number from today's yyMMdd by swapping its first two characters, e.g. "abcdef"
        /// becomes "bacdef", and parses it as long.
        /// </summary>
        public long GetTenpayOrderNo()
        {
            string orderDate = System.DateTime.Now.ToString("yyMMdd");
            string od = orderDate;
            string s = orderDate;
            od = od.Substring(0, 1);
            s = s.Substring(1, 1);
            // od now holds the second character followed by the first.
            od = s + od;
            s = orderDate.Substring(2, 4);
            od = od + s;
            // A leading '0' after the swap is lost in the parse, so the result can have five
            // digits instead of six.
            return long.Parse(od);
        }

        /// <summary>
        /// Empty body; OnInit calls it.
        /// </summary>
        private void InitializeComponent()
        {

        }
    }
}
