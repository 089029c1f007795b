/*
 * A left-navigation menu control that binds the top-level categories to one repeater on the first
 * request. Its public helpers return each category's subcategories, header ad, title markup and
 * frame CSS class. The configuration is reloaded on every load, postbacks included.
 */
namespace MeltaRo.WebUI.Modules
{
	using System;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Data.SqlClient;
	using MeltaRo.Utility;
	using System.Data;

	public class CatMenu : System.Web.UI.UserControl
	{
		protected System.Web.UI.WebControls.Repeater rptTopCategory;
		protected System.Web.UI.WebControls.Repeater rptSubCategory;
		public ConfigDetails config= new ConfigDetails();

		private void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面
			ConfigDB configdb= new ConfigDB();
			config= configdb.GetSystemConfig();
			// On postback the repeater is not rebound and keeps what view state restored.
			if(!IsPostBack)
				BindLeftNavTopCategory();
		}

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
		public string GetCategoryHeadAD(string catID)
		{
			string categoryHeadAD="";
			CategoryDB categorydb= new CategoryDB();
			// catID must be numeric, because int.Parse throws otherwise.
			CategoryDetails categoryInfo= categorydb.GetCategoryDetails(int.Parse(catID));
			categoryHeadAD= categoryInfo.HeadAd;
			return categoryHeadAD;
		}
		public string GetResourceString(string str)
		{
			return WebUtils.GetString(str);
		}
		public string GetTitlePic(string picMember,string title)
		{
			string titlePic;
			// A non-blank picture path gives an img tag; otherwise the title goes in a span, so ""
			// with "News" gives <span class=tt>News</span>.
			if(picMember.Trim()!="")
				titlePic= "<img src=" + picMember + " border=0 alt=" + title + ">";
			else
				titlePic= "<span class=tt>" + title + "</span>";
			return titlePic;
		}
		public string GetFrameCss(string cssMember,string defaultCss)
		{
			// A blank or whitespace-only cssMember falls back to defaultCss.
			return (cssMember.Trim()==""?defaultCss:cssMember);
		}

		//Bind Left Nav Top Category
		public void BindLeftNavTopCategory()
		{
		    CategoryDB categorydb= new CategoryDB();
			SqlDataReader dr= categorydb.GetTopCategories();
			rptTopCategory.DataSource= dr;
			rptTopCategory.DataBind();
			dr.Close();
		}
        /// <summary>
        /// Returns a DataTable rather than a reader, so the caller has nothing to close.
        /// </summary>
        public DataTable GetSubCategory(string categoryID)
		{
		    CategoryDB categorydb= new CategoryDB();
			return categorydb.GetSubCategoriesOnLeftNav(int.Parse(categoryID));
		}
	
	}
}
