/*
 * Fills the navigation bar repeater. Page_Load loads the system configuration and then binds
 * rptNavBar to the DataSet from NavBarDB, so the bar is rebuilt on every request, postbacks
 * included.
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
    /// NavBar 的摘要说明。
    /// </summary>
    //-> 导航栏  
    public class NavBar : System.Web.UI.UserControl
    {
        protected System.Web.UI.WebControls.Repeater rptNavBar;
        public ConfigDetails config = new ConfigDetails();
        /// <summary>
        /// Page.Load Event
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">EventArgs</param>
        private void Page_Load(object sender, System.EventArgs e)
        {
            ConfigDB configDB = new ConfigDB();
            config = configDB.GetSystemConfig();

            // config is loaded before binding, so it is already set when DataBind evaluates the
            // repeater's items.
            BindNavBar();
        }
        #region 调用多国语言包
        public string GetResourceString(string str)
        {
            return WebUtils.GetString(str);
        }
        #endregion
        public void BindNavBar()
        {
            NavBarDB myNavbar = new NavBarDB();
            // When given a DataSet without a DataMember, the repeater binds to the first table.
            DataSet myds = myNavbar.GetNavBarDS();
            rptNavBar.DataSource = myds;
            rptNavBar.DataBind();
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
