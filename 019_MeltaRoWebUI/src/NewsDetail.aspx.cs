/*
 * Shows one article chosen by the "nid" query string. Page_Load fills article and its category on
 * the first load, and the markup then calls BindLeftNav, GetNewsCategoryName and PrevNextPage,
 * which build HTML from that state. On a postback article and config are not reloaded, so these
 * helpers see the default ArticleDetails.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls; 
using System.Data.SqlClient;
using MeltaRo.Entity;
using MeltaRo.Utility;

namespace MeltaRo.WebUI 
{
	public class NewsDetail : WebUIBase
	{
		protected Modules.Header Header1;
		protected Modules.NavBar NavBar1;
		protected Modules.Helper Helper1;
		protected Modules.Footer Footer1;

		public ArticleDetails article = new ArticleDetails();
		public ArticleCategoryDetails category = new ArticleCategoryDetails();
		protected void Page_Load(object sender, System.EventArgs e)
		{
			if(!IsPostBack)
			{
				ConfigDB db = new ConfigDB();
				config = db.GetSystemConfig();

				ArticleDB adb = new ArticleDB();
				// A missing or non-numeric "nid" makes int.Parse throw.
				article = adb.GetArticleDetails(int.Parse(Request.QueryString["nid"]));
				
				ArticleCategoryDB ldb = new ArticleCategoryDB();
				category = ldb.GetArticleCategoryDetails(article.ArticleCategoryID);
			}
		}

		public string BindLeftNav()
		{
			string s = "";
			ArticleCategoryDB db= new ArticleCategoryDB();
			ArticleDB adb = new ArticleDB();
			// The reader is closed only after the loop finishes, so an exception while building
			// the HTML leaves it open.
			SqlDataReader dr = db.GetArticleCategorysByType(3, true);
			while(dr.Read())
			{
				string img;
				// Only the current article's category gets the open-folder icon; icons come from
				// the configured template folder.
				if(dr["ArticleCategoryID"].ToString() == article.ArticleCategoryID.ToString())
					img = "Template/" + config.TemplateFolder + "/Images/folderOpen.gif";
				else
					img = "Template/" + config.TemplateFolder + "/Images/folderClose.gif";

				s += "<img src='images/empty.gif' width='0' height='1' align='absmiddle'><img src='" + img + "' align='absmiddle'>";
				// A NewWindow value whose text is "True" opens the link in a new window.
				string target = dr["NewWindow"].ToString() == "True"?"_blank":"_self";
				// Categories with no Url link to their NewsList page; otherwise the stored Url is
				// used as is.
				if(dr["Url"].ToString()=="")
					s = s + "<a href='NewsList.aspx?id=" + dr["ArticleCategoryID"].ToString() + "' target=" + target + ">" + dr["CategoryName"].ToString() + "</a>";
				else
					s = s + "<a href='" + dr["Url"] + "' target=" + target + ">" + dr["CategoryName"].ToString() + "</a>";
				s = s + "<span class='gray' style='font-family:arial;font-size:8pt'>(" + dr["Number"].ToString() + ")</font></span><br>"; 
			}
			dr.Close();
			return s;
		}

		public string GetNewsCategoryName(string compart) 
		{
			ArticleCategoryDB lcdb = new ArticleCategoryDB();
			// The category is read again from the database, not taken from the category field.
			ArticleCategoryDetails lc = lcdb.GetArticleCategoryDetails(article.ArticleCategoryID);
			return "<span class=tt>" + compart + lc.CategoryName + "</span>";
		}
		
		public string PrevNextPage()
		{
			string s = "";
			int categoryID = article.ArticleCategoryID;
			int id = int.Parse(Request.QueryString["nid"]);
			ArticleDB adb= new ArticleDB();
			// The id is read again from the query string; the previous link is omitted when id
			// equals the "desc" end value from GetMaxMinArticleID, and the next link when it
			// equals the "asc" end value.
			if (id != adb.GetMaxMinArticleID(categoryID,"desc"))
			{
				s += "<a href='NewsDetail.aspx?nid=" + adb.GetArticleID(categoryID, id, "desc") + "'>上一条</a>";
				
			}
			// A full-width space always separates the two links, even when one or both are
			// omitted.
			s += "　";
			if (id != adb.GetMaxMinArticleID(categoryID ,"asc"))
			{

				s += "<a href='NewsDetail.aspx?nid=" + adb.GetArticleID(categoryID, id, "asc") + "'>下一条</a>";
			}
			return s;
		}
        #region Web 窗体设计器生成的代码
        override protected void OnInit(EventArgs e)
        {
            // 设计器支持所必需的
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
