/*
 * Builds the home page. When caching is on, Page_Load output-caches the response with file
 * dependencies on allpages.txt and default.txt, creating default.txt first if it is missing. On
 * first load it checks that Global.asax exists, then calls ChannelDB.DefaultInit and keeps its two
 * tables in dtFloor and dtFloorPdt, throwing if the call reports an error. GetNews returns an HTML
 * list of recent article links with shortened titles.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Configuration;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.WebUI.Modules;
using MeltaRo.Utility;
using MeltaRo.Common;


namespace MeltaRo.WebUI
{
    public class _Default : WebUIBase
    {
         //DataTable变量: 默认文件组数据
        public DataTable dtFloor = null, dtFloorPdt = null;

 

        protected MeltaRo.WebUI.Modules.Header Header1;
        protected MeltaRo.WebUI.Modules.NavBar NavBar1;
        protected MeltaRo.WebUI.Modules.Bulletin Bulletin1;
        protected MeltaRo.WebUI.Modules.LoginForm LoginForm1;
        protected MeltaRo.WebUI.Modules.SmallCart SmallCart1;
        protected MeltaRo.WebUI.Modules.LeftNav LeftNav1;
        protected MeltaRo.WebUI.Modules.NewsList NewsList1;
        protected MeltaRo.WebUI.Modules.Poll Poll1;
        protected MeltaRo.WebUI.Modules.Link Link1;
        protected System.Web.UI.UserControl CommendProduct1;
        protected System.Web.UI.UserControl HotProduct1;
        protected System.Web.UI.WebControls.Literal ltrAD;
        protected MeltaRo.WebUI.Modules.Helper Helper1;
        protected MeltaRo.WebUI.Modules.Footer Footer1;
        protected UserControl NewProduct1;
        protected UserControl CatNav1;

        #region 事件处理
        protected void Page_Load(object sender, System.EventArgs e)
        {
            //加入页面缓存==================================================
            if (config.UseCache)
            {
                string filepath = AppDomain.CurrentDomain.BaseDirectory +
                            ConfigurationSettings.AppSettings["CachePath"] + "allpages.txt";

                string defaultFilepath = AppDomain.CurrentDomain.BaseDirectory +
                            ConfigurationSettings.AppSettings["CachePath"] + "default.txt";

                // default.txt is created with the current time when absent, so the home page has
                // its own file to watch besides allpages.txt; changing either file evicts the
                // cached page.
                if (!System.IO.File.Exists(defaultFilepath))
                {
                    FileStream fs = new FileStream(defaultFilepath, FileMode.OpenOrCreate, FileAccess.Write);
                    BinaryWriter w = new BinaryWriter(fs);

                    w.Write(DateTime.Now.ToString());
                    w.Close();
                    fs.Close();
                }

                Response.AddFileDependency(filepath.Replace("/", "\\"));
                Response.AddFileDependency(defaultFilepath.Replace("/", "\\"));
                Response.Cache.SetExpires(DateTime.Now.AddSeconds(config.CacheTime));
                Response.Cache.SetCacheability(HttpCacheability.Public);
                // Keeps the cached page until it expires, even if clients send Cache-Control
                // headers that would invalidate it.
                Response.Cache.SetValidUntilExpires(true);
            }

            // 在此处放置用户代码以初始化页面
            if (!Page.IsPostBack)
            {
                // If Global.asax is missing from the page's folder, a resource message is shown
                // and the window is closed instead of loading data.
                if (!System.IO.File.Exists(Server.MapPath("Global.asax")))
                {
                    Response.Write(Utils.ShowMsg(GetResourceString("GlobalInfo")));
                    Response.Write(Utils.CloseWindow());
                }
                else
                {
                    ltrAD.Visible = false;

                    int iretcode = 0;
                    string sretmsg = String.Empty;
                    DataSet dsResult = ChannelDB.DefaultInit(ref iretcode, ref sretmsg);
                    // Table 0 goes to dtFloor and table 1 to dtFloorPdt. Any nonzero code is
                    // raised as an exception carrying the database message.
                    if (iretcode.Equals(0)) //No Errors occured
                    {
                        dtFloor = dsResult.Tables[0];
                        dtFloorPdt = dsResult.Tables[1];
                    }
                    else
                        throw new Exception(sretmsg);
                }
            }

        }

        /// <summary>
        /// 得到新闻
        /// </summary>
        /// <returns></returns>
        public string GetNews(int categoryID, int topNumber, string picUrl, int titleNumber)
        {
            string html = "";

            ArticleDB act = new ArticleDB();

            SqlDataReader dr = act.GetNews(categoryID, topNumber);

            while (dr.Read())
            {
                string title = dr["Title"].ToString();
                // Titles longer than titleNumber keep their first titleNumber characters plus
                // "...": with titleNumber 10, a 14-character title keeps 10 characters and drops
                // 4. The full title stays in the link's title attribute.
                string shortTitle = title.Length > titleNumber ? title.Remove(titleNumber, title.Length - titleNumber) + "..." : title;
                // Each entry is the picUrl icon, then a link to NewsDetail.aspx by ArticleID, then
                // a line break; all values are HTML-encoded.
                html = html + " <img src='" + HttpUtility.HtmlEncode(picUrl) + "' border=0>" + 
                    "<a href='NewsDetail.aspx?nid=" + HttpUtility.HtmlEncode(dr["ArticleID"].ToString()) + "' title='" + HttpUtility.HtmlEncode(title) + "'>" + 
                    HttpUtility.HtmlEncode(shortTitle)
                    + "</a><br>";
            }

            // Closes the reader once every row has been turned into HTML.
            dr.Close();
            return html;
        }
        #endregion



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
    }
}
