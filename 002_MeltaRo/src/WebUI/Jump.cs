/*
 * Stores the "code" query value in a one-month cookie when WebUtils.Agent accepts the request URL,
 * then redirects to the configured ShopFolder on the same host.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
namespace MeltaRo.WebUI
{
	public class Jump : System.Web.UI.Page
	{
		private void Page_Load(object sender, System.EventArgs e)
		{
			// The cookie is written only when both checks pass, but the redirect below runs either
			// way.
			if(WebUtils.Agent(Request.Url.ToString()) && Request.QueryString["code"]!=null)
			{
				HttpCookie codeCookie = new HttpCookie("code");
				string szCode = Request.QueryString["code"].ToString();
				codeCookie.Value = szCode;
				DateTime currentTime = DateTime.Now;
				// Expiry is one calendar month after the server's local time.
				codeCookie.Expires = currentTime.AddMonths(1);
				Response.Cookies.Add(codeCookie);
			}
			// An empty "url" counts as missing and leads to the ShopFolder root.
			if(Request.QueryString["url"]!=null && Request.QueryString["url"]!="")
			{
				// The "url" value is appended right after ShopFolder with no separator added.
				Response.Redirect("http://"+Request.Url.Host+"/"+System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"]+Request.QueryString["url"]);
			}
			else
			{
				Response.Redirect("http://"+Request.Url.Host+"/"+System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"]);
			}
		}
		#region Web 窗体设计器生成的代码
		/// <summary>
		/// InitializeComponent attaches Page_Load to the Load event.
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
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion
	}
}
