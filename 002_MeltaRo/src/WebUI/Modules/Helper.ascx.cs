/*
 * Produces help-article HTML. GetHelp(catID, topNum, ...) renders a flat list of one category's
 * articles. GetHelp() renders a nested list of help categories, each followed by its articles. In
 * both, config.html, loaded by Page_Load, picks the link form: empty means dynamic HelpList.aspx
 * URLs, otherwise static helps/help_ files with config.html as the extension, under a root built
 * from the ShopFolder app setting. Page_Load must therefore run before either method.
 */
namespace MeltaRo.WebUI.Modules
{
    using System;
    using System.Configuration;
    using System.Data;
    using System.Data.SqlClient;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using MeltaRo.Utility;

    public class Helper : UserControl
    {
        public MeltaRo.Utility.ConfigDetails config = new MeltaRo.Utility.ConfigDetails();

        private void Page_Load(object sender, EventArgs e)
        {
            MeltaRo.Utility.ConfigDB bdb = new MeltaRo.Utility.ConfigDB();
            this.config = bdb.GetSystemConfig();
        }

        public string GetResourceString(string str)
        {
            return WebUtils.GetString(str);
        }

        /// <summary>
        /// Each article becomes an li with one link. isShowTitle adds a title attribute repeating
        /// the title, and target is copied into the link. With config.html "htm", ShopFolder
        /// "shop/", category 3 and article 12, the href is /shop/helps/help_3_12.htm; with
        /// config.html empty it is HelpList.aspx?id=3&amp;aid=12. No rows give "", and the caller
        /// supplies any surrounding ul.
        /// </summary>
        public string GetHelp(int catID, int topNum, bool isShowTitle, string target)
        {
            // A missing ShopFolder concatenates as empty, giving a root of "/". The setting must
            // end with a slash for "helps/" to join as a separate folder.
            string rootPath = "/" + ConfigurationSettings.AppSettings["ShopFolder"];
            string OutString = "";
            ArticleDB adb = new ArticleDB();
            SqlDataReader dr = adb.GetArticles("", catID, 4, "desc", topNum);

            while (dr.Read())
            {
                OutString += "<li>";
                // Dynamic article links here are relative to the current page, while static ones
                // start from rootPath.
                if (config.html == "")
                {
                    OutString += "<a href=\"HelpList.aspx?id=" + dr["ArticleCategoryID"].ToString() + "&aid=" + dr["ArticleID"].ToString() + "\" " + (isShowTitle ? ("title=\"" + dr["Title"].ToString() + "\" ") : "") + "target=\"" + target + "\">" + dr["Title"].ToString() + "</a>";
                }
                else
                {
                    OutString += "<a href=\"" + rootPath + "helps/help_" + dr["ArticleCategoryID"].ToString() + "_" + dr["ArticleID"].ToString() + "." + config.html + "\" " + (isShowTitle ? ("title=\"" + dr["Title"].ToString() + "\" ") : "") + "target=\"" + target + "\">" + dr["Title"].ToString() + "</a>";
                }

                OutString += "</li>";
            }

            dr.Close();
            return OutString;
        }

        /// <summary>
        /// Categories come from GetArticleCategorysDS(4, 1). A category with a non-empty Url links
        /// there directly; otherwise it links to its rootPath list page or its static
        /// help_&lt;category&gt; file. The result is always wrapped in one outer ul, even when
        /// there are no categories.
        /// </summary>
        public string GetHelp()
        {
            string rootPath = "/" + ConfigurationSettings.AppSettings["ShopFolder"];
            ArticleDB adb = new ArticleDB();
            ArticleCategoryDB acdb = new ArticleCategoryDB();
            DataTable dtArticleCategory = acdb.GetArticleCategorysDS(4, 1).Tables[0];
            string outString = "<ul>";
            for (int i = 0; i < dtArticleCategory.Rows.Count; i++)
            {
                // The category link opens in _blank only when NewWindow's text is exactly "True".
                string newWindow = (dtArticleCategory.Rows[i]["NewWindow"].ToString() == "True") ? "_blank" : "_self";
                if (dtArticleCategory.Rows[i]["Url"].ToString() == "")
                    if (config.html == "")
                        outString += "<li class=\"hcn\"><a href=\"" + rootPath + "HelpList.aspx?id=" + dtArticleCategory.Rows[i]["ArticleCategoryID"].ToString() + "\" target=\"" + newWindow + "\">" + dtArticleCategory.Rows[i]["CategoryName"].ToString() + "</a>";
                    else
                        outString += "<li class=\"hcn\"><a href=\"" + rootPath + "helps/help_" + dtArticleCategory.Rows[i]["ArticleCategoryID"].ToString() + "." + config.html + "\" target=\"" + newWindow + "\">" + dtArticleCategory.Rows[i]["CategoryName"].ToString() + "</a>";
                else
                    outString += "<li class=\"hcn\"><a href=\"" + dtArticleCategory.Rows[i]["Url"] + "\" target=\"" + newWindow + "\">" + dtArticleCategory.Rows[i]["CategoryName"].ToString() + "</a>";

                string newWindow2 = "_self";
                // Article links under the category use a separate check: _blank only when
                // NewWindow's text is "1".
                if (dtArticleCategory.Rows[i]["NewWindow"].ToString() == "1")
                    newWindow2 = "_blank";


                // One GetArticlesDS query runs per category. Categories without articles get no
                // nested ul. Article links use HelpList.aspx?id=&aid= or help_<category>_<article>
                // with the configured extension.
                DataTable dtArticle = adb.GetArticlesDS("", int.Parse(dtArticleCategory.Rows[i]["ArticleCategoryID"].ToString()), 4, "asc").Tables[0];
                if (dtArticle.Rows.Count != 0)
                {
                    outString += "<ul>";
                    for (int j = 0; j < dtArticle.Rows.Count; j++)
                        if (config.html == "")
                            outString += "<li><a href=\"HelpList.aspx?id=" + dtArticleCategory.Rows[i]["ArticleCategoryID"].ToString() + "&aid=" + dtArticle.Rows[j]["ArticleID"].ToString() + "\" target=\"" + newWindow2 + "\">" + dtArticle.Rows[j]["Title"].ToString() + "</a></li>";
                        else
                            outString += "<li><a href=\"" + rootPath + "helps/help_" + dtArticleCategory.Rows[i]["ArticleCategoryID"].ToString() + "_" + dtArticle.Rows[j]["ArticleID"].ToString() + "." + config.html + "\" target=\"" + newWindow2 + "\">" + dtArticle.Rows[j]["Title"].ToString() + "</a></li>";
                    outString += "</ul>";
                }
                outString += "</li>";
            }
            outString += "</ul>";

            return outString;
        }

        protected override void OnInit(EventArgs e)
        {
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            base.Load += new EventHandler(this.Page_Load);
        }
    }
}
