/*
 * Turns news articles into HTML in three ways. The two GetNews overloads return link lists from a
 * SqlDataReader; the second adds an icon and shortens long titles. BindNews fills a named Repeater
 * from NewsDB and builds its ORDER BY clause from caller text. That clause is only used when
 * IsSafeOrder accepts both parts, so pinned articles always sort first.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Common;
using MeltaRo.Entity;
using MeltaRo.Utility;
using System.Text.RegularExpressions;

namespace MeltaRo.WebUI.Modules
{
	/// <summary>
	///		NewsList 的摘要说明。
	/// </summary>
    public class NewsList : UserControlBase
	{
        protected void Page_Load(object sender, System.EventArgs e)
        {
           
        }
        /// <summary>
        /// 默认新闻
        /// </summary>
        /// <param name="categoryID"></param>
        /// <param name="topNumber"></param>
        /// <returns></returns>
        public string GetNews(int categoryID, int topNumber)
        {
            // Plain form: each article becomes " ·" plus a link to NewsDetail.aspx with its id,
            // ending in a line break.
            string strReturn = "";
            ArticleDB adb = new ArticleDB();
            SqlDataReader ArticleReader = adb.GetNews(categoryID, topNumber);
            while (ArticleReader.Read()) {
                strReturn =
                    strReturn +
                    " ·<a href='NewsDetail.aspx?nid=" + ArticleReader["ArticleID"] + "'>" +
                    ArticleReader["Title"] + "</a><br>";
            }
            ArticleReader.Close();
            return strReturn;
        }
        public string GetNews(int categoryID, int topNumber,string picUrl,int titleNumber)
        {
            string strReturn = "";
            ArticleDB adb = new ArticleDB();
            SqlDataReader ArticleReader = adb.GetNews(categoryID, topNumber);
            while (ArticleReader.Read())
            {
                strReturn =
                    strReturn +
                    " <img src='"+picUrl+"' border=0><a href='NewsDetail.aspx?nid=" + ArticleReader["ArticleID"] + "' title='"+ArticleReader["Title"]+"'>" +
                    (ArticleReader["Title"].ToString().Length > titleNumber ? (ArticleReader["Title"].ToString().Remove(titleNumber, ArticleReader["Title"].ToString().Length - titleNumber) + "...") : ArticleReader["Title"].ToString())
                    + "</a><br>";
            }
            ArticleReader.Close();
            return strReturn;
        }
        /// <summary>
        /// 绑定文章，自定义排序、条数
        /// </summary>
        /// <param name="categoryID">分类id,不限-1</param>
        /// <param name="topNumber">显示几条,不限-1</param>
        /// <param name="order">排序字段：Weight,AddTime</param>
        /// <param name="sort">排序方式：asc,desc</param>
        /// <param name="controlName">repeater控件名称</param>
        public void BindNews(int categoryID, int topNumber, string order, string sort, string controlName)
        {
            string sqlWhere = "";
            // order and sort are placed directly into SQL text, so they are only used when
            // IsSafeOrder accepts them. Empty or rejected values fall back to the newest-first
            // ordering.
            if (order != "" && sort != "" && IsSafeOrder(order, sort))
            {
                // With order "Weight" and sort "asc" this yields "Order By IsTop DESC,Weight asc".
                sqlWhere = "Order By IsTop DESC,"+order +" " + sort;//置顶的新闻优先，其次按指定字段排序
            }
            else
            {
                sqlWhere = "Order By IsTop DESC,AddTime DESC";
            }
            NewsDB db = new NewsDB();
            DataTable dt = db.SearchNews("", categoryID, topNumber, 1, sqlWhere).Tables[0];
            // controlName must name a Repeater inside this control; otherwise the cast throws.
            System.Web.UI.Control c = this.FindControl(controlName);
            Repeater rp = (Repeater)c;
            rp.DataSource = dt;
            rp.DataBind();
        }
        /// <summary>
        /// 排序字段只能是字段名，排序方式只能是asc或desc
        /// </summary>
        private static bool IsSafeOrder(string order, string sort)
        {
            if (order == null || sort == null)
            {
                return false;
            }
            string s = sort.Trim().ToLower();
            // order must be one identifier: a letter or underscore followed by letters, digits or
            // underscores. "AddTime" passes, "AddTime;x" fails. sort is checked case-insensitively
            // after trimming, so only asc or desc pass.
            return Regex.IsMatch(order, "^[A-Za-z_][A-Za-z0-9_]*$") && (s == "asc" || s == "desc");
        }

        #region Web 窗体设计器生成的代码
        override protected void OnInit(EventArgs e)
        {
            base.OnInit(e);
            InitializeComponent();
        }

        private void InitializeComponent()
        {

        }
        #endregion
	}
}
