// StoreNavBar: the store pages' navigation bar (StoreNavBar1, given the shop's supplierDetail); its code-behind was not in the files. It shows the shop's own links, the NavBar rows the supplier keeps in Supplier/NavBarManager, as the storefront's NavBar module shows the site's (sid 0).
#region Using Directives

using MeltaRo.Common;
using MeltaRo.Entity;
using MeltaRo.Utility;
using MeltaRo.WebUI.Modules;

using System;
using System.Web.UI.WebControls;

#endregion

namespace MeltaRo.Store.Modules
{
    public class StoreNavBar : UserControlBase
    {
        protected System.Web.UI.WebControls.Repeater rptNavBar;

        /// <summary>
        /// 当前店铺（由页面设置）
        /// </summary>
        public SupplierDetail supplierDetail;

        protected void Page_Load(object sender, EventArgs e)
        {
            // 绑定数据
            if (supplierDetail != null)
            {
                BindNavBar(supplierDetail.SupplierID);
            }
        }

        /// <summary>
        /// 绑定店铺导航栏数据
        /// </summary>
        /// <param name="sid">供应商ID</param>
        public void BindNavBar(int sid)
        {
            rptNavBar.DataSource = NavBarDB.GetNavBar(sid);

            rptNavBar.DataBind();
        }
    }
}
