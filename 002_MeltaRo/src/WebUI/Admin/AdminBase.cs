/*
 * Base page for the admin pages. Field initializers build the site root URL, and a Load handler
 * subscribed in OnInit reads config row 1 and the uKey settings on every request.
 */
using System;
using System.Configuration;
using System.Web;
using System.Web.UI.WebControls;
using MeltaRo.Utility;
using System.Net.Mail;
using System.Security.Cryptography;
using System.Web.Mail;
using System.Xml.Xsl;
using System.Web.UI;
using System.Web.UI.HtmlControls;

namespace MeltaRo.WebUI.Admin
{
	public class AdminBase:Page
	{
		public ConfigDetails config = new ConfigDetails();

		public string strChallenge = "";

		public bool uKeyEnabled;
		public string strUKeyCode;

		public string ShopFolder = System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"];
		public string webSite = "http://" + System.Web.HttpContext.Current.Request.Url.Host + (System.Web.HttpContext.Current.Request.Url.Port == 80 ? "" : ":" + System.Web.HttpContext.Current.Request.Url.Port) + "/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"];


		private void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面
			ConfigDB myConfig = new ConfigDB();
			config = myConfig.GetConfigDetails(1);
			strChallenge = WebUtils.GetUKeyChallengeString();
			this.uKeyEnabled = config.uKeyEnabled;
			this.strUKeyCode = config.UKeyCode;
		}

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			Load += new EventHandler(this.Page_Load);
			base.OnInit(e);
		}
		#endregion
        
	}
}
