/*
 * Builds an HTML help block as one string: an outer one-row table with one cell per article
 * category from ArticleCategoryDB, each cell holding a linked category heading followed by that
 * category's articles from ArticleDB. Links point to HelpList.aspx with query strings when
 * config.html is empty, or to file-style names ending in config.html otherwise. The five colour
 * arguments set table backgrounds and font colours. The caller emits the returned markup, since
 * Page_Load does nothing.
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
using MeltaRo.Common;
namespace MeltaRo.WebUI.Modules
{
    public partial class Helper : UserControlBase
    {
        //显示帮助栏目
        protected void Page_Load(object sender, EventArgs e)
        {
        }
        public string GetHelp(string bgcolor1, string bgcolor2, string bgcolor3, string bgcolor4, string bgcolor5)
        {
            // Every internal link is prefixed with the site root plus ShopFolder.
            string iWebRoot = "/" + ShopFolder;
            ArticleDB ad = new ArticleDB();
            ArticleCategoryDB ac = new ArticleCategoryDB();                        

            DataTable dt = ac.GetArticleCategorysDS(4, 1).Tables[0];
            string s = "<table border=0 cellpadding=0 cellspacing=1 bgcolor=" + bgcolor1 + " width=100%><tr>";
            // Each category adds one <td>, so all categories sit side by side in the single outer
            // row.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                s += "<td align=center valign=top bgcolor=" + bgcolor2 + "><table border=0 cellpadding=0 cellspacing=0 width=100%><tr><td align=center bgcolor=" + bgcolor3 + " height=20><font color=" + bgcolor4 + ">◇</font> ";
                // The heading opens a new window only when NewWindow reads "True", the string form
                // of a boolean true.
                string target = (dt.Rows[i]["NewWindow"].ToString() == "True") ? "_blank" : "_self";
                // An empty Url gives an internal link built from the category id; any other Url is
                // used as given.
                if (dt.Rows[i]["Url"].ToString() == "")
                {
                    // For example, id 7 with config.html "htm" gives helps/help_7.htm.
                    if (config.html == "")
                    {
                        s += "<a href='" + iWebRoot + "HelpList.aspx?id=" + dt.Rows[i]["ArticleCategoryID"].ToString() + "' target=" + target + "><font color=" + bgcolor4 + ">" + dt.Rows[i]["CategoryName"].ToString() + "</font></a></td></tr>";
                    }
                    else
                    {
                        s += "<a href='" + iWebRoot + "helps/help_" + dt.Rows[i]["ArticleCategoryID"].ToString() + "." + config.html + "' target=" + target + "><font color=" + bgcolor4 + ">" + dt.Rows[i]["CategoryName"].ToString() + "</font></a></td></tr>";
                    }
                }
                else
                {
                    s += "<a href='" + dt.Rows[i]["Url"] + "' target=" + target + "><font color=" + bgcolor4 + ">" + dt.Rows[i]["CategoryName"].ToString() + "</font></a></td></tr>";
                }
                string target1 = "_self";
                // Article links test NewWindow against "1" rather than "True".
                if (dt.Rows[i]["NewWindow"].ToString() == "1")
                {
                    target1 = "_blank";
                }
                // int.Parse throws if ArticleCategoryID is not integer text.
                DataTable a = ad.GetArticlesDS("", int.Parse(dt.Rows[i]["ArticleCategoryID"].ToString()), 4,"asc").Tables[0];
                for (int j = 0; j < a.Rows.Count; j++)
                {
                    // Example: category 7, article 15 and config.html "htm" give help-7-15.htm;
                    // with empty config.html it is HelpList.aspx?id=7&aid=15.
                    s += "<tr><td align=center height=20  bgcolor=#FFFFFF>·<a href='" + iWebRoot + (config.html == "" ? "HelpList.aspx?id=" + dt.Rows[i]["ArticleCategoryID"].ToString() + "&aid=" + a.Rows[j]["ArticleID"].ToString() : "help-" + dt.Rows[i]["ArticleCategoryID"].ToString() + "-" + a.Rows[j]["ArticleID"].ToString() + "." + config.html) + "' target='" + target1 + "'><font color=" + bgcolor5 + ">" + a.Rows[j]["Title"].ToString() + "</font></a></td></tr>";
                }
                // Closes the inner table and this category's cell.
                s += "</table></td>";
            }
            s += "</tr></table>";
            return s;
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            InitializeComponent();
        }

        private void InitializeComponent()
        {
        }
    }
}
