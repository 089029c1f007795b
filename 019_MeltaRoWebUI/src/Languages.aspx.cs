using System;
using System.Globalization;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Resources;
using System.IO;
using MeltaRo.Common;
using MeltaRo.Entity;
using MeltaRo.Interface;
using MeltaRo.Utility;

namespace MeltaRo.WebUI
{
    public class Languages : System.Web.UI.Page
    {
        protected System.Web.UI.WebControls.Literal ltrUrl;

        public ConfigDetails config=new ConfigDetails();
        protected void Page_Load(object sender, System.EventArgs e)
        {
            ConfigDB sc = new ConfigDB();
            config = sc.GetSystemConfig();

            string lang = this.Request.QueryString["Lang"].ToLower();
            string wssite = this.Request.ServerVariables["SERVER_NAME"] + "Resource";
            bool cultureFound = false; 
            
            CultureInfo[] cultures = CultureInfo.GetCultures(CultureTypes.InstalledWin32Cultures);

            foreach (CultureInfo ci in cultures)
            {
                if (ci.Name.ToLower() == lang)
                {
                    cultureFound = true;
                    break;
                }
            }
            if (cultureFound)
            {
                Response.Cookies[wssite].Value = lang;
                Response.Cookies[wssite].Expires = DateTime.Now.AddDays(7);

                try
                {
                    try
                    {
                        //更新缓存依赖文件，使页面缓存失效
                        string pht = System.AppDomain.CurrentDomain.BaseDirectory + System.Configuration.ConfigurationSettings.AppSettings["CachePath"] + "allpages.txt";

                        FileStream fs = new FileStream(pht, FileMode.OpenOrCreate, FileAccess.Write);
                        BinaryWriter binWriter = new BinaryWriter(fs);
                        binWriter.Write(System.DateTime.Now.ToString());
                        binWriter.Close();
                        fs.Close();
                    }
                    catch
                    {

                    }


                    if (this.Request.QueryString["url"] != null)
                    {
                        Response.Write(Utils.Redirect(this.Request.QueryString["url"]));
                    }
                    this.ltrUrl.Text = Request.UrlReferrer.AbsoluteUri;
                }
                catch
                {
                    string urll = "Default.aspx";
                    this.ltrUrl.Text = urll;
                }

            }
            else
            {
                Response.Write(Utils.ShowMsg("infoNotExist"));
                Response.Cookies[wssite].Expires = System.DateTime.Now;
                string urll = "index." + config.html;
                Response.Write(Utils.Redirect(urll));
            }
        }

        #region Web 窗体设计器生成的代码
        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            //
            InitializeComponent();
            base.OnInit(e);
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
