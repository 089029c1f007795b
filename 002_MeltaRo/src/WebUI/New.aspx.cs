/*
 * Loads the system settings into config on the first request only; on a postback config stays a
 * freshly constructed ConfigDetails.
 */
using System;
using System.Web.UI;
using System.Data.SqlClient;
using MeltaRo.Utility;

namespace MeltaRo.WebUI
{
	public class New : System.Web.UI.Page 
	{
		public ConfigDetails config=new ConfigDetails();
		protected System.Web.UI.WebControls.Repeater rptCat;

		private void Page_Load(object sender, System.EventArgs e)
		{
			if(!IsPostBack)
			{
				//获取系统设置
				ConfigDB configDB=new ConfigDB();
				this.config=configDB.GetSystemConfig();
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
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion


	}
}
