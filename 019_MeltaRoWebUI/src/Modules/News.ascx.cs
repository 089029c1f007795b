/*
 * User-control code that binds a category's news, up to topNumber items, to dlNews when its parent
 * calls BindNews.
 */
namespace MeltaRo.WebUI.Modules {
	using System;
	using System.Data;
	using System.Web;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using MeltaRo.Common;
	using MeltaRo.Utility;
	
	/// <summary>
	///		News 的摘要说明。
	/// </summary>
	public class News : MeltaRo.WebUI.Modules.UserControlBase {
		protected DataList dlNews;
	
		protected void Page_Load(object sender, System.EventArgs e) {

		}

		public void BindNews(int categoryID, int topNumber)
		{

			// Items flagged IsTop come first, then the rest from newest to oldest by AddTime.
			string sqlOrder=" Order By IsTop DESC,AddTime DESC";
			NewsDB newsDB = new NewsDB();
			// The keyword is empty, and only the first table of the returned DataSet is bound.
			DataTable news = newsDB.SearchNews("", categoryID, topNumber, 1, sqlOrder).Tables[0];
			dlNews.DataSource = news;
			dlNews.DataBind();
		}

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			base.OnInit(e);
			InitializeComponent();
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
