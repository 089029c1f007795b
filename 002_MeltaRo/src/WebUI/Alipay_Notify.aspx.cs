/*
 * Handles Alipay's posted payment notification without writing any output. The order named by
 * out_trade_no chooses the payment settings, which supply the signing key and partner ID. The
 * gateway's notify_verify call is asked whether notify_id is genuine. The form fields are sorted,
 * joined and hashed with the key through BubbleSort and GetMD5, and the result is compared with
 * the posted sign. The order is marked paid only when the signature matches, the gateway replied
 * "true" and trade_status is one of three paid states.
 */
using System;
using System.Data;
using System.Collections.Specialized;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;
using System.IO;
using System.Text;
using System.Net;
using System.Security.Cryptography;

namespace MeltaRo.WebUI
{
	/// <summary>
	/// Alipay_Notify 的摘要说明。
	/// </summary>
	public class Alipay_Notify : System.Web.UI.Page
	{
		#region 定义变量成员
		
		private OrderDB orderDB = new OrderDB();
		private PaymentDB paymentDB = new PaymentDB();

		#endregion

		#region 页面事件

		private void Page_Load(object sender, EventArgs e)
		{
			if ( !IsPostBack )
			{
				//定义在线支付接口访问URL
				int orderID = orderDB.GetOrderID(Request.Form["out_trade_no"]);
				OrderDetails orderInfo = orderDB.GetOrderDetails(orderID);
				// The order's PaymentType picks which payment settings supply the key and UserID.
				PaymentDetails paymentInfo = paymentDB.GetPaymentDetails(orderInfo.PaymentType);
				string alipayURL = "https://www.alipay.com/cooperate/gateway.do?";

                string key = paymentInfo.PrivateKey; //交易安全检验码
				string partnerID = paymentInfo.UserID;                        //合作者身份ID
                // UserID holds '|'-separated values, and here the second one is the partner ID:
                // "A|B" gives "B". A value with no '|' makes index 1 throw.
                partnerID = partnerID.Split('|')[1].ToString();
				
				alipayURL = alipayURL + "service=notify_verify&partner="+partnerID+"&notify_id="+Request.Form["notify_id"];

				//获取支付宝服务器ATN结果
                string responseTxt = Get_Http(alipayURL, 120000);

				int i;	

				//待签名参数数组集
				NameValueCollection coll;
				coll=Request.Form;                     
				String[] requestItem=coll.AllKeys;	
				// Keys are put in ordinal order so the joined string follows the order in which
				// the fields were signed.
				String[] sortedstr=BubbleSort(requestItem);
 
				//参数字符串集
				string myprestr="";
				//参数字符串拼接
				for (i = 0; i < sortedstr.Length; i++)
				{
					// Empty values and the sign and sign_type fields are skipped. For example,
					// form b=2, a=1, sign=x joins to "a=1&b=2".
					if (Request.Form[sortedstr[i]]!="" && sortedstr[i] != "sign" && sortedstr[i] != "sign_type")
					{
						if(myprestr=="")
						{
							myprestr = sortedstr[i] + "=" + Request.Form[sortedstr[i]] ;

						}
						else
						{
							myprestr = myprestr + "&" + sortedstr[i] + "=" + Request.Form[sortedstr[i]];
						}
					}
				}

				// The key is appended with no separator, giving "a=1&b=2" followed by the key.
				myprestr += key;

				//MD5加密（md5(signStr)）
				string mysign = GetMD5(myprestr);
				//传过来的状态
				string mystatus= Request.Form["sign"];

				// The comparison is case-sensitive, and GetMD5 produces lowercase hex.
				if(mysign==mystatus)
				{					
					if(responseTxt == "true" && (Request.Form["trade_status"] == "WAIT_SELLER_SEND_GOODS" || Request.Form["trade_status"] == "TRADE_FINISHED" || Request.Form["trade_status"] == "TRADE_SUCCESS"))	//判断是否在支付宝消息验证地址确认是支付宝返回,且已付款
					{
						// 写入支付状态
						orderDB.UpdateOrderPayStatus(Request.Form["out_trade_no"] , 2);						
					}
				}
			}			
		}
		#endregion

		#region MD5签名函数

		//MD5签名函数
		public static string GetMD5(string s)
		{
			// Hashes the UTF-8 bytes of s and writes each of the 16 bytes as two lowercase hex
			// digits, giving 32 characters. PadLeft keeps the width: byte 0x0A prints as "a",
			// which becomes "0a".
			MD5 Md5 = new MD5CryptoServiceProvider();
			byte[] t = Md5.ComputeHash(Encoding.GetEncoding("utf-8").GetBytes(s));
			StringBuilder sb = new StringBuilder(32);
			for(int i=0;i<t.Length;i++)
			{
				sb.Append(t[i].ToString("x").PadLeft(2,'0'));
			}
			return sb.ToString();
		}

		#region 冒泡排序法

		/// <summary>
		/// 冒泡排序法
		/// </summary>
		/// <param name="R"></param>
		/// <returns></returns>
		public static string[]  BubbleSort(string[] R)
		{
			// Sorts R in place and returns the same array. Each pass walks from the end toward i,
			// carrying the smallest remaining key to position i. A pass with no swaps ends the
			// sort early: ["c","a","b"] becomes ["a","c","b"], then ["a","b","c"], and the third
			// pass swaps nothing and breaks.
			int i,j;
			string temp;
			bool exchange;

			for (i=0; i < R.Length; i++)
			{
				exchange = false;
				for(j=R.Length-2; j>=i; j--)
				{
					// CompareOrdinal compares character codes, so "Z" sorts before "a".
					if (System.String.CompareOrdinal(R[j+1],R[j])<0)
					{
						temp = R[j+1];
						R[j+1] = R[j];
						R[j] = temp;
						exchange=true;
					}
				}
				if(!exchange){
					break;
				}
			}
			return R;
		}

		#endregion

		#endregion

		#region 支付宝提供的获取反馈数据的方法
		
		/// <summary>
		/// 获取反馈数据
		/// </summary>
		/// <param name="a_strUrl">访问的URL</param>
		/// <param name="timeout">超时时间</param>
		/// <returns>反馈数据</returns>
		public string Get_Http(string a_strUrl, int timeout)
		{
			string strResult;
			try
			{
				HttpWebRequest myReq = (HttpWebRequest)HttpWebRequest.Create(a_strUrl);
				myReq.Timeout = timeout;
				using (HttpWebResponse HttpWResp = (HttpWebResponse)myReq.GetResponse())
				using (Stream myStream = HttpWResp.GetResponseStream())
				using (StreamReader sr = new StreamReader(myStream, Encoding.Default))
				{
					StringBuilder strBuilder = new StringBuilder();
					// Reading line by line drops the line breaks, so a body of "true\r\n" becomes
					// "true".
					while (-1 != sr.Peek())
					{
						strBuilder.Append(sr.ReadLine());
					}

					strResult = strBuilder.ToString();
				}
			}
			catch(Exception exp)
			{
				// Errors come back as text starting with the prefix, and the caller treats that as
				// not verified.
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
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

	}
}
