/*
 * Builds a search-engine sitemap for the statically generated storefront and writes it to
 * SiteMap.xml one folder above this page, while streaming progress to the browser. The button
 * handler first requires a non-empty html setting in the system config, then writes the
 * progressbar.htm page and appends one url element per page to a single StringBuilder. It works
 * through fixed main pages, product categories, news categories, news articles, help categories
 * with their articles, bulletins and products, in that order. Script fragments that call setPgb
 * and addLog are flushed after each entry. Only when every section finishes is the text parsed and
 * saved.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Text;
using System.Xml;

namespace MeltaRo.WebUI.Admin
{
    public class SiteMap : AdminBase
    {
        /// <summary>
        /// Its Click event is wired in InitializeComponent and starts the whole generation.
        /// </summary>
        protected Button btSiteMap;
        /// <summary>
        /// Sitemap.xml文件的生成方式为手动生成！
        /// SiteMap.xsl是一个显示Sitemap.xml的页面内容
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {
        }

        #region Web 窗体设计器生成的代码
        /// <summary>
        /// InitializeComponent must run before base.OnInit so the Click and Load handlers are
        /// attached before the page raises those events.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.btSiteMap.Click += new System.EventHandler(this.btSiteMap_Click);
            this.Load += new System.EventHandler(this.Page_Load);

        }
        #endregion

        private void btSiteMap_Click(object sender, System.EventArgs e)
        {
            // Collects the whole document as one string, opened here with the XML declaration, a
            // stylesheet instruction pointing at sitemap.xsl and the opening urlset element; each
            // section appends url elements and the closing tag is added at the end.
            StringBuilder sb = new StringBuilder();
            sb.Append("<?xml version=\"1.0\" encoding=\"UTF-8\"?><?xml-stylesheet type=\"text/xsl\" href=\"sitemap.xsl\"?><urlset xmlns=\"http://www.google.com/schemas/sitemap/0.84\">");
            string fileName = null;

            MeltaRo.Utility.ConfigDB cfg = new MeltaRo.Utility.ConfigDB();
            // The config is fetched twice; generation runs only when the html setting is neither
            // null nor empty, otherwise the message is shown and no file is written.
            if (cfg.GetSystemConfig().html == "" || cfg.GetSystemConfig().html == null)
            {
                
                WebUtils.ShowMsg2(this, "请先将网站静态化！");
            }
            else
            {
                //打开progressbar.htm文件
                string filename = Server.MapPath("progressbar.htm");
                // The progress page is read from disk beside this page; its text, not a redirect,
                // becomes the start of the response.
                System.IO.StreamReader sr = new System.IO.StreamReader(filename);
                string str = sr.ReadToEnd();

                // Rewrites each back.html occurrence in the template to SiteMap.aspx, so links in
                // the streamed page return here.
                str = str.Replace("back.html", "SiteMap.aspx");
                // Written and flushed before any progress script, so every later setPgb and addLog
                // call arrives after the page content it relies on.
                Response.Write(str);
                Response.Flush();
                sr.Close();
                int percentage;
                string script = "";

                #region 0 Main-生成主栏目页
                script = "<script>addLog('logMain', '<br/>开始生成主栏目地图...');</script>";
                Response.Write(script);
                Response.Flush();
                string webSite = this.webSite;
                // Fixed top-level page names; each becomes webSite + name + ".html", so webSite is
                // expected to end with a slash.
                string[] htmlMain = { "index", "NesProducts", "CommendProducts", "SpecialProducts", "HotProducts", "NewsIndex", "HelpList", "Guest", "Price", "List" };
                for (int i = 0; i < htmlMain.Length; i++)
                {
                    sb.Append("<url><loc>");
                    sb.Append(webSite);
                    sb.Append(htmlMain[i] + ".html");
                    sb.Append("</loc><lastmod>");
                    sb.Append(DateTime.Now.ToString("yyyy-MM-dd"));
                    sb.Append("</lastmod><changefreq>daily</changefreq><priority>1.0</priority></url>");
                    // The divisor here is the exact count, so with 10 names the first call gives
                    // (1+1)*100/10 = 20 and the last gives 110, clamped to 100.
                    percentage = GetPercentage(i + 1, htmlMain.Length);
                    script = "<script>setPgb('pgbMain', '" + percentage + "'); ";
                    script += "addLog('logMain', '<br/>完成" + htmlMain[i] + ".html更新 ');</script>";
                    Response.Write(script);
                    Response.Flush();
                }
                script = "<script>addLog('logMain', '<br/>主栏目地图生成完毕...');</script>";
                Response.Write(script);
                #endregion

                #region 1 Category-生成类别页
                script = "<script>addLog('logMain', '<br/>开始生成商品类别地图...');</script>";
                Response.Write(script);
                Response.Flush();
                MeltaRo.Utility.CategoryDB myCategory = new MeltaRo.Utility.CategoryDB();
                // The five flags are passed through unchanged; each returned row's CategoryID
                // becomes a categories/Category_<id>.html entry.
                DataTable catIDs = myCategory.GetSortCategories(true, false, true, true, false);
                for (int i = 0; i < catIDs.Rows.Count; i++)
                {
                    fileName = "Category_" + catIDs.Rows[i]["CategoryID"].ToString() + ".html";
                    sb.Append("<url><loc>");
                    sb.Append(webSite + "categories/");
                    sb.Append(fileName);
                    sb.Append("</loc><lastmod>");
                    sb.Append(DateTime.Now.ToString("yyyy-MM-dd"));
                    sb.Append("</lastmod><changefreq>daily</changefreq><priority>1.0</priority></url>");
                    // Later sections divide by count + 1, e.g. 4 rows: (1+1)*100/5 = 40 for the
                    // first and (4+1)*100/5 = 100 for the last.
                    percentage = GetPercentage(i + 1, catIDs.Rows.Count + 1);
                    script = "<script>setPgb('pgbMain', '" + percentage + "'); ";
                    script += "addLog('logMain', '<br/>完成" + fileName + "更新');</script>";
                    Response.Write(script);
                    Response.Flush();
                }
                script = "<script>addLog('logMain', '<br/>商品类别地图生成完毕...');</script>";
                Response.Write(script);
                #endregion

                #region 2 NewsCategory-生成新闻类别页
                script = "<script>addLog('logMain', '<br/>开始生成新闻类别地图...');</script>";
                Response.Write(script);
                Response.Flush();
                MeltaRo.Utility.NewsDB myNews = new MeltaRo.Utility.NewsDB();
                // The same DataTable variable is reused for every later section; each section
                // reads a different ID column from the table assigned to it.
                catIDs = myNews.GetNewsCategoryIDs();
                for (int i = 0; i < catIDs.Rows.Count; i++)
                {
                    fileName = "NewsCat_" + catIDs.Rows[i]["CategoryID"].ToString() + ".html";
                    sb.Append("<url><loc>");
                    sb.Append(webSite + "articles/");
                    sb.Append(fileName);
                    sb.Append("</loc><lastmod>");
                    sb.Append(DateTime.Now.ToString("yyyy-MM-dd"));
                    sb.Append("</lastmod><changefreq>daily</changefreq><priority>1.0</priority></url>");
                    percentage = GetPercentage(i + 1, catIDs.Rows.Count + 1);
                    script = "<script>setPgb('pgbMain', '" + percentage + "'); ";
                    script += "addLog('logMain', '<br/>完成" + fileName + "更新');</script>";
                    Response.Write(script);
                    Response.Flush();
                }

                script = "<script>addLog('logMain', '<br/>新闻类别页面生成完毕...');</script>";
                Response.Write(script);
                #endregion

                #region 3 NewsDetail-生成新闻详细页
                script = "<script>addLog('logMain', '<br/>开始生成新闻详细地图...');</script>";
                Response.Write(script);
                Response.Flush();
                catIDs = myNews.GetNewsIDs();
                for (int i = 0; i < catIDs.Rows.Count; i++)
                {
                    // News articles share the articles/ folder with news categories and differ
                    // only by the News_ prefix.
                    fileName = "News_" + catIDs.Rows[i]["ArticleID"].ToString() + ".html";

                    sb.Append("<url><loc>");
                    sb.Append(webSite + "articles/");
                    sb.Append(fileName);
                    sb.Append("</loc><lastmod>");
                    sb.Append(DateTime.Now.ToString("yyyy-MM-dd"));
                    sb.Append("</lastmod><changefreq>daily</changefreq><priority>1.0</priority></url>");
                    percentage = GetPercentage(i + 1, catIDs.Rows.Count + 1);
                    script = "<script>setPgb('pgbMain', '" + percentage + "'); ";
                    script += "addLog('logMain', '<br/>完成" + fileName + "更新');</script>";
                    Response.Write(script);
                    Response.Flush();
                }
                script = "<script>addLog('logMain', '<br/>新闻详细地图生成完毕...');</script>";
                Response.Write(script);
                #endregion

                #region 4 HelpCategory-生成帮助类别页
                script = "<script>addLog('logMain', '<br/>开始生成帮助详细地图...');</script>";
                Response.Write(script);
                Response.Flush();
                MeltaRo.Utility.ArticleCategoryDB myHelpCat = new MeltaRo.Utility.ArticleCategoryDB();
                // Help pages come from two tables: categories here, and articles fetched per
                // category inside the loop.
                DataTable helpCatIDs = myHelpCat.GetHelpCategoryIDs();
                MeltaRo.Utility.ArticleDB myHelp = new MeltaRo.Utility.ArticleDB();
                DataTable helpIDs = new DataTable();
                for (int i = 0; i < helpCatIDs.Rows.Count; i++)
                {
                    fileName = "help_" + helpCatIDs.Rows[i]["ArticleCategoryID"].ToString() + ".html";
                    sb.Append("<url><loc>");
                    sb.Append(webSite + "helps/");
                    sb.Append(fileName);
                    sb.Append("</loc><lastmod>");
                    sb.Append(DateTime.Now.ToString("yyyy-MM-dd"));
                    sb.Append("</lastmod><changefreq>daily</changefreq><priority>1.0</priority></url>");
                    percentage = GetPercentage(i + 1, helpCatIDs.Rows.Count + 1);
                    script = "<script>setPgb('pgbMain', '" + percentage + "'); ";
                    script += "addLog('logMain', '<br/>完成" + fileName + "更新');</script>";
                    Response.Write(script);
                    Response.Flush();

                    //生成帮助详细页
                    helpIDs = myHelp.GetHelpIDsByCategoryID(int.Parse(helpCatIDs.Rows[i]["ArticleCategoryID"].ToString()));
                    for (int j = 0; j < helpIDs.Rows.Count; j++)
                    {
                        // Help article files carry both IDs, e.g. category 3 and article 17 give
                        // helps/Help_3_17.html; the inner loop only logs and does not move the
                        // progress bar.
                        string helpfileName = "Help_" + helpCatIDs.Rows[i]["ArticleCategoryID"].ToString() + "_" + helpIDs.Rows[j]["ArticleID"].ToString() + ".html";
                        sb.Append("<url><loc>");
                        sb.Append(webSite + "helps/");
                        sb.Append(helpfileName);
                        sb.Append("</loc><lastmod>");
                        sb.Append(DateTime.Now.ToString("yyyy-MM-dd"));
                        sb.Append("</lastmod><changefreq>daily</changefreq><priority>1.0</priority></url>");
                        script = "<script>addLog('logMain', '<br/>已生成 " + helpfileName + " ');</script>";
                        Response.Write(script);
                        Response.Flush();
                    }

                }
                script = "<script>addLog('logMain', '<br/>帮助详细地图生成完毕...');</script>";
                Response.Write(script);
                #endregion

                #region 5 生成公告页
                script = "<script>addLog('logMain', '<br/>开始生成公告详细地图...');</script>";
                Response.Write(script);
                Response.Flush();
                // Bulletins come from the same NewsDB instance as news, but their entries are
                // placed under bulletin/.
                catIDs = myNews.GetBulletinIDs();
                for (int i = 0; i < catIDs.Rows.Count; i++)
                {
                    fileName = "Bulletin_" + catIDs.Rows[i]["ArticleID"].ToString() + ".html";
                    sb.Append("<url><loc>");
                    sb.Append(webSite + "bulletin/");
                    sb.Append(fileName);
                    sb.Append("</loc><lastmod>");
                    sb.Append(DateTime.Now.ToString("yyyy-MM-dd"));
                    sb.Append("</lastmod><changefreq>daily</changefreq><priority>1.0</priority></url>");
                    percentage = GetPercentage(i + 1, catIDs.Rows.Count + 1);
                    script = "<script>setPgb('pgbMain', '" + percentage + "'); ";
                    script += "addLog('logMain', '<br/>完成" + fileName + "更新');</script>";
                    Response.Write(script);
                    Response.Flush();
                }
                script = "<script>addLog('logMain', '<br/>公告详细地图生成完毕...');</script>";
                Response.Write(script);
                #endregion

                #region 6 生成产品详细页
                script = "<script>addLog('logMain', '<br/>开始生成商品详细地图...');</script>";
                Response.Write(script);
                Response.Flush();
                MeltaRo.Utility.ProductDB myProduct = new MeltaRo.Utility.ProductDB();
                // The product count from GetProductsSum is passed as the second argument, and
                // every row returned becomes a products/Product_<ProductID>.html entry.
                catIDs = myProduct.GetProducts(1, myProduct.GetProductsSum());
                for (int i = 0; i < catIDs.Rows.Count; i++)
                {
                    fileName = "Product_" + catIDs.Rows[i]["ProductID"].ToString() + ".html";
                    sb.Append("<url><loc>");
                    sb.Append(webSite + "products/");
                    sb.Append(fileName);
                    sb.Append("</loc><lastmod>");
                    sb.Append(DateTime.Now.ToString("yyyy-MM-dd"));
                    sb.Append("</lastmod><changefreq>daily</changefreq><priority>1.0</priority></url>");
                    percentage = GetPercentage(i + 1, catIDs.Rows.Count + 1);
                    script = "<script>setPgb('pgbMain', '" + percentage + "'); ";
                    script += "addLog('logMain', '<br/>完成" + fileName + "更新');</script>";
                    Response.Write(script);
                    Response.Flush();
                }
                script = "<script>addLog('logMain', '<br/>商品详细地图生成完毕...');</script>";
                Response.Write(script);
                Response.Flush();
                #endregion
                // Closing the urlset here is what makes the accumulated text a complete document
                // for LoadXml.
                sb.Append("</urlset>");
                XmlDocument siteMap = new XmlDocument();

                // LoadXml throws on malformed text, so an ID or site value containing XML-special
                // characters would stop the save.
                siteMap.LoadXml(sb.ToString());


                // Written one directory above this page, overwriting any existing SiteMap.xml.
                siteMap.Save(Server.MapPath("../SiteMap.xml"));
                // Ends the response so nothing from the page's normal rendering follows the
                // streamed progress output.
                Response.End();
            }
        }

        /// <summary>
        /// 进度值转换(用做进度条)[0, 100]
        /// 传入参数：当前值currentValue,最大值maxValue
        /// </summary>
        public int GetPercentage(int currentValue, int maxValue)
        {
            // Adds one more to the value it receives, so callers passing i + 1 reach the maximum
            // one step early; results are kept within 1 to 100.
            currentValue++;
            int percentage = currentValue * 100 / maxValue;
            if (percentage <= 0) percentage = 1;
            if (percentage > 100) percentage = 100;
            return percentage;
        }
        //取得SiteMap完整的Url
        public string GetUrl()
        {
            string sUrl = "http://" + Request.Url.Host.ToString();
            sUrl += (Request.ApplicationPath.ToString() != "") ? Request.ApplicationPath.ToString() : "";
            sUrl += "/SiteMap.xml";
            return sUrl;
        }
    }
}
