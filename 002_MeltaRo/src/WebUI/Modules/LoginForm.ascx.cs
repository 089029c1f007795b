/*
 * Code-behind for a login box control that only loads the system configuration on Load and exposes
 * display helpers. These helpers cover localized text, a title picture with a text fallback, and a
 * CSS class with a default. No sign-in handling happens in this code, and hasCode starts true and
 * is not changed here.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;

namespace MeltaRo.WebUI.Modules
{
    /// <summary>
    /// LoginForm 的摘要说明。
    /// </summary>
    public class LoginForm : System.Web.UI.UserControl
    {
        /// <summary>
        /// Replaced on every Load; anything that reads it before then sees a default ConfigDetails.
        /// </summary>
        public ConfigDetails config = new ConfigDetails();
        public bool hasCode = true;
        /// <summary>
        /// Page.Load Event
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">EventArgs</param>
        private void Page_Load(object sender, System.EventArgs e)
        {
            ConfigDB configDB = new ConfigDB();
            config = configDB.GetSystemConfig();          
        }
        #region 调用多国语言包
        public string GetResourceString(string str)
        {
            return WebUtils.GetString(str);
        }
        #endregion
        /// <summary>
        /// 设置Logo图片
        /// </summary> 
        public string GetTitlePic(string picMember, string title)
        {
            string str;
            // A whitespace-only picMember falls back to a span of class tt holding the title; a
            // null picMember throws on Trim.
            if (picMember.Trim() != "")
            {
                str = "<img src=" + picMember + " border=0 alt=" + title + ">";
            }
            else
            {
                str = "<span class=tt>" + title + "</span>";
            }
            return str;
        }
        public string GetFrameCss(string cssMember, string defaultCss)
        {
            // Returns defaultCss when cssMember is blank after trimming, otherwise cssMember
            // unchanged.
            if (cssMember.Trim() == "")
            {
                return defaultCss;
            }
            else
            {
                return cssMember;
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
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion
    }
}
