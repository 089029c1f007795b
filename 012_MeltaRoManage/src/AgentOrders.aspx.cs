/*
 * Declares the controls of a promoter order search page: keyword, search field, date range, search
 * and Excel buttons, and a grid.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using MeltaRo.Common;
using MeltaRo.Utility;
using MeltaRo.BLL;
using MeltaRo.Entity;

namespace MeltaRo.Manage
{
    /// <summary>
    /// AgentOrders 的摘要说明。
    /// </summary>
    public class AgentOrders : AdminBase
    {
        #region 初始化对象
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.Label lblAction;
        protected System.Web.UI.WebControls.TextBox txtKeyword;
        protected System.Web.UI.WebControls.DropDownList ddlSearch;
        protected System.Web.UI.WebControls.Button btnSearch;
        protected System.Web.UI.WebControls.TextBox txtDateFrom;
        protected System.Web.UI.WebControls.TextBox txtDateTo;
        protected System.Web.UI.WebControls.Button btnExcel;
        protected System.Web.UI.WebControls.DataGrid dgList;
        #endregion

        #region 页面加载事件
        /// <summary>
        /// The handler is empty: nothing is bound, no permission is checked and no buttons are
        /// wired, so the page renders its markup unchanged.
        /// </summary>
        protected void Page_Load(object sender, System.EventArgs e)
        {
        }
        #endregion

    }
}
