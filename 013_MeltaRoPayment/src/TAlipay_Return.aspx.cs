/*
 * Handles the browser's return from a payment gateway after an order is paid. Page_Load loads the
 * order named by out_trade_no and its payment settings, asks the gateway through Get_Http whether
 * notify_id is genuine, and rebuilds the request signature using BubbleSort and GetMD5. The order
 * is marked paid and the display fields are filled only when the signature matches, the gateway
 * answers "true", the trade status is a paid one and total_fee equals the outstanding amount.
 * Otherwise the response ends with a failure message.
 */
using System;
namespace MeltaRo.Payment
{
    using System.Collections.Specialized;
    using System.Data;
    using System.Web;
    using System.Web.SessionState;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using System.Net;
    using System.Net.Security;
    using System.Text;
    using System.IO;
    using System.Security.Cryptography;

    using MeltaRo;
    using MeltaRo.Common;
    using MeltaRo.Utility;

    public class TAlipay_Return : PaymentBase
    {
        /// <summary>
        /// These three fields are set only on a successful check and otherwise stay null.
        /// </summary>
        protected string strOrderNO;
        protected string strPrice;
        protected string status;
        OrderDB orderDB = new OrderDB();
        PaymentDB paymentDB = new PaymentDB();
        
        private void Page_Load(object sender, System.EventArgs e)
        {

            // Verification runs on the first request only, not on postbacks.
            if (!IsPostBack)
            {
                OrderDetails od = orderDB.GetOrderDetails(orderDB.GetOrderID(Request.QueryString["out_trade_no"]));
                PaymentDetails pd = paymentDB.GetPaymentDetails(od.PaymentType);

                string url = "https://www.alipay.com/cooperate/gateway.do?";
                string strkey = pd.PrivateKey;
                // The partner ID is the second '|'-separated part of UserID, so a UserID without
                // '|' throws IndexOutOfRangeException.
                string partner = pd.UserID.Split('|')[1].ToString();

                //验证传入的支付宝交易号是否合法
                url += "service=notify_verify&partner=" + partner + "&notify_id=" +Request.QueryString["notify_id"];
                // On a network error Get_Http returns error text instead of "true", so the check
                // below fails.
                string backReturn = Get_Http(url, 120000);
                
                NameValueCollection coll = Request.QueryString;
                String[] requestarr = coll.AllKeys;
                // Keys are sorted ordinally, so for example total_fee, out_trade_no and sign
                // become out_trade_no, sign, total_fee.
                String[] Sortedstr = BubbleSort(requestarr);
                StringBuilder prestr = new StringBuilder();
                for (int i = 0; i < Sortedstr.Length; i++)
                {
                    // Parameters with empty values, and sign and sign_type themselves, are left
                    // out of the string that is signed.
                    if ((Request.QueryString[Sortedstr[i]] != "") && (Sortedstr[i] != "sign") && (Sortedstr[i] != "sign_type"))
                    {
                        if (prestr.Length == 0)
                        {
                            prestr.Append(Sortedstr[i] + "=" + Request.QueryString[Sortedstr[i]]);
                        }
                        else
                        {
                            prestr.Append("&" + Sortedstr[i] + "=" + Request.QueryString[Sortedstr[i]]);
                        }
                    }
                }
                // The key follows the last pair with no separator, giving for example
                // "a=1&b=2KEY".
                prestr.Append(strkey);

                string mysign = GetMD5(prestr.ToString());
                string sign = Request.QueryString["sign"];
                string tradeStatus = Request.QueryString["trade_status"];
                decimal paidFee;
                // total_fee is parsed with the invariant culture, so "80.00" reads as 80 on any
                // server, and it must equal TotalPrice minus AdvancePayment exactly; a total of
                // 100 with 20 paid in advance needs 80.
                bool paidOk = (tradeStatus == "WAIT_SELLER_SEND_GOODS" || tradeStatus == "TRADE_FINISHED" || tradeStatus == "TRADE_SUCCESS")
                    && decimal.TryParse(Request.QueryString["total_fee"], System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out paidFee)
                    && paidFee == Convert.ToDecimal(od.TotalPrice - od.AdvancePayment);
                if (mysign == sign && backReturn == "true" && paidOk)
                {
                    orderDB.UpdateOrderPayStatus(Request.QueryString["out_trade_no"], 2);
                    strOrderNO = Request.QueryString["out_trade_no"];
                    strPrice = Request.QueryString["total_fee"];
                    status = "支付成功";
                }
                else
                {
                    Response.Write("支付失败");
                    // Response.End stops the page here, so nothing after the failure text is
                    // rendered.
                    Response.End();
                }

            }

        }

        /// <summary>
        /// Hashes the UTF-8 bytes and writes each byte as two lowercase hex digits, with byte 0x0a
        /// giving "0a", for a 32-character result.
        /// </summary>
        public static string GetMD5(string s)
        {
            MD5 md5 = new MD5CryptoServiceProvider();
            byte[] t = md5.ComputeHash(System.Text.Encoding.GetEncoding("utf-8").GetBytes(s));
            StringBuilder sb = new StringBuilder(32);
            for (int i = 0; i < t.Length; i++)
            {
                sb.Append(t[i].ToString("x").PadLeft(2, '0'));
            }

            return sb.ToString();
        }


        /// <summary>
        /// Sorts the given array in place by ordinal comparison and returns that same array. Each
        /// pass moves the smallest remaining item down to index i, and a pass with no swap ends the
        /// sort early.
        /// </summary>
        public static string[] BubbleSort(string[] R)
        {
            int i, j; //交换标志 
            string temp; //记录临时中间值 
            for (i = 0; i < R.Length; i++) //循环到R.Length-2次 
            {
                bool exchange = false;
                for (j = R.Length - 2; j >= i; j--) //注．置换条件不同将导致从小到大或从大到小排序的效果
                {
                    if (String.CompareOrdinal(R[j + 1], R[j]) < 0)  //大于表达式 
                    {
                        temp = R[j + 1];  //交换 
                        R[j + 1] = R[j];
                        R[j] = temp;
                        exchange = true; //发生了交换，故将交换标志置为真 
                    }
                }
                if (!exchange) //本趟排序未发生交换，提前终止算法
                {
                    break;
                }
            }
            return R;
        }



        //获取URL返回值 a_strUrl:URL字符串 timeout:过期时间（单位：毫秒）
        public string Get_Http(string a_strUrl, int timeout)
        {
            string strResult;
            try
            {
                HttpWebRequest myReq = (HttpWebRequest)HttpWebRequest.Create(a_strUrl);
                // The timeout is in milliseconds, so the 120000 passed above is two minutes.
                myReq.Timeout = timeout;
                HttpWebResponse HttpWResp = (HttpWebResponse)myReq.GetResponse();
                Stream myStream = HttpWResp.GetResponseStream();
                StreamReader sr = new StreamReader(myStream, Encoding.Default);
                StringBuilder strBuilder = new StringBuilder();
                while (-1 != sr.Peek())
                {
                    strBuilder.Append(sr.ReadLine());
                }

                strResult = strBuilder.ToString();
                sr.Close();
                HttpWResp.Close();
            }
            catch (Exception exp)
            {
                strResult = "错误：" + exp.Message;
            }

            return strResult;
        }


		#region Web 窗体设计器生成的代码
		/// <summary>
		/// Calls the base first and then hooks Page_Load to the Load event through
		/// InitializeComponent.
		/// </summary>
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			base.OnInit(e);
			InitializeComponent();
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
