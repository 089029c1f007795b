/*
 * Handles the payment gateway's return call: it loads the order named by the OrderID request
 * value, takes the merchant id and key from that order's payment method, then reads the gateway's
 * r0–r9 and hmac query fields. The callback is accepted only if the HMAC verifies and the returned
 * order number and amount match the stored order. On acceptance it writes a success message and
 * moves a pending order to status 2; otherwise it writes a tamper message.
 */
namespace MeltaRo.WebUI
{
	using System;
    using com.yeepay;
    using MeltaRo.Utility;



    /// <summary>
    /// 重定向页
    /// </summary>
    public class CallbackYeepay : System.Web.UI.Page
    {
        public OrderDetails order = new OrderDetails();
        /// <summary>
        /// These two fields are static, so every instance of the page shares them and each
        /// request's Page_Load overwrites the values set by any other.
        /// </summary>
        public static string merchantId;//商户编号
        public static string keyValue;//交易Key

        //业务类型
        public string sCmd;
        //支付结果
        public string sErrorCode;
        //易宝支付交易流水号
        public string sTrxId;
        //支付金额
        public string amount;
        //交易币种
        public string cur;
        //商品分类码
        public string productId;
        //商家订单号
        public string orderId;
        //商家会员ID
        public string userId;
        //商家扩展信息
        public string mp;
        //交易结果返回类型
        public string bType;
        //校验HMAC
        public string svrHmac;

        //校验加密串
        public bool isOk;

		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		
		/// <summary>
		/// 回调处理
		/// 确认支付时也会产生回掉
		/// </summary>
		protected void Page_Load(object sender, System.EventArgs e)
        {
            OrderDB orders = new OrderDB();
            // An absent or non-numeric OrderID makes this line throw, so no response below is
            // written.
            int orderid = int.Parse(Request["OrderID"].ToString());
            order = orders.GetOrderDetails(orderid);

            PaymentDB q = new PaymentDB();
            PaymentDetails paymentDetail = q.GetPaymentDetails(order.PaymentType);

            string userid = paymentDetail.UserID.ToString();

            char[] delimiterChars = { '|' };

            // The stored UserID may hold several '|'-separated values, and only the first is the
            // merchant id; for example "123|abc" gives "123".
            merchantId = userid.Split(delimiterChars)[0].ToString();
            keyValue = paymentDetail.PrivateKey;//交易Key

            sCmd = Request.QueryString["r0_Cmd"];//业务类型
            sErrorCode = Request.QueryString["r1_Code"];//支付结果
            sTrxId = Request.QueryString["r2_TrxId"];//易宝支付交易流水号
            amount = Request.QueryString["r3_Amt"];//支付金额
            cur = Request.QueryString["r4_Cur"];//交易币种
            productId = Request.QueryString["r5_Pid"];//商品分类码
            orderId = Request.QueryString["r6_Order"];//商家订单号
            userId = Request.QueryString["r7_Uid"];//商家会员ID
            mp = Request.QueryString["r8_MP"];//商家扩展信息
            bType = Request.QueryString["r9_BType"];//交易结果返回类型
            svrHmac = Request.QueryString["hmac"];//校验HMAC

            // The amount is compared as text against NeedPayMoney formatted with two decimals in
            // the current culture, so 100 must come back as "100.00". A returned "100.0" fails the
            // check.
            isOk = com.yeepay.Buy.VerifyCallback(merchantId, keyValue, sCmd, sErrorCode, sTrxId, amount, cur, productId, orderId, userId, mp, bType, svrHmac)
                && orderId != null && orderId.Trim() == orderid.ToString() && amount == string.Format("{0:f}", order.NeedPayMoney);
            if (isOk == true)
            {
                Response.Write("SUCCESS交易成功!<br>商家订单号:" + orderId + "<br>交易金额:" + amount + "<br>YeePay易宝交易流水号:" + sTrxId + "<BR>");
                // Only a status-0 order is updated, so a repeated callback writes the success text
                // again but leaves the order unchanged.
                if (order.Status == 0) //如果订单为待确认订单
                {
                    string note = "<font color=red>Modified By YeePay易宝支付,本次在线交易号:" + orderId + ",完成时间:" + DateTime.Now.ToString() + "</font><br>";
                    orders.UpdateOrderPayStatus(orderid, 2, note);//如果支付成功则将订单改为交易成功订单
                }
            }
            else
            {
                Response.Write("交易签名被篡改");
            }
        } 

        #region Web 窗体设计器生成的代码
		/// <summary>
		/// InitializeComponent runs before base.OnInit, so designer wiring is in place when the
		/// base raises Init.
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

		}
		#endregion
    }
}
