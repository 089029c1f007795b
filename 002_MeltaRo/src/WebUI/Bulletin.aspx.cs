/*
 * Shows one article with the site configuration and category navigation. Page_Load loads config
 * and the article named by the id query value on the first request. The remaining public methods
 * return HTML fragments built from category data and field values.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;

namespace MeltaRo.WebUI
{
	/// <summary>
	/// Bulletin 的摘要说明。
	/// </summary>
	public class Bulletin : System.Web.UI.Page
	{

		#region 定义变量成员

		public ConfigDetails config=new ConfigDetails();
		public ArticleDetails article=new ArticleDetails();

		#endregion

		#region Web 控件
		protected System.Web.UI.WebControls.DataList dlTopNav;
		#endregion

		#region 页面事件
		private void Page_Load(object sender, EventArgs e)
		{
			if(!IsPostBack)
			{
				ConfigDB configDB = new ConfigDB();
				config=configDB.GetSystemConfig();

				ArticleDB articleDB = new ArticleDB();
				// id must be present and numeric, or int.Parse throws.
				article=articleDB.GetArticleDetails(int.Parse(Request.QueryString["id"]));
			}
		}

		public string GetResourceString(string str)
		{
			return WebUtils.GetString(str);
		}

		public void BindTopNav()
		{
			CategoryDB categoryDB=new CategoryDB();
			System.Data.SqlClient.SqlDataReader dr = categoryDB.GetCategoriesInBar();
			dlTopNav.DataSource=dr;
			dlTopNav.DataBind();
			// The reader is closed only after DataBind has read every row.
			dr.Close();
		}

		public string GetNavLink(string categoryID,string categoryName,string url)
		{
			// A url that is empty or only whitespace falls back to the category's List.aspx page.
			if(url.Trim()=="")
				url="List.aspx?CatID="+categoryID;
			return "<a href='"+url+"'>"+categoryName+"</a>";
		}

		public string GetFrameCss(string cssMember,string defaultCss)
		{	
			// A whitespace-only cssMember counts as empty and yields defaultCss.
			return cssMember.Trim()==""?defaultCss:cssMember;
		}

		public string GetTitlePic(string picMember,string title)
		{
			// Without a picture the title appears as text. Otherwise it becomes an image whose alt
			// text is the title.
			if(picMember.Trim()=="")
				return "<span class=tt>" + title + "</span>";
			else
				return "<img src=" + picMember + " border=0 alt=" + title + ">";
		}

		public string GetNavList()
		{
			// Builds a two-level list, one line per top category. For example, top category 1
			// named A with child 3 named C gives a bold link to A, then ---, then a link to C,
			// then a br.
			string navList="";
			CategoryDB categoryDB=new CategoryDB();
			System.Data.SqlClient.SqlDataReader dr_1 = categoryDB.GetSubCategories(0);
			while(dr_1.Read())
			{
				navList=navList+"<a href='List.aspx?CatID="+dr_1["CategoryID"].ToString()+"'><b>"+dr_1["Name"].ToString()+"</b></a> --- ";
				// For each top row a second reader lists that category's children. It is closed
				// before the next top row is read.
				System.Data.SqlClient.SqlDataReader dr_2 = categoryDB.GetSubCategories(int.Parse(dr_1["CategoryID"].ToString()));
				while(dr_2.Read())
				{
					navList=navList+"<a href='List.aspx?CatID="+dr_2["CategoryID"].ToString()+"'>"+dr_2["Name"].ToString()+"</a> ";
				}
				dr_2.Close();
				navList=navList+"<br>";
			}
			dr_1.Close();
			return navList;
		}
		#endregion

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
