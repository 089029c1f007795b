/*
 * Renders the news home page. Page_Load loads the settings and, when caching is on, marks the
 * output public, expiring after CacheTime seconds and varied by a custom string built from the
 * server name. The markup then calls the helpers, which read news categories (article category
 * type 3) and product categories. Each helper either binds a DataList to an open SqlDataReader or
 * concatenates HTML links into a string.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Web;
using MeltaRo.Utility;
using System.Web.UI.WebControls;

namespace MeltaRo.WebUI
{
	public class News : System.Web.UI.Page
	{
		public ConfigDetails config=new ConfigDetails();
		public ArticleDetails article=new ArticleDetails();
		protected System.Web.UI.WebControls.DataList dlTopNav;
		protected System.Web.UI.WebControls.DataList dlNews;

		private void Page_Load(object sender, System.EventArgs e)
		{
			//获取系统设置
			ConfigDB configDB=new ConfigDB();
			this.config=configDB.GetSystemConfig();
			if(config.UseCache)
			{
				Response.Cache.SetExpires(System.DateTime.Now.AddSeconds(this.config.CacheTime));//秒后到期
				Response.Cache.SetVaryByCustom(Request.ServerVariables["SERVER_NAME"]+"Resource");
				Response.Cache.SetCacheability(HttpCacheability.Public);
			}
		}

		public string GetResourceString(string str)
		{
			return WebUtils.GetString(str);
		}

		public void BindTopNav()
		{
			//资讯类别
			CategoryDB db=new CategoryDB();
			SqlDataReader dr=db.GetCategoriesInBar();
			dlTopNav.DataSource=dr;
			dlTopNav.DataBind();
			// Closed only after DataBind, because binding reads the reader to its end.
			dr.Close();
		}

		public string GetNavLink(string categoryID,string categoryName,string url)
		{
			if(url.Trim()=="")
				url="List.aspx?CatID="+categoryID;
			return "<a href='"+url+"' >"+categoryName+"</a>";
		}

		public string GetFrameCss(string cssMember,string defaultCss)//样式表
		{
			return (cssMember.Trim()=="")?defaultCss:cssMember;
		}

		public string GetTitlePic(string picMember,string title)//标题图片
		{
			return (picMember.Trim()=="")?"<span class=tt>"+title+"</span>":"<img src="+picMember+" border=0 alt="+title+">";
		}

		public string BindLeftNav()
		{
			string Strnav="";
			//文章类别
			ArticleCategoryDB acdb=new ArticleCategoryDB();
			//文章
			ArticleDB adb=new ArticleDB();
			SqlDataReader acdr=acdb.GetArticleCategorysByType(3);//资讯类别
			while(acdr.Read())
			{
				// The category whose ID matches the id query value gets the template's open-folder
				// icon; all others get the closed one.
				string folderImage=(acdr["ArticleCategoryID"].ToString()==Request.QueryString["id"])?"Template/"+config.TemplateFolder+"/Images/folderOpen.gif":"Template/"+config.TemplateFolder+"/Images/folderClose.gif";
				Strnav+="<img src='images/empty.gif' width='0' height='1' align='absmiddle'>"+"<img src='"+folderImage+"' align='absmiddle'>";
				// A NewWindow value of "True" opens the link in a new window; categories without
				// their own Url link to NewsList.aspx with their id.
				string NewWindow=(acdr["NewWindow"].ToString()=="True")?"_blank":"_self";//是否新窗口
				if(acdr["Url"].ToString()=="")
					Strnav+="<a href='NewsList.aspx?id="+acdr["ArticleCategoryID"].ToString()+"' target="+NewWindow+">"+acdr["CategoryName"].ToString()+"</a>";
				else
					Strnav+="<a href='"+acdr["Url"]+"' target="+NewWindow+">"+acdr["CategoryName"].ToString()+"</a>";
				// Number is shown in gray parentheses after the name.
				Strnav+="<span class='gray' style='font-family:arial;font-size:8pt'>("+acdr["Number"].ToString()+")</span><br>";
			}
			acdr.Close();//主动销毁
			return Strnav;
		}

		public void BindNews()
		{
			//文章类别
			ArticleCategoryDB acdb=new ArticleCategoryDB();
			SqlDataReader acdr=acdb.GetArticleCategorysByType(3);//资讯类别
			dlNews.DataSource=acdr;
			dlNews.DataBind();
			acdr.Close();//主动销毁
		}

		public DataTable GetNewList(string categoryID,int topnumber)
		{
			ArticleDB adb=new ArticleDB();
			// Returns up to topnumber articles of the given category; categoryID must be an
			// integer string.
			DataTable article=adb.GetTopArticlesTable("",int.Parse(categoryID),3,"desc",topnumber);
			return article;
		}

		public string GetNavList()
		{
			string strNavList="";
			CategoryDB db=new CategoryDB();
			// Builds one line per top-level category (parent 0): its bold link, a --- separator,
			// then links to its direct subcategories, ending with a line break.
			SqlDataReader dr=db.GetSubCategories(0);
			while(dr.Read())
			{
				strNavList+="<a href='List.aspx?CatID="+dr["CategoryID"].ToString()+"'><b>"+dr["Name"].ToString()+"</b></a> --- ";
				SqlDataReader dr1 = db.GetSubCategories(int.Parse(dr["CategoryID"].ToString()));
				while(dr1.Read())
					strNavList+="<a href='List.aspx?CatID="+dr1["CategoryID"].ToString()+"'>"+dr1["Name"].ToString()+"</a> ";
				// Each inner reader is closed before the outer reader moves on to the next
				// category.
				dr1.Close();

				strNavList+="<br>";
			}
			dr.Close();
			return strNavList;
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
