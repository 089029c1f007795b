/*
 * Embeds the traffic-statistics panel for this site. Page_Load reads config.CnzzAccount, an
 * '@'-separated string whose parts are a site URL, a site ID and a password. The iframe is built
 * only when the account is set, the status flag is on and the first part equals config.SiteUrl.
 * Otherwise the page writes a message plus a redirect script to CnzzCreate.aspx.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;
using MeltaRo.DBUtility;
using System.Data.SqlClient;

namespace MeltaRo.Manage
{
    /// <summary>
    ///	CnzzView 的摘要说明。
    /// </summary>
    public partial class CnzzView : AdminBase
    {
        protected System.Web.UI.WebControls.Literal ltFrame;
	
        #region 页面加载事件
        protected void Page_Load(object sender, System.EventArgs e)
        {
            // The split runs before the empty check; an empty account yields one empty element,
            // which the empty branch never indexes.
            string[] cz = config.CnzzAccount.Split('@');

            if (config.CnzzAccount.Length == 0)
            {
                Response.Write(MeltaRo.Common.Utils.ShowMsg("请先开启流量统计"));
                Response.Write(MeltaRo.Common.Utils.Redirect("CnzzCreate.aspx"));
            }
            else
            {
                if (!config.CnzzStatus)
                {
                    Response.Write(MeltaRo.Common.Utils.ShowMsg("请先开启流量统计"));
                    Response.Write(MeltaRo.Common.Utils.Redirect("CnzzCreate.aspx"));
                }
                else
                {
                    // Requires set-up again when the stored account was registered for a different
                    // site URL than the current one.
                    if (cz[0] != config.SiteUrl)
                    {
                        Response.Write(MeltaRo.Common.Utils.ShowMsg("请重新开启流量统计"));
                        Response.Write(MeltaRo.Common.Utils.Redirect("CnzzCreate.aspx"));
                    }
                    else
                    {
                        // Reads the ID from cz[1] and the password from cz[2]. An account string
                        // with fewer than three '@'-separated parts throws
                        // IndexOutOfRangeException here.
                        ltFrame.Text = "<iframe id=\"cnzz\" src =\"http://intf.cnzz.com/user/companion/meltaro_login.php?site_id=" + cz[1] + "&password=" + cz[2] + "&cms=http://intf.cnzz.com/user/companion/meltaro.php\" frameborder=\"0\" scrolling=\"yes\"></iframe>";
                    }
                }
            }
        }
        #endregion
    }
}
