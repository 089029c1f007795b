/*
 * Builds a sitemap XML document for the storefront and saves it as SiteMap.xml one folder above
 * this page, while streaming a progress page to the administrator. When the button is clicked and
 * the site is in static mode, the handler first sends the progressbar.htm template. It then walks,
 * in order, the fixed main pages, product categories, news categories, news items, help categories
 * with their articles, bulletins and products, appending one url entry per page to a single
 * StringBuilder. After each entry it flushes a small script calling setPgb and addLog, so the
 * browser shows progress as it goes. GetPercentage turns loop counters into bar values, and GetUrl
 * gives the public address of the saved file.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Xml;
using System.Text;
using System.IO;
using System.Security.Cryptography;
using MeltaRo.Common;
using MeltaRo.Utility;

namespace MeltaRo.Manage
{
	/// <summary>
	/// SiteMap 的摘要说明。
	/// </summary>
	public class SiteMap : AdminBase
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.Button btSiteMap;

		protected void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面
		}

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			base.OnInit(e);
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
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

        #region 生成sitemap地图
        /// <summary>
        /// 拼合所有栏目
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btSiteMap_Click(object sender, EventArgs e)
        {
            // The whole document is built up as text and only parsed at the end, so nothing is
            // written to disk until every section has been appended.
            StringBuilder sitemapBuilder = new StringBuilder();
            sitemapBuilder.Append("<?xml version=\"1.0\" encoding=\"UTF-8\"?>"
                + "<?xml-stylesheet type=\"text/xsl\" href=\"sitemap.xsl\"?>"
                + "<urlset xmlns=\"http://www.google.com/schemas/sitemap/0.84\">");
            
            string pageUrl = null;
            ConfigDB configDb = new ConfigDB();

            // config comes from the base page; when static mode is off, only an alert is written
            // and no file is touched.
            if (!config.Static) {
                Response.Write(Utils.ShowMsg("请先将网站静态化！"));
            }
            else {
                // ShopFolder is joined directly to the page names with no separator, so each loc
                // is the server name, a slash, ShopFolder, then an optional subfolder and the page
                // name.
                string domain = "http://" + Request.ServerVariables["server_name"] + "/" + ShopFolder;
                // The template is sent and flushed before any script fragment, so the setPgb and
                // addLog calls that follow reach the browser after the page that carries them; its
                // back.html link is pointed at this page instead.
                string fileAddress = Server.MapPath("progressbar.htm");
                StreamReader fsmsg = new StreamReader(fileAddress);
                string fileString = fsmsg.ReadToEnd();
                fileString = fileString.Replace("back.html", "SiteMap.aspx");
                Response.Write(fileString);
                Response.Flush();
                fsmsg.Close();

                int value;
                string script = "";

                #region 生成主栏目地图
                script = "<script>addLog('logMain', '<br/>开始生成主栏目地图...');</script>";
                Response.Write(script);
                Response.Flush();

                // These four fixed pages are always listed first, each with a .html suffix.
                string[] maincolumns = { "index", "NewsIndex", "HelpList", "List" };

                for (int i = 0; i < maincolumns.Length; i++) {
                    sitemapBuilder.Append("<url><loc>");
                    sitemapBuilder.Append(domain);
                    sitemapBuilder.Append(maincolumns[i] + ".html");
                    sitemapBuilder.Append("</loc><lastmod>");
                    // lastmod is always the generation day in yyyy-MM-dd form, not the date the
                    // content itself changed.
                    sitemapBuilder.Append(DateTime.Now.ToString("yyyy-MM-dd"));
                    sitemapBuilder.Append("</lastmod><changefreq>daily</changefreq><priority>1.0</priority></url>");

                    // With four entries, i + 1 runs from 1 to 4 and GetPercentage returns 50, 75,
                    // 100 and 100, because it adds one more before dividing.
                    value = GetPercentage(i + 1, maincolumns.Length); ;
                    script = "<script>setPgb('pgbMain', '" + value + "'); ";
                    script += "addLog('logMain', '<br/>完成" + maincolumns[i] + ".html更新 ');</script>";
                    Response.Write(script);
                    Response.Flush();
                }

                #endregion

                script = "<script>addLog('logMain', '<br/>主栏目地图生成完毕...');</script>";
                Response.Write(script);
                script = "<script>addLog('logMain', '<br/>开始生成商品类别地图...');</script>";
                Response.Write(script);
                Response.Flush();

                #region 生成商品类别地图

                CategoryDB category = new CategoryDB();
                // Each returned row must carry a CategoryID column, which becomes part of the page
                // name under categories/.
                DataTable categoryTable = category.GetSortCategories(0, true, false, true, true, false, false);
               
                for (int i = 0; i < categoryTable.Rows.Count; i++) {
                    pageUrl = "Category-" + categoryTable.Rows[i]["CategoryID"].ToString() + ".html";

                    sitemapBuilder.Append("<url><loc>");
                    sitemapBuilder.Append(domain + "categories/");
                    sitemapBuilder.Append(pageUrl);
                    sitemapBuilder.Append("</loc><lastmod>");
                    sitemapBuilder.Append(DateTime.Now.ToString("yyyy-MM-dd"));
                    sitemapBuilder.Append("</lastmod><changefreq>daily</changefreq><priority>1.0</priority></url>");

                    // The divisor is Rows.Count + 1, so it is never zero; for 3 rows the bar reads
                    // 50, 75 and 100.
                    value = GetPercentage(i + 1, categoryTable.Rows.Count + 1);
                    script = "<script>setPgb('pgbMain', '" + value + "'); ";
                    script += "addLog('logMain', '<br/>完成" + pageUrl + "更新');</script>";
                    Response.Write(script);
                    Response.Flush();
                }

                #endregion

                script = "<script>addLog('logMain', '<br/>商品类别地图生成完毕...');</script>";
                Response.Write(script);
                script = "<script>addLog('logMain', '<br/>开始生成新闻类别地图...');</script>";
                Response.Write(script);
                Response.Flush();

                #region 生成新闻类别地图

                NewsDB newsDB = new NewsDB();

                // News category pages go under articles/ with a NewsCat- prefix, the same folder
                // the news items below use.
                DataTable newsCatId = newsDB.GetNewsCategoryIDs();

                for (int i = 0; i < newsCatId.Rows.Count; i++) {
                    pageUrl = "NewsCat-" + newsCatId.Rows[i]["CategoryID"].ToString() + ".html";

                    sitemapBuilder.Append("<url><loc>");
                    sitemapBuilder.Append(domain + "articles/");
                    sitemapBuilder.Append(pageUrl);
                    sitemapBuilder.Append("</loc><lastmod>");
                    sitemapBuilder.Append(DateTime.Now.ToString("yyyy-MM-dd"));
                    sitemapBuilder.Append("</lastmod><changefreq>daily</changefreq><priority>1.0</priority></url>");

                    value = GetPercentage(i + 1, newsCatId.Rows.Count + 1);
                    script = "<script>setPgb('pgbMain', '" + value + "'); ";
                    script += "addLog('logMain', '<br/>完成" + pageUrl + "更新');</script>";
                    Response.Write(script);
                    Response.Flush();
                }

                #endregion

                script = "<script>addLog('logMain', '<br/>新闻类别页面生成完毕...');</script>";
                Response.Write(script);
                script = "<script>addLog('logMain', '<br/>开始生成新闻详细地图...');</script>";
                Response.Write(script);
                Response.Flush();

                #region 生成新闻详细地图

                // newsDB is reused from the category section; item pages are keyed by ArticleID.
                DataTable newsId = newsDB.GetNewsIDs();

                for (int i = 0; i < newsId.Rows.Count; i++) {
                    pageUrl = "News-" + newsId.Rows[i]["ArticleID"].ToString() + ".html";

                    sitemapBuilder.Append("<url><loc>");
                    sitemapBuilder.Append(domain + "articles/");
                    sitemapBuilder.Append(pageUrl);
                    sitemapBuilder.Append("</loc><lastmod>");
                    sitemapBuilder.Append(DateTime.Now.ToString("yyyy-MM-dd"));
                    sitemapBuilder.Append("</lastmod><changefreq>daily</changefreq><priority>1.0</priority></url>");

                    value = GetPercentage(i + 1, newsId.Rows.Count + 1);
                    script = "<script>setPgb('pgbMain', '" + value + "'); ";
                    script += "addLog('logMain', '<br/>完成" + pageUrl + "更新');</script>";
                    Response.Write(script);
                    Response.Flush();
                }

                #endregion

                script = "<script>addLog('logMain', '<br/>新闻详细地图生成完毕...');</script>";
                Response.Write(script);
                script = "<script>addLog('logMain', '<br/>开始生成帮助详细地图...');</script>";
                Response.Write(script);
                Response.Flush();

                #region 生成帮助详细地图

                // Help pages sit at the site root, not in a subfolder: a lowercase help-<category>
                // page for each category and a Help-<category>-<article> page for each article in
                // it.
                ArticleCategoryDB ad = new ArticleCategoryDB();
                DataTable helpCatId = ad.GetHelpCategoryIDs();
                ArticleDB articleDB = new ArticleDB();
                DataTable help = new DataTable();

                for (int i = 0; i < helpCatId.Rows.Count; i++) {
                    pageUrl = "help-" + helpCatId.Rows[i]["ArticleCategoryID"].ToString() + ".html";

                    sitemapBuilder.Append("<url><loc>");
                    sitemapBuilder.Append(domain + pageUrl);
                    sitemapBuilder.Append("</loc><lastmod>");
                    sitemapBuilder.Append(DateTime.Now.ToString("yyyy-MM-dd"));
                    sitemapBuilder.Append("</lastmod><changefreq>daily</changefreq><priority>1.0</priority></url>");

                    // Only the outer category loop moves the bar; articles inside a category only
                    // add log lines.
                    value = GetPercentage(i + 1, helpCatId.Rows.Count + 1);
                    script = "<script>setPgb('pgbMain', '" + value + "'); ";
                    script += "addLog('logMain', '<br/>完成" + pageUrl + "更新');</script>";
                    Response.Write(script);
                    Response.Flush();

                    // The category ID is read back as text and parsed, so a non-numeric
                    // ArticleCategoryID makes int.Parse throw and stops the run before the file is
                    // saved.
                    help = articleDB.GetHelpIDsByCategoryID(int.Parse( helpCatId.Rows[i]["ArticleCategoryID"].ToString()));

                    for (int j = 0; j < help.Rows.Count; j++) {
                        pageUrl = "Help-" + helpCatId.Rows[i]["ArticleCategoryID"].ToString() + "-" + help.Rows[j]["ArticleID"].ToString() + ".html";

                        sitemapBuilder.Append("<url><loc>");
                        sitemapBuilder.Append(domain + pageUrl);
                        sitemapBuilder.Append("</loc><lastmod>");
                        sitemapBuilder.Append(DateTime.Now.ToString("yyyy-MM-dd"));
                        sitemapBuilder.Append("</lastmod><changefreq>daily</changefreq><priority>1.0</priority></url>");

                        script = "<script>addLog('logMain', '<br/>已生成 " + pageUrl + " ');</script>";
                        Response.Write(script);
                        Response.Flush();
                    }
                }

                #endregion

                script = "<script>addLog('logMain', '<br/>帮助详细地图生成完毕...');</script>";
                Response.Write(script);
                script = "<script>addLog('logMain', '<br/>开始生成公告详细地图...');</script>";
                Response.Write(script);
                Response.Flush();

                #region 生成公告详细地图

                // Bulletins also come from NewsDB and go under bulletin/, keyed by ArticleID.
                DataTable bullIds = newsDB.GetBulletinIDs();
                for (int i = 0; i < bullIds.Rows.Count; i++) {
                    pageUrl = "Bulletin-" + bullIds.Rows[i]["ArticleID"].ToString() + ".html";

                    sitemapBuilder.Append("<url><loc>");
                    sitemapBuilder.Append(domain + "bulletin/");
                    sitemapBuilder.Append(pageUrl);
                    sitemapBuilder.Append("</loc><lastmod>");
                    sitemapBuilder.Append(DateTime.Now.ToString("yyyy-MM-dd"));
                    sitemapBuilder.Append("</lastmod><changefreq>daily</changefreq><priority>1.0</priority></url>");

                    value = GetPercentage(i + 1, bullIds.Rows.Count + 1);
                    script = "<script>setPgb('pgbMain', '" + value + "'); ";
                    script += "addLog('logMain', '<br/>完成" + pageUrl + "更新');</script>";
                    Response.Write(script);
                    Response.Flush();
                }
                #endregion

                script = "<script>addLog('logMain', '<br/>公告详细地图生成完毕...');</script>";
                Response.Write(script);
                script = "<script>addLog('logMain', '<br/>开始生成商品详细地图...');</script>";
                Response.Write(script);
                Response.Flush();

                #region 生成商品详细地图
                ProductDB productDB = new ProductDB();

                // The second argument is the count from GetProductsSum; the loop then lists every
                // row this call returns under products/.
                DataTable productTable = productDB.GetProducts(1, productDB.GetProductsSum());

                for (int i = 0; i < productTable.Rows.Count; i++) {
                    pageUrl = "Product-" + productTable.Rows[i]["ProductID"].ToString() + ".html";

                    sitemapBuilder.Append("<url><loc>");
                    sitemapBuilder.Append(domain + "products/");
                    sitemapBuilder.Append(pageUrl);
                    sitemapBuilder.Append("</loc><lastmod>");
                    sitemapBuilder.Append(DateTime.Now.ToString("yyyy-MM-dd"));
                    sitemapBuilder.Append("</lastmod><changefreq>daily</changefreq><priority>1.0</priority></url>");

                    value = GetPercentage(i + 1, productTable.Rows.Count + 1);
                    script = "<script>setPgb('pgbMain', '" + value + "'); ";
                    script += "addLog('logMain', '<br/>完成" + pageUrl + "更新');</script>";
                    Response.Write(script);
                    Response.Flush();
                }
                #endregion

                script = "<script>addLog('logMain', '<br/>商品详细地图生成完毕...');</script>";
                Response.Write(script);
                Response.Flush();

                // Closing urlset here makes the accumulated text one complete document for
                // LoadXml.
                sitemapBuilder.Append("</urlset>");

                XmlDocument xmlDoc = new XmlDocument();
                // LoadXml parses the whole string, so if any inserted value breaks the XML it
                // throws and SiteMap.xml is left as it was; Save overwrites any existing file.
                xmlDoc.LoadXml(sitemapBuilder.ToString());
                xmlDoc.Save(Server.MapPath("../SiteMap.xml"));
                // Response.End stops the request after the streamed progress output, so no further
                // page markup is appended below the scripts.
                Response.End();
            }
        }

        /// <summary>
        /// Adds one to currentValue, scales it against maxValue and clamps the result into 1 to
        /// 100; e.g. currentValue 2 and maxValue 8 give 3 * 100 / 8 = 37 by integer division. A
        /// zero maxValue throws DivideByZeroException.
        /// </summary>
        public int GetPercentage(int currentValue, int maxValue)
        {
            currentValue++;  //计数从0开始要加1
            int value = currentValue * 100 / maxValue;
            if (value <= 0)  //当前值小于等于0，置1；大于100，置100
                value = 1;
            if (value > 100)
                value = 100;
            return value;
        }

        /// <summary>
        /// Builds the public address of the generated file from the request host and the
        /// application path, always over http and with no port.
        /// </summary>
        public string GetUrl()
        {
            string url = "http://" + Request.Url.Host.ToString();
            url += Request.ApplicationPath.ToString() != "" ? Request.ApplicationPath.ToString() : "";
            url += "/SiteMap.xml";
            return url;
        }
        #endregion
    }
}
