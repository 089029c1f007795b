/*
 * Handles the payment gateway's return for an order found by its billno. It sets no-cache headers,
 * loads the order and its payment settings, and copies the posted fields into the page labels. It
 * then requires all eight posted fields to be present and rebuilds the MD5 signature from them and
 * the merchant key. Only a matching signature, a "Y" result and the exact amount can move an order
 * from status 0 to status 2 with a log line.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Web.Security;
using MeltaRo.Utility;
using MeltaRo.Common;
using MeltaRo.Entity;

namespace MeltaRo.WebUI
{
	/// <summary>
	/// IspOrderReturnBy 的摘要说明。
	/// </summary>
	public class IspOrderReturnBy : System.Web.UI.Page
	{
		protected System.Web.UI.HtmlControls.HtmlForm form1;
		protected System.Web.UI.WebControls.Label succ;
		protected System.Web.UI.WebControls.Label billno;
		protected System.Web.UI.WebControls.Label amount;
		protected System.Web.UI.WebControls.Label mydate;
		protected System.Web.UI.WebControls.Label ipsbillno;
		protected System.Web.UI.WebControls.Label currency_type;
		protected string signature1;

		public OrderDetails order=new OrderDetails();


		protected void Page_Load(object sender, System.EventArgs e)
		{
			// These headers and the already-expired date keep browsers and proxies from caching
			// the result page.
			Response.AddHeader( "Pragma","No-Cache");
			Response.Buffer=true;
			Response.ExpiresAbsolute=System.DateTime.Now.AddSeconds(-1);
			Response.Expires=0;
			Response.CacheControl="no-cache";
	
			OrderDB db = new OrderDB();
			int orderid=db.GetOrderID(Request["billno"].ToString());

			order=db.GetOrderDetails(orderid);


			PaymentDB paydb=new PaymentDB();
			PaymentDetails paydetail = paydb.GetPaymentDetails(order.PaymentType);
			string tmpstr=paydetail.UserID;
			string MerCode=tmpstr.Split('|')[0].ToString();

			string billno=Request["billno"];
			string amount =Request["amount"]; 
			string mydate =Request["date"]; 
			string ipsbillno =Request["ipsbillno"]; 
			string succ =Request["succ"]; 
			string retEncodeType =Request["retEncodeType"]; 
			string currency_type =Request["currency_type"]; 
			string signature =Request["signature"]; 
			
			this.billno.Text =billno;
			this.amount.Text=amount;
			this.mydate.Text=mydate;
			this.ipsbillno.Text=ipsbillno;
			this.succ.Text =(succ =="Y")?"支付成功":"支付失败:"+Request["msg"];
			this.currency_type.Text=currency_type;

			// If any of these fields is missing, the page writes an error and Response.End stops
			// the request before the signature is computed.
			if(billno==null || amount==null || mydate==null || ipsbillno==null || succ==null || retEncodeType == null || currency_type== null || signature == null )
			{
				Response.Write("支付信息有误 !");
				Response.End();
			}
			else
			{
				string MerKey =paydetail.PrivateKey.ToString();
				string content = billno+amount+mydate+succ+ipsbillno+currency_type+MerKey; 
				// The fields are hashed in the order billno, amount, date, succ, ipsbillno,
				// currency_type, key. The hash is hex-encoded and lower-cased, then compared
				// case-sensitively with the posted signature.
				signature1 = FormsAuthentication.HashPasswordForStoringInConfigFile(content, "MD5").ToLower();
				if (signature1 != signature)
				{
					Response.Write("签名验证不正确 !");
					Response.End();
				}
				else
				{
					// The payment counts only when succ is "Y" and amount equals NeedPayMoney in
					// fixed-point form. A NeedPayMoney of 100 needs amount "100.00", so "100"
					// fails.
					if(succ=="Y" && amount==string.Format("{0:f}", order.NeedPayMoney))
					{
						// The status 0 guard means repeated returns for an already-paid order
						// leave the order and its log unchanged.
						if(order.Status==0)
						{
							string log="<font color=red>Modified By 环讯在线支付,本次在线交易号:"+billno+",完成时间:"+DateTime.Now+"</font><br>";

							db.UpdateOrderPayStatus(orderid,2,log);
						}
					}
				}
			}
		}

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
}
