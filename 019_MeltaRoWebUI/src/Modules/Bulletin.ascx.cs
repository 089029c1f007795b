/*
 * Builds store bulletins in two forms. GetBulletin returns one HTML string of article links with
 * their dates, preceded by a red closure notice when the shop is marked as stopped. BindBulletin
 * binds the index-page number of articles into rptList. Both read a SqlDataReader from ArticleDB
 * and close it once it has been consumed.
 */
using System;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Common;
using MeltaRo.Entity;
using MeltaRo.Utility;

namespace MeltaRo.WebUI.Modules
{
	/// <summary>
	///		Bulletin 的摘要说明。
	/// </summary>
    public class Bulletin : UserControlBase
    {
        protected Repeater rptList;
        protected void Page_Load(object sender, System.EventArgs e)
        {
        }
        public string GetBulletin(int topNum)
        {
            string backstr = "";
            //停业公告
            if (config.ShopStop)
            {
                // The closure notice is placed ahead of all the article links, so it is always
                // shown first.
                backstr = "<font color=red>" + config.ShopStopWords + "</font>&nbsp;&nbsp;";
            }
            ArticleDB adb = new ArticleDB();
            
            SqlDataReader ArticleReader = adb.GetArticles(topNum);
            // Each article becomes one link followed by its date in brackets. For ArticleID 12 the
            // href is "/" + ShopFolder + "bulletin/bulletin-12." + config.html. The date is
            // formatted with the DateTimeFormatYMD resource string.
            while (ArticleReader.Read())
            {
                // The direct cast requires AddTime to be a non-null datetime column; a null value
                // throws here.
                DateTime time=(DateTime)ArticleReader["AddTime"];
                backstr =
                    backstr +
                    "<a href='/" + ShopFolder + "bulletin/bulletin-" + ArticleReader["ArticleID"] + "." + config.html + "'>" +
                    ArticleReader["Title"] + "</a>[" +
                    time.ToString(GetResourceString("DateTimeFormatYMD")) + "]&nbsp;&nbsp;";
            }
            ArticleReader.Close();
            return backstr;
        }
        //绑定
        public void BindBulletin()
        {
            ArticleDB adb = new ArticleDB();
            SqlDataReader ArticleReader = adb.GetArticles(config.BulletinSizeInIndex);
            // DataBind reads the whole reader, so it must run before Close; closing first would
            // leave the repeater empty.
            rptList.DataSource = ArticleReader;
            rptList.DataBind();
            ArticleReader.Close();//关闭文章reader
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
