/*
 * Handles a Yeepay payment callback whose query string carries r0_Cmd through r9_BType and hmac.
 * The order number in r5_Pid finds the order, and the order's payment settings supply the merchant
 * ID and key. Buy.VerifyCallback checks the signature, and r3_Amt must also equal the outstanding
 * balance. On success the page writes a receipt and marks the order paid if it was still unpaid;
 * otherwise it writes a tampering message.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;
using com.yeepay;

namespace MeltaRo.WebUI
{
	/// <summary>
	/// CallbackYeepay 的摘要说明。
	/// </summary>
	public class CallbackYeepay : System.Web.UI.Page
	{

		#region 定义变量成员
		public OrderDetails order=new OrderDetails();

        /// <summary>
        /// These fields are static, so every page instance shares them, and each load overwrites
        /// them before they are used.
        /// </summary>
        public static String merchantId; //p1_MerId
        public static String keyValue;

        #region 返回参数
        public String sCmd;
        public String sErrorCode;
        public String sTrxId;
        public String amount;
        public String cur;
        public String productId;
        public String orderId;
        public String userId;
        public String mp;
        public String bType;
        public String svrHmac;
        #endregion
        #endregion

        #region 控件
        public bool isOk;
        #endregion

        #region 页面事件
        private void Page_Load(object sender, EventArgs e)
		{

			OrderDB orderDB=new OrderDB();
			// The order number that was sent in r5_Pid is turned into the internal order ID.
			int orderID=orderDB.GetOrderID(Request.QueryString["r5_Pid"]); //支付请求以订单号签入r5_Pid
			order=orderDB.GetOrderDetails(orderID);

			PaymentDB paymentDB = new PaymentDB();
			PaymentDetails paymentInfo = paymentDB.GetPaymentDetails(order.PaymentType);            

            string partnerID = paymentInfo.UserID;
            // Here the merchant ID is the first '|' segment of UserID, so "M|P" gives "M".
            merchantId = partnerID.Split('|')[0].ToString();
            keyValue = paymentInfo.PrivateKey;

            #region 返回参数
            sCmd = Request.QueryString["r0_Cmd"];
            sErrorCode = Request.QueryString["r1_Code"];
            sTrxId = Request.QueryString["r2_TrxId"];
            amount = Request.QueryString["r3_Amt"];
            cur = Request.QueryString["r4_Cur"];
            productId = Request.QueryString["r5_Pid"];
            orderId = Request.QueryString["r6_Order"];
            userId = Request.QueryString["r7_Uid"];
            mp = Request.QueryString["r8_MP"];
            bType = Request.QueryString["r9_BType"];
            svrHmac = Request.QueryString["hmac"];
            #endregion

            // The amount is compared as text, with the balance formatted by "{0:f}" using the
            // current culture. A balance of 80 gives "80.00", so an r3_Amt of "80" fails.
            isOk = Buy.VerifyCallback(merchantId, keyValue, sCmd, sErrorCode, sTrxId, amount, cur, productId, orderId, userId,mp,bType,svrHmac)
                && amount == String.Format("{0:f}", (order.TotalPrice - order.AdvancePayment));

            #region 验证返回数据
            if (isOk)
            {
                Response.Write("SUCCESS交易成功!<br>商家订单号:" + orderId + "<br>交易金额:" + amount + "<br>YeePay易宝交易流水号:" + sTrxId + "<BR>");
                //到Shop的数据库中将交易成功的信息标明交易成功
                if(order.PayStatus==0)
				{
					// Only an order whose PayStatus is 0 is updated, so repeated callbacks do not
					// rewrite it. The note records r6_Order and the server's current time.
					string orderResult="<font color=red>Modified By YeePay易宝支付,本次在线交易号:"+orderId+",完成时间:"+System.DateTime.Now.ToString()+"</font><br>";
					orderDB.UpdateOrderPayStatus(orderID,2,orderResult);
				}


				}
            else
            {
                // A failed signature and a mismatched amount both produce this same message.
                Response.Write("交易签名被篡改");
            }

            #endregion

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
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion


	}
}
