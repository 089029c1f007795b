/*
 * Navigation bar user control. On every load, including postbacks, it binds rptNavBar to the rows
 * NavBarDB.GetNavBar returns for supplier ID 0. A page can call BindNavBar with another supplier
 * ID to rebind the repeater.
 */
#region Using Directives

using MeltaRo.Common;
using MeltaRo.Entity;
using MeltaRo.Utility;

using System;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

#endregion

namespace MeltaRo.WebUI.Modules
{
    public class NavBar : UserControlBase
    {
        protected System.Web.UI.WebControls.Repeater rptNavBar;
        protected System.Web.UI.WebControls.Repeater rptTopNav;

        public string currentCatID = null;

        /// <summary>
        /// There is no IsPostBack check, so the data is fetched again on every request.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {                
            // 绑定数据
            BindNavBar(0);
        }

        /// <summary>
        /// 绑定顶部导航栏数据
        /// </summary>
        /// <param name="sid">供应商ID</param>
        public void BindNavBar(int sid)
        {
            // NavBarDB is called statically, so no instance is kept.
            rptNavBar.DataSource = NavBarDB.GetNavBar(sid);

            rptNavBar.DataBind();
        }
    }
}
