namespace MeltaRo.WebUI.Modules
{
	using System;
	using System.Web.UI.WebControls;
	using System.Data.SqlClient;
	using MeltaRo.Utility;

	/// <summary>
	/// Carries only the config, reloaded on every Load, and the resource-string lookup. It binds no
	/// data of its own.
	/// </summary>
	public class Currency : System.Web.UI.UserControl
	{
		public ConfigDetails config= new ConfigDetails();

		private void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面
			ConfigDB configdb= new ConfigDB();
			config= configdb.GetSystemConfig();
		}
		public string GetResourceString(string str)
		{
			return WebUtils.GetString(str);
		}
		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}

}
