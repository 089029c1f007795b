/*
 * Answers a payment notification request with "Y" or "Error". The request fields are read through
 * DelStr, and the Alipay notify_query endpoint is asked whether msg_id matches this account and
 * order_no. The action field then chooses the branch: "test" just answers, "sendOff" marks the
 * order paid once the amount checks out, and "checkOut" marks it shipped.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;

namespace MeltaRo.WebUI
{
	/// <summary>
	/// AlipayReceive 的摘要说明。
	/// </summary>
	public class AlipayReceive : System.Web.UI.Page
	{
		#region 页面事件
		private void Page_Load(object sender, EventArgs e)
		{
			// res changes to "Y" only in a branch that passes its checks, so any other action, or
			// any failed check, answers "Error".
			string res = "Error";
			
			OrderDB orderDB = new OrderDB();
	
			try
			{
				// Every field goes through DelStr, so a missing field becomes "" rather than null.
				string msg_id =DelStr(Request["msg_id"]);
				string order_no=DelStr(Request["order_no"]);
				string gross   =DelStr(Request["gross"]);
				string buyer_email=DelStr(Request["buyer_email"]);
				string buyer_name=DelStr(Request["buyer_name"]);
				string buyer_address=DelStr(Request["buyer_address"]);
				string buyer_zipcode=DelStr(Request["buyer_zipcode"]);
				string buyer_tel   =DelStr(Request["buyer_tel"]);
				string buyer_mobile=DelStr(Request["buyer_mobile"]);
				string action        =DelStr(Request["action"]);
				string date            =DelStr(Request["date"]);
				string ac               =DelStr(Request["ac"]);
		
				string ret="false";
				string url = "https://notify.alipay.com/trade/notify_query.do?";
				string _id="填写您的支付宝帐号";
		
				// The endpoint's whole response body ends up in ret, and the branches below accept
				// only the exact text "true".
				url=url+"msg_id="+msg_id+"&email="+_id+"&order_no="+order_no;
		
				System.Uri u = new System.Uri(url);
				System.Net.WebRequest wr = System.Net.WebRequest.Create(u);
				using (System.Net.WebResponse wresp = wr.GetResponse())
				using (System.IO.Stream   s = wresp.GetResponseStream())
				using (System.IO.StreamReader sr = new System.IO.StreamReader(s))
				{
					ret = sr.ReadToEnd();
				}

				// "test" answers "Y" without looking at ret or touching any order.
				if(action== "test")
					res = "Y";
				else if(action =="sendOff")
				{ 
					OrderDetails order = orderDB.GetOrderDetails(orderDB.GetOrderID(order_no));
					// The paid amount must equal the outstanding balance. For example, total 100
					// with advance 20 needs gross 80, and "80.00" also matches because decimals
					// are compared. An empty gross makes decimal.Parse throw, which ends in the
					// catch.
					if(ret =="true" && decimal.Parse(gross) == order.TotalPrice - order.AdvancePayment)
					{
						orderDB.UpdateOrderPayStatus(order_no , 2);
						res="Y";
					}
				}
				else if(action=="checkOut")
				{ 
					if(ret =="true")
					{
						res="Y";
						orderDB.UpdateOrderShippingStatus(order_no,2);

					}
				}


				Response.Write(res);
			}
			catch (Exception ex)
			{ 
				// Network failures from GetResponse, parse errors and database errors all end here
				// and answer "Error".
				System.Diagnostics.Trace.WriteLine(ex.ToString());
				Response.Write("Error");
			}
		}

		public string GetResourceString(string str)
		{
			return WebUtils.GetString(str);
		}

		/// <summary>
		/// Null or empty input returns "". Otherwise each listed character is removed, for example
		/// "A 1;" becomes "A1". "%20" is removed before "%", because removing "%" first would leave
		/// a stray "20".
		/// </summary>
		public string DelStr(string Str)
		{
			string Words = "" ;
			if( Str != null && Str !="")
			{
				Words=Str.Replace(";","");
				Words=Words.Replace("'","");
				Words=Words.Replace("&","");
				Words=Words.Replace(" ","");
				Words=Words.Replace("　","");
				Words=Words.Replace("%20","");
				Words=Words.Replace("--","");
				Words=Words.Replace("==","");
				Words=Words.Replace("<","");
				Words=Words.Replace(">","");
				Words=Words.Replace("%","");		
			}
			return Words;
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
