/*
 * The supplier home page. Page_Load calls CheckLogin and does nothing else on the first load.
 * OnInit runs the base initialization and then InitializeComponent. BindTopSaleProduct can bind
 * the supplier's best-selling products to dgProductList.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;
namespace MeltaRo.Supplier
{
    /// <summary>
    /// 默认首页
    /// </summary>
    public class Default : SupplierBase
    {
        protected UserControl Header1;
        protected UserControl SupplierMenu1;
        protected DataGrid dgProductList;
        protected UserControl Helper1;
        protected UserControl Footer1;

        protected void Page_Load(object sender, EventArgs e)
        {
            CheckLogin();
            if (!IsPostBack)
            {
            }
        }

        protected override void OnInit(EventArgs e)
        {
            // The base initialization runs before this page's own setup.
            base.OnInit(e);
            InitializeComponent();
        }

        /// <summary>
        /// 绑定热销商品
        /// </summary>
        public void BindTopSaleProduct(int topNum)
        {
            // Requires a current supplier; its id limits the products to this supplier.
            int supplierID = CurrentSupplier.SupplierID;

            ProductDB pdb = new ProductDB();
            int totalCount = 0;
            // Asks for page 1 with a size of 5, ordered by SaleNum descending, so the grid gets
            // the five best sellers.
            DataTable dt = pdb.GetCategoryProductsTable(1, "0", 1, 5, " Order By SaleNum DESC", "", supplierID, ref totalCount);
            dgProductList.DataSource = dt;
            dgProductList.DataBind();
        }


        #region 本模板自动生成的代码

        private void InitializeComponent()
        {
        }
        #endregion
    }
} 
