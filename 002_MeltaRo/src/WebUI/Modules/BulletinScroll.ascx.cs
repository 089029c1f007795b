namespace MeltaRo.WebUI.Modules
{
	using System;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Data.SqlClient;
	using MeltaRo.Utility;

	public class BulletinScroll : System.Web.UI.UserControl
	{
		public ConfigDetails config= new ConfigDetails();
		protected System.Web.UI.WebControls.Repeater rptBulletin;

		#region Web Form Designer generated code
		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: The ASP.NET Web Form Designer requires this call.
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
        
		private void Page_Load(object sender, System.EventArgs e)
		{
			ConfigDB configdb= new ConfigDB();
			config= configdb.GetSystemConfig();
			// Binds only on first load; postbacks rely on the repeater's view state.
			if(!IsPostBack)
				BindBulletin();
		}

		public string GetResourceString(string str)
		{
			return WebUtils.GetString(str);
		}

		/// <summary>
		/// The article count is fixed at 10 here, unlike Bulletin, which takes topNum.
		/// </summary>
		private void BindBulletin()
		{
			ArticleDB article= new ArticleDB();
			SqlDataReader dr= article.GetArticles(10);
			rptBulletin.DataSource= dr;
			rptBulletin.DataBind();
			// DataBind has consumed the reader, so it is closed at once.
			dr.Close();
		}
	}
}
