/*
 * Base page for payment pages. On each request it reloads the system configuration from ConfigDB
 * during PreInit, so derived pages can read config, ShopFolder and webSite in their own handlers.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;

namespace MeltaRo.Payment
{
    /// <summary>
    /// 支付页面基类
    /// </summary>
    public class PaymentBase : System.Web.UI.Page
    {
        public ConfigDetails config = new ConfigDetails();//系统配置

        public string ShopFolder = MeltaRo.Common.Utils.ShopFolder;

        public string webSite = MeltaRo.Common.Utils.webSite;

        private void initconfig()   //初始化系统配置
        {
            ConfigDB cd = new ConfigDB();
            config = cd.GetSystemConfig();
        }

        protected override void OnPreInit(EventArgs e)
        {
            // Runs before base.OnPreInit, so config is filled before any later page event reads
            // it.
            initconfig();//初始化系统配置
            base.OnPreInit(e);
        }
    }
}
