/*
 * Shows one news article chosen by NewsID, with its category, previous and next article IDs, and
 * related products. When caching is on, the response is marked publicly cacheable for
 * config.CacheTime seconds and tied to the shared allpages.txt file, so a change to that file
 * invalidates it. On first load the article is read first, because the category lookup uses its
 * CategoryID; the hit count is then raised by one and the neighbour IDs are split. BindRltPdts and
 * GetArticlTitle rely on the article and newsDB fields filled here.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using MeltaRo.Utility;
using System.Web.UI.HtmlControls;
using System.Configuration;
using MeltaRo.Common;
using MeltaRo.WebUI.Modules;

namespace MeltaRo.WebUI
{
	/// <summary>
	/// 文件名：NewsShow.aspx.cs
	/// 功能：显示新闻及文章的详细资料				
	/// </summary>
	public class NewsShow : WebUIBase
	{
        public NewsDetails article = new NewsDetails();
        public NewsCategoryDetails category = new NewsCategoryDetails();
        private NewsDB newsDB = new NewsDB();
        protected System.Web.UI.WebControls.Repeater rptRltPdts;
        protected MeltaRo.WebUI.Modules.Header Header1;
        protected MeltaRo.WebUI.Modules.NewsCatNav NewsCatNav1;
        protected MeltaRo.WebUI.Modules.Helper Helper1;
        protected MeltaRo.WebUI.Modules.Footer Footer1;
        public string preID = "";//上一篇的ID
        public string nextID = "";//下一篇ID

        protected void Page_Load(object sender, System.EventArgs e)
        {
            if (config.UseCache)
            {
                // The path is the application base directory plus the CachePath app setting plus
                // allpages.txt; forward slashes are changed to backslashes before the file
                // dependency is added.
                string allpageFile = AppDomain.CurrentDomain.BaseDirectory + System.Configuration.ConfigurationSettings.AppSettings["CachePath"] + "allpages.txt";
                Response.AddFileDependency(allpageFile.Replace("/", "\\"));
                Response.Cache.SetExpires(DateTime.Now.AddSeconds(config.CacheTime));
                Response.Cache.SetCacheability(HttpCacheability.Public);
                // Keeps the cached copy valid until expiry even when a client sends headers asking
                // for a fresh one.
                Response.Cache.SetValidUntilExpires(true);
            }

            if (!IsPostBack)
            {
                //请求文章明细
                article = newsDB.GetNewsDetails(int.Parse(Request.QueryString["NewsID"]));

                //请求文章分类
                NewsCategoryDB newsCategory = new NewsCategoryDB();
                category = newsCategory.GetNewsCategoryDetails(article.CategoryID);

                //更新点击次数
                newsDB.UpdateNewsHits(int.Parse(Request.QueryString["NewsID"]), 1);

                //上一篇,下一篇
                string prenIDs = newsDB.GetNearIDs(Request.QueryString["NewsID"]);
                // GetNearIDs is expected to return "previous|next"; "12|15" gives preID 12 and
                // nextID 15. A result without '|' makes the index 1 lookup throw.
                preID = prenIDs.Split('|')[0];
                nextID = prenIDs.Split('|')[1];
            }
        }

        /// <summary>
        /// 取到指定ID文章的标题
        /// </summary>
        /// <param name="articleID"></param>
        /// <returns></returns>
        public string GetArticlTitle(int articleID)
        {
            return newsDB.GetArticleTitle(articleID);
        }

        /// <summary>
        /// 绑定相关商品
        /// </summary>
        public void BindRltPdts()
        {
            NewsPdtDB newsPdt = new NewsPdtDB();
            // Uses article.ArticleID from Page_Load. On a postback, article is still the empty
            // NewsDetails, because Page_Load fills it only on first load.
            DataTable dtRlts = newsPdt.GetRltPdts(article.ArticleID);
            this.rptRltPdts.DataSource = dtRlts;
            this.rptRltPdts.DataBind();
        }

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
