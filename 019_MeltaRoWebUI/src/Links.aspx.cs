/*
 * Renders a links page. When caching is enabled, Page_Load lets ASP.NET output-cache the response
 * until it times out or a shared cache file changes. BindLink fills the dlList DataList with links
 * fetched using the "pass" filter. GetLogo and GetItem each build the anchor HTML for one link:
 * URL, image path, name and remark are HTML-encoded, and logo dimensions come from config.
 */
using System;
using System.Configuration;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.WebUI.Modules;
using MeltaRo.Utility;

namespace MeltaRo.WebUI
{
    public class Links : WebUIBase
    {

        protected MeltaRo.WebUI.Modules.Header Header1;
        protected HtmlForm Form1;
        /// <summary>
        /// Bound by BindLink to an open data reader, and given per-item mouse-over colours after
        /// binding.
        /// </summary>
        protected System.Web.UI.WebControls.DataList dlList;
        protected MeltaRo.WebUI.Modules.Helper Helper1;
        protected MeltaRo.WebUI.Modules.Footer Footer1;

        #region 事件处理
        protected void Page_Load(object sender, System.EventArgs e)
        {
            //加入页面缓存==================================
            if (config.UseCache)
            {
                string filepath = AppDomain.CurrentDomain.BaseDirectory +
                    ConfigurationSettings.AppSettings["CachePath"] + "allpages.txt";

                // Any write to allpages.txt under the configured CachePath evicts this cached
                // page. Slashes are turned into backslashes because the dependency takes a Windows
                // file path.
                Response.AddFileDependency(filepath.Replace("/", "\\"));
                Response.Cache.SetExpires(DateTime.Now.AddSeconds(config.CacheTime));
                Response.Cache.SetCacheability(HttpCacheability.Public);
                // Keeps the cached copy until it expires, even if a client sends Cache-Control
                // headers asking for a fresh one.
                Response.Cache.SetValidUntilExpires(true);
            }

            if (!Page.IsPostBack)
            {
            }
        }


        #endregion

        #region 邦定列表
        public void BindLink()
        {
            LinkDB ldb = new LinkDB();

            SqlDataReader dr = ldb.GetLinks("pass");
            dlList.DataSource = dr;
            dlList.DataBind();
            // The reader is closed only after DataBind, because the DataList pulls its rows from
            // the open reader while binding.
            dr.Close();

            //添加鼠标事件
            for (int i = 0; i < dlList.Items.Count; i++)
            {
                dlList.Items[i].Attributes.Add("onMouseOver", "this.style.backgroundColor='#EDF6FF'");
                dlList.Items[i].Attributes.Add("onMouseOut", "this.style.backgroundColor='#ffffff'");
            }
        }

        public string GetLogo(string url, string logo)
        {
            string s = "";

            // With no logo the method returns an empty string, so a text-only link shows nothing
            // here.
            if (logo != "")
            {
                s = "<a href='" + HttpUtility.HtmlEncode(url) + "' target=_blank><img src='" + HttpUtility.HtmlEncode(logo) + "' border='0'></a>";
            }

            return s;
        }

        public string GetItem(string url, string logo, string name, string remark)
        {
            string s = "";

            // A link with a logo becomes an image sized by LinkLogoWidth and LinkLogoHeight;
            // otherwise its name is the link text. Either way the remark becomes the hover title.
            if (logo != "")
            {
                s = "<a href='" + HttpUtility.HtmlEncode(url) + "' target=_blank title='" + HttpUtility.HtmlEncode(remark) + "'><img src='" + HttpUtility.HtmlEncode(logo) + "' border='0' height=" + config.LinkLogoHeight + 
                    " width=" + config.LinkLogoWidth + "></a>";
            }
            else
            {
                s = "<a href='" + HttpUtility.HtmlEncode(url) + "' target=_blank title='" + HttpUtility.HtmlEncode(remark) + "'>" + HttpUtility.HtmlEncode(name) + "</a>";
            }

            return s;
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
