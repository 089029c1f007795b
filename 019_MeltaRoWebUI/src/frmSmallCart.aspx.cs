/*
 * A small cart page whose markup shows the item count and the cart total. GetTotalQuantity uses
 * the cn cookie's value when the cookie exists, and only otherwise asks ShoppingCartDB for the
 * quantity of the current cart id. GetTotal always queries the cart's total price.
 */
using System;
using MeltaRo.Utility;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;

namespace MeltaRo.WebUI
{
    public partial class frmSmallCart : WebUIBase
    {
        protected HtmlForm Form1;

        protected void Page_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// 购物车中的总数量
        /// </summary>
        /// <returns></returns>
        public string GetTotalQuantity()
        {
            // The cookie value is returned as text without being parsed or compared with the
            // stored cart.
            if (Request.Cookies["cn"] == null)
            {
                ShoppingCartDB sAdmin = new ShoppingCartDB();
                string cartID = sAdmin.GetShoppingCartId();
                return sAdmin.GetTotalQuantity(cartID).ToString();
            }
            else
                return Request.Cookies["cn"].Value.ToString();
        }

        /// <summary>
        /// 购物车中的总金额
        /// </summary>
        /// <returns></returns>
        public string GetTotal()
        {
            ShoppingCartDB sAdmin = new ShoppingCartDB();
            string cartID = sAdmin.GetShoppingCartId();
            // The f2 format always shows two decimals using the current culture, so 12.5 becomes
            // "12.50".
            return string.Format("{0:f2}", sAdmin.GetTotalPrice(cartID));
        }

        #region Web 窗体设计器生成的代码
        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            //
            base.OnInit(e);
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
