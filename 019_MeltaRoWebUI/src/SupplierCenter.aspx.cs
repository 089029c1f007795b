/*
 * Supplier home page that requires a signed-in, non-anonymous user and can list best-selling
 * products. Page_Load redirects a missing user to login. On a first load it reloads the member's
 * details from MemberDB by MemberID into user rather than using CurrentUser directly, and turns
 * the anonymous account back to the index page. BindTopSaleProduct fills dgProductList from
 * ProductDB, sorted by SaleNum.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using MeltaRo.Common;
using MeltaRo.Utility;

namespace MeltaRo.WebUI
{
    public class SupplierCenter : WebUIBase
    {
        protected Modules.Header Header1;
        protected Modules.SupplierMenu SupplierMenu1;
        protected System.Web.UI.WebControls.DataGrid dgProductList;
        protected Modules.Helper Helper1;
        protected Modules.Footer Footer1;

        public MemberDetails user = new MemberDetails();
        protected void Page_Load(object sender, System.EventArgs e)
        {
            if (CurrentUser == null)
            {
                string url = "Login.aspx?ReturnUrl=/" + WebUIBase.ShopFolder + "SupplierCenter.aspx";
                Response.Redirect(url);
            }

            if (!IsPostBack)
            {
                if (CurrentUser != null)
                {
                    user = new MemberDB().GetMemberDetails(CurrentUser.MemberID);

                    if (user.Name == "anonymous")
                    {
                        string url = "default.aspx";
                        // The fallback page is default.aspx. When config.html names an extension,
                        // the index page with that extension is used instead.
                        if (config.html != ""){ url = "index." + config.html;}
                        Response.Write(GetResourceString("MsgPleaseSignInFirst"));
                        Response.Write(Utils.Redirect("/" + WebUIBase.ShopFolder + url));
                        Response.End();
                    }
                }     
            }
        }

        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            //
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器
        /// 修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
        }

        /// <summary>
        /// Passes fixed arguments and a raw Order By SaleNum DESC clause to
        /// GetCategoryProductsTable, then binds whatever table comes back, highest sales first.
        /// </summary>
        public void BindTopSaleProduct(int topNum)
        {
            ProductDB pdb = new ProductDB();
            int total = 0;
            DataTable dt = pdb.GetCategoryProductsTable(1, "0", 1, 5, " Order By SaleNum DESC", "", 0, ref total);
            dgProductList.DataSource = dt;
            dgProductList.DataBind();

      
        }
    }
}
