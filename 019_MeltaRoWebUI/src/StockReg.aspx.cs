using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using MeltaRo.Utility;
using MeltaRo.Common;

namespace MeltaRo.WebUI
{
    /// <summary>
    /// StockReg: the cart sends here (StorageAlert 3) for a product out of stock; the member leaves an email
    /// for the product and one of its goods, and MyStockReg lists the registration.
    /// </summary>
    public class StockReg : WebUIBase
    {

        #region 变量定义 * void InitializeComponent() *
        protected MeltaRo.WebUI.Modules.Header Header1;
        protected MeltaRo.WebUI.Modules.MemberMenu MemberMenu1;
        protected HtmlForm Form1;
        protected Label lblProductName;
        protected DropDownList ddlGoods;
        protected TextBox txtEmail;
        protected Button btnSave;
        protected MeltaRo.WebUI.Modules.Helper Helper1;
        protected MeltaRo.WebUI.Modules.Footer Footer1;
        #endregion

        protected void Page_Load(object sender, System.EventArgs e)
        {
            if (CurrentUser == null || CurrentUser.Name == "anonymous")
            {
                string strReturn;
                strReturn = "Login.aspx?ReturnUrl=/" + ShopFolder + "StockReg.aspx?PID=" + Request.QueryString["PID"];
                Response.Redirect("/" + ShopFolder + strReturn);
            }
            else if (!Page.IsPostBack)
            {
                ProductDetails product = new ProductDB().GetProductDetails(int.Parse(Request.QueryString["PID"]));
                if (product.ProductID == 0 || product.Status == -1)
                {
                    Response.Write(Utils.ShowMsg(GetResourceString("ProductNotExist")));
                    Response.Write(Utils.Redirect("/" + ShopFolder + "index." + config.html));
                    return;
                }
                lblProductName.Text = product.ProductName;
                ddlGoods.DataSource = new GoodsDB().GetGoods(int.Parse(Request.QueryString["PID"]));
                ddlGoods.DataTextField = "GoodsNo";
                ddlGoods.DataValueField = "GoodsID";
                ddlGoods.DataBind();
                txtEmail.Text = CurrentUser.Email;
            }
        }

        #region Web 窗体设计器生成的代码
        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN： 该调用是 ASP.NET Web 窗体设计器所必需的。
            //
            base.OnInit(e);
            InitializeComponent();
        }

        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器
        /// 修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
        }
        #endregion

        /// <summary>
        /// 缺货登记：the chosen goods' name (its specs) is kept with the registration.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            if (txtEmail.Text.Trim() == "")
            {
                Response.Write(Utils.ShowMsg("请填写Email"));
                return;
            }
            int goodsID = ddlGoods.SelectedItem == null ? 0 : int.Parse(ddlGoods.SelectedValue);
            string productSpecs = GoodsDB.GetGoodsName(goodsID);
            int id = new OutStockRegDB().AddOutStockReg(CurrentUser.MemberID, int.Parse(Request.QueryString["PID"]), txtEmail.Text.Trim(), CurrentUser.Name,
                DateTime.Now, DateTime.Now, false, productSpecs, goodsID);
            if (id < 0)
            {
                Response.Write(Utils.ShowMsg("登记失败"));
                return;
            }
            Response.Redirect("/" + ShopFolder + "MyStockReg.aspx");
        }
    }
}
