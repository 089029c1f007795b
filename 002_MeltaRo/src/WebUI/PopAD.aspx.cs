/*
 * Loads the advertisement record with ID 3 on the first request and exposes it through the public
 * ad field; on postbacks ad keeps the empty ADDetails it was constructed with.
 */
using System;

namespace MeltaRo.WebUI
{
	/// <summary>
	/// PopAD 的摘要说明。
	/// </summary>
	public class PopAD : System.Web.UI.Page
	{
		public Utility.ADDetails ad=new Utility.ADDetails();
		private void Page_Load(object sender, System.EventArgs e)
		{
			if (!this.IsPostBack)
			{
				Utility.ADDB adDB=new Utility.ADDB();
				ad=adDB.GetADDetails(3);
			}
		}
		public string GetResourceString(string str)
		{
			return WebUtils.GetString(str);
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
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
