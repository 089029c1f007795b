/*
 * Supports a block of newest products. Page_Load loads the system configuration, and
 * config.ShowSort, a '|'-separated list of category IDs, maps a 1-based slot number to a category.
 * BindNewProductList uses that slot to fetch the newest products of the category and binds them to
 * a DataList found by name. getCategoryName reads a field of the same category. The other helpers
 * format per-item output: an optional payment button, the default currency sign and a member price
 * after the group discount.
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
	/// NewProduct 的摘要说明。
	/// </summary>
    //-> 最新商品
    public class NewProduct : System.Web.UI.UserControl
    {
        protected System.Web.UI.WebControls.DataList dlNewProducts;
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
		}
        #region 调用多国语言包
        public string GetResourceString(string str)
        {
            return WebUtils.GetString(str);
        }
        #endregion
        public void BindNewProductList(int no, int topNum,string controlName)
        {
            // For example, ShowSort "5|12||7" with no 2 gives tempNo 1 and catID 12. With no 3 the
            // slot is empty, and no 0 or no 5 fall outside the array, so catID stays 0.
            string ActionProductCatID = config.ShowSort.ToString();
            string[] tempStr = ActionProductCatID.Split('|');
            int catID = 0;
            int tempNo = no - 1;
            if (tempNo != -1 && tempNo < tempStr.Length && tempStr[tempNo] != "")
            {
                // A slot that is not an integer is ignored and catID stays 0.
                try
                {
                    catID = int.Parse(tempStr[tempNo]);
                }
                catch
                { }
            }
            ProductDB myProduct = new ProductDB();
            // catID 0 is passed on unchanged when no slot matched; "New" and topNum are handed to
            // ProductDB as they are.
            System.Data.SqlClient.SqlDataReader myReader = myProduct.GetTopList(catID, "New", topNum);
            // controlName must name a DataList that FindControl can reach from this control;
            // otherwise the result is null and the DataSource assignment throws.
            DataList usedDataList = (DataList)this.FindControl(controlName);
            usedDataList.DataSource = myReader;
            usedDataList.DataBind();
            myReader.Close();
            // The list becomes visible only after a bind that did not throw.
            usedDataList.Visible = true;
        }
        #region 支付宝购买按钮
        /// <summary>
        /// Returns an empty string when AliPay is off, so callers can emit the result without
        /// checking. pid is inserted into the query string as given.
        /// </summary>
        public string GetAliPayButton(string pid)
        {
            if (config.AliPayOpen)
            {
                return ("<a href='AliPay.aspx?Pid=" + pid + "' target=_blank><img src='upload/alipay_buttons/" + config.AliPayButtonImage + "' border=0></a>");
            }
            else
            {
                return ("");
            }
        }
        #endregion
        //得到商城的货币符号//
        public string GetCurrency()
        {
            CurrencyDB currency = new CurrencyDB();
            return currency.GetDefaultCurrencySign();
        }
        /// <summary>
        /// Loads the product by its parsed ID. Only for discounted products viewed by a logged-in
        /// member does it scale MemberPrice by the member group's percentage; for example,
        /// MemberPrice 200 and group Discount "85" give 170. Members with GroupId "0" keep a
        /// discount of 100, which is the full member price.
        /// </summary>
        public decimal getMemberPrice(string productID)
        {
            ProductDB product = new ProductDB();
            ProductDetails proudctDetails = product.GetProductDetails(int.Parse(productID));
            //计算会员价格
            if (proudctDetails.IsDiscount)
            {
                if (WebUtils.CurrentUser != null)
                {
                    int discount = 100;
                    if (WebUtils.CurrentUser.GroupId != "0")
                    {
                        MemberGroupDB memberGroup = new MemberGroupDB(); ;
                        MemberGroupDetails memberGroupDetails = memberGroup.GetMemberGroupDetails(int.Parse(WebUtils.CurrentUser.GroupId));
                        discount = int.Parse(memberGroupDetails.Discount);
                    }
                    // Casting 100 to decimal makes the division decimal, so 199 * 85 / 100 gives
                    // 169.15 instead of being truncated.
                    return proudctDetails.MemberPrice * discount / (decimal)100;
                }
                else
                    return proudctDetails.MemberPrice;
            }
            else
                return proudctDetails.MemberPrice;
        }
        /// <summary>
        /// sort picks what to return from the category's first row: 1 is the first column, 2 the
        /// second, 3 the Logo column, and any other value returns an empty string. The slot lookup
        /// matches BindNewProductList, and a missing slot or an empty table also returns an empty
        /// string.
        /// </summary>
        public string getCategoryName(int No, int sort)
        {
            string catName = "";
            string ActionProductCatID = config.ShowSort;
            string[] tempStr = ActionProductCatID.Split('|');
            int catID = 0;
            int tempNo = No - 1;
            if (tempNo!=-1 && tempNo < tempStr.Length && tempStr[tempNo] != "")
            {
                catID =int.Parse(tempStr[tempNo]);
                CategoryDB category=new CategoryDB();
                DataTable dt = category.GetCategories(catID);
                if (dt.Rows.Count != 0)
                {
                    if(sort==1)
                        catName = dt.Rows[0][0].ToString();
                    else if(sort==2)
                        catName = dt.Rows[0][1].ToString();
                    else if(sort==3)
                        catName = dt.Rows[0]["Logo"].ToString();
                }

            }
            return catName;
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
