/*
 * Shows the gift list, but only when WebUtils.GiftApply accepts the request URL. Otherwise it
 * redirects to the shop home page, which is index.html when the configuration's html value is
 * non-empty and Default.aspx when it is empty.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Configuration;
using MeltaRo.Utility;

namespace MeltaRo.WebUI
{
	/// <summary>
	/// Gifts 的摘要说明。
	/// </summary>
	public class Gifts : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.DataList dlList;
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.TextBox TextBox1;
		public MeltaRo.Utility.ConfigDetails config=new MeltaRo.Utility.ConfigDetails();		
		private void Page_Load(object sender, System.EventArgs e)
		{
			MeltaRo.Utility.ConfigDB bll=new MeltaRo.Utility.ConfigDB();
			// The configuration is reloaded on every request, before the check that needs it.
			config=bll.GetSystemConfig();      	 
			if(!WebUtils.GiftApply(Request.Url.ToString()))
			{
				string url = "/"+ConfigurationSettings.AppSettings["ShopFolder"];
				if(config.html!="")url+="index.html"; else url+="Default.aspx";
				Response.Write(WebUtils.Redirect(url)); 
			}
			
		}
		/// <summary>
		/// Binds every gift from the parameterless GetDSGifts to dlList, while GiftInfo loads only
		/// the ids in its session list.
		/// </summary>
		public void BindList()
		{
			MeltaRo.Utility.GiftDB dataObj=new MeltaRo.Utility.GiftDB();
			dlList.DataSource=dataObj.GetDSGifts();	
			dlList.DataBind();
		}
		public string GetResourceString(string str)
		{
			return WebUtils.GetString(str);
		}
		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
		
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
