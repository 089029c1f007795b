/*
 * On every load, postbacks included, Page_Load sets ltrError to a fixed Chinese error message.
 * GetResourceString forwards a key to WebUtils.GetString so the page can fetch localized text.
 */
namespace MeltaRo.WebUI
{
	using System;
	using System.Web.UI.WebControls;

	/// <summary>
	/// ErrorPage 的摘要说明。
	/// </summary>
	public class ErrorPage : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Literal ltrError;
		private void Page_Load(object sender, System.EventArgs e)
		{
			ltrError.Text="页面出错！";
		}

		public string GetResourceString(string str)
		{
			return WebUtils.GetString(str);
		}

		#region Web Form 设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器
		/// 修改此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
