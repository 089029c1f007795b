/*
 * Renders a help page. When caching is on, Page_Load marks the response public for
 * config.CacheTime seconds and ties it to the allpages.txt file under the CachePath setting. On
 * the first request it loads the article chosen by the query string into the public article field.
 * The markup calls BindLeftNav for the category and article list, GetHelpCategoryName for the
 * heading, and BindContent or BindTitle for an article's body or title. All of these read the
 * query string directly: aid names an article and id names a category.
 */
using System;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;
using System.Configuration;

namespace MeltaRo.WebUI
{
	public partial class HelpList : WebUIBase
	{
        protected DataList dlTopNav;
        /// <summary>
        /// Starts as an empty ArticleDetails, so markup that reads it still finds an object when
        /// Page_Load returns early or the request is a postback.
        /// </summary>
        public ArticleDetails article = new ArticleDetails();
        private string shopFolder = "";

		protected void Page_Load(object sender, System.EventArgs e)
		{
			// This is recomputed on every load, but BindLeftNav builds its links from ShopFolder
			// directly rather than from this field.
			shopFolder = "/" + ShopFolder;
			//将需要读取的缓存文件加入缓存依赖性 
            if (config.UseCache)
            {
                //更改时间为txt文件的绝对路径
                string txtTime = AppDomain.CurrentDomain.BaseDirectory + System.Configuration.ConfigurationSettings.AppSettings["CachePath"] + "allpages.txt";
                // A file dependency drops the cached output whenever that file changes. The
                // slashes are turned into backslashes so that the setting and the base directory
                // join into one Windows path.
                Response.AddFileDependency(txtTime.Replace(@"/", @"\"));
                Response.Cache.SetExpires(System.DateTime.Now.AddSeconds(config.CacheTime));
                Response.Cache.SetCacheability(HttpCacheability.Public);
                // With this set, the cached copy is served until it expires, even when a client
                // sends headers asking for a fresh one.
                Response.Cache.SetValidUntilExpires(true);
            }
			if(!IsPostBack)
			{
				ArticleDB aAdmin=new ArticleDB();
				//如果aid为空，则去该类文编的第一篇
				int id=0;
				// With no aid, the first article of category id is used. If id is missing or not a
				// number, or the lookup throws, the catch returns and article keeps its empty
				// default.
				if(Request.QueryString["aid"]==null)
				{
					try
					{
						id=aAdmin.GetTopArticleID(int.Parse(Request.QueryString["id"]));
					}
					catch
					{
						return;
					}
				}
				else
				{
					// This int.Parse is not guarded, so a non-numeric aid throws out of Page_Load.
					id=int.Parse(Request.QueryString["aid"]);
				}

				article=aAdmin.GetArticleDetails(id);					
			}
		}

		#region 取得左边导航
        /// <summary>
        /// Get help nav HTML
        /// </summary>
        /// <returns></returns>
		public string BindLeftNav()
		{
			string sbHtml="";
			ArticleCategoryDB acAdmin=new ArticleCategoryDB();
            ArticleDB aAdmin = new ArticleDB();
			// Each category row read here becomes one list item with its own nested list of
			// articles. The reader stays open until the loop ends.
			SqlDataReader drC=acAdmin.GetArticleCategorysByType(4,true);
			while(drC.Read())
			{
				// The NewWindow column is compared as text, so only the string "True" opens links
				// in a new window.
				string target = drC["NewWindow"].ToString()=="True" ? "_blank" : "_self";
				// This marks the current category. For example, with id=7 in the query string, the
				// row whose ArticleCategoryID is 7 gets CatOn and every other row gets CatOut.
				string addC =  drC["ArticleCategoryID"].ToString() ==Request.QueryString["id"] ? "CatOn" : "CatOut" ;
				sbHtml+="<li class='" + addC + "'>"; 
				sbHtml+="<span>";

	            // An empty Url gives an internal link of the form
	            // /{ShopFolder}help-{categoryID}.{config.html}, for example help-7.html. Otherwise
	            // the stored Url is used as it stands.
	            if(drC["Url"].ToString()=="")
                    sbHtml += "<a href='/" + ShopFolder +"help-"+ drC["ArticleCategoryID"] + "." + config.html + "'  target='"+ target+ "'>" + drC["CategoryName"].ToString() + "</a>"; //混合模式
                else
                    sbHtml += "<a href='" + drC["Url"] + "' target=" + target + ">" + drC["CategoryName"].ToString() + "</a>"; //混合模式

				sbHtml+="</span>";
				sbHtml+="<ul>";
                // A second reader is opened for each category while the outer reader is still
                // open. It is closed at the end of each category's loop, before the next one is
                // read.
                SqlDataReader drA = aAdmin.GetArticles("", Int32.Parse(drC["ArticleCategoryID"].ToString()), 4, "asc",0);
				while(drA.Read())
				{                    
                    string addA = "ItemOut";
                    // With aid present, only the article with that id is highlighted. Without aid,
                    // the page is showing the first article of category id, so that article is
                    // highlighted, matching Page_Load's fallback. Note that GetTopArticleID is
                    // called once for every article row in that case.
                    if (Request.QueryString["aid"] != null)
                    {
                        addA = drA["ArticleID"].ToString() == Request.QueryString["aid"] ? "ItemOn" : "ItemOut";
                    }
                    else
                    {
                        if (drC["ArticleCategoryID"].ToString() == Request.QueryString["id"] && int.Parse(drA["ArticleID"].ToString()) == aAdmin.GetTopArticleID(int.Parse(drC["ArticleCategoryID"].ToString())))
                        {
                            addA = "ItemOn";
                        }
                    }
					sbHtml+="<li class='" + addA  + "'>";					
					// Article links take the form help-{categoryID}-{articleID}.{config.html}.
					sbHtml+="<a href='/" +ShopFolder+ "help-"+ drC["ArticleCategoryID"] +"-"+ drA["ArticleID"] + "." + config.html + "'>" + drA["Title"] + "</a>";
				    sbHtml+="</li>";
				}
				drA.Close();
				sbHtml+="</ul>"; 
				sbHtml+="</li>";
			}
			drC.Close();
            return sbHtml;
		}
		#endregion

		#region 取得栏目名称
        /// <summary>
        /// Get help cat name
        /// </summary>
        /// <param name="compart"></param>
        /// <returns></returns>
		public string GetHelpCategoryName(string compart)
		{
			// Any failure, such as a missing or non-numeric id or a lookup that throws, yields an
			// empty string and no heading. The compart text is placed in front of the category
			// name inside a span with class tt.
			try
			{
				ArticleCategoryDB acAdmin=new ArticleCategoryDB();
				ArticleCategoryDetails acd=acAdmin.GetArticleCategoryDetails(int.Parse(Request.QueryString["id"]));
				return "<span class=tt>" + compart + acd.CategoryName + "</span>";
			}
			catch
			{
				return "";
			}

		}
		#endregion

		#region 取得栏目内容
        /// <summary>
        /// Get helptopic content
        /// </summary>
        /// <param name="aid"></param>
        /// <returns></returns>
        public string BindContent(string aid)
        {
			string html="";

			ArticleDB aAdmin=new ArticleDB();
			// A non-numeric aid makes int.Parse throw here. The stored Content is returned
			// unchanged and is not HTML-encoded.
			ArticleDetails ad=aAdmin.GetArticleDetails(int.Parse(aid));
			html=ad.Content;
            return html;
		}
		#endregion

		#region 取得文章标题
        /// <summary>
        /// Get helptopic title
        /// </summary>
        /// <param name="aid"></param>
        /// <returns></returns>
		public string BindTitle(string aid)
		{
			ArticleDB aAdmin=new ArticleDB();
			// This fetches the whole article again just to read its title, separately from any
			// BindContent call for the same aid.
			ArticleDetails ad=aAdmin.GetArticleDetails(int.Parse(aid));
			return ad.Title;
		}
		#endregion

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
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
