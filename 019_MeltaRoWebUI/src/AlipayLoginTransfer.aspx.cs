/*
 * Sends the visitor to the Alipay gateway for user authentication: the service name, partner, MD5
 * sign type, key, gb2312 charset and return URL go to AliPayOnline.CreatUrl, which builds the
 * request URL that the browser is redirected to.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;
using MeltaRo.Common;
using MeltaRo.Entity;
using System.Configuration;

namespace MeltaRo.WebUI
{
	/// <summary>
	/// AlipayLoginTransfer 的摘要说明。
	/// </summary>
	public class AlipayLoginTransfer : System.Web.UI.Page
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;

		protected void Page_Load(object sender, System.EventArgs e)
		{
			string aliUrl="https://www.alipay.com/cooperate/gateway.do?";
			string service ="user_authentication";
			string signType="MD5";      //加签技术
			string key="YOUR_ALIPAY_KEY";
			string partner ="YOUR_ALIPAY_PARTNER_ID";
			string inputCharset ="gb2312";
			// The return URL is rebuilt from the current host and the "Folder" app setting, always
			// over http, so Alipay_ReturnLogin.aspx must live under that folder.
			string returnUrl="http://"+Request.Url.Authority+"/"+ConfigurationSettings.AppSettings["Folder"]+"Alipay_ReturnLogin.aspx";

			AliPayOnline net = new AliPayOnline();
			string url=net.CreatUrl(aliUrl,service,partner,signType,key,returnUrl,inputCharset); 
			Response.Redirect(url);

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
