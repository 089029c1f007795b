/*
 * Binds tagged product lists for one category into a Repeater or DataList, and gives the
 * category's fields to the page. The category ID comes from the control's own ID, taken as the
 * part after the first underscore, so an ID like "Pdts_12" gives 12. BindCustomProductList maps a
 * tag word to a TagTypeEnum value, loads the category into the public category field and binds the
 * PdtDB table. getCategoryName reads the same category and also sets categoryAD as a side effect.
 */
namespace MeltaRo.WebUI.Modules
{
    using System;
    using System.Data;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using MeltaRo.Utility;

    public class CustomPdts : UserControlBase
    {
        protected Repeater rptPdts;
        public string categoryAD = "";

        protected void Page_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Reads the category's product ad text from CategoryDB for the given ID, without using the
        /// control's ID.
        /// </summary>
        public string BindCatAD(int catID)
        {
            CategoryDB db = new CategoryDB();
            return db.GetProductAD(catID);
        }

        /// <summary>
        /// sort picks the field: 1 gives the ID as text, 2 the name and 3 the logo. Any other sort,
        /// a missing category, or a control ID without a numeric second part gives an empty string,
        /// because every exception is swallowed.
        /// </summary>
        public string getCategoryName(int sort)
        {
            string value = "";
            try
            {
                int categoryID = int.Parse(this.ID.Split(new char[] { '_' })[1]);
                CategoryDB db = new CategoryDB();
                CategoryDetails cat = db.GetCategoryDetails(categoryID);
                if (cat != null)
                {
                    // This is set before sort is checked, so any call that finds the category
                    // refreshes categoryAD.
                    this.categoryAD = cat.ProductAd;
                    if (sort == 1)
                    {
                        value = cat.CategoryID.ToString();
                    }
                    else if (sort == 2)
                    {
                        value = cat.Name;
                    }
                    else if (sort == 3)
                    {
                        value = cat.Logo;
                    }
                }
            }
            catch
            {
            }
            return value;
        }

        #region 绑定自定义商品列表
        public void BindCustomProductList(int topNum, string controlName, string tagType, bool isHomeShow)
        {
            int productTagType = 0;
            // Matching ignores case and surrounding spaces, and an unknown word falls back to
            // Commend.
            switch (tagType.Trim().ToLower())
            {
                case "specialoffer":   //优惠
                    productTagType = (int)TagTypeEnum.SpecialOffer;
                    break;
                case "hot":   //热销
                    productTagType = (int)TagTypeEnum.Hot;
                    break;
                case "commend":   //推荐
                    productTagType = (int)TagTypeEnum.Commend;
                    break;
                case "clear":   //清仓
                    productTagType = (int)TagTypeEnum.Clear;
                    break;
                case "rushbuy":   //抢购
                    productTagType = (int)TagTypeEnum.RushBuy;
                    break;
                case "new":   //新品
                    productTagType = (int)TagTypeEnum.NewProduct;
                    break;
                default:
                    productTagType = (int)TagTypeEnum.Commend;
                    break;
            }
            // Unlike in getCategoryName, no catch is here, so a control ID without an underscore
            // or a numeric second part throws.
            string categoryID = this.ID.Split(new char[] { '_' })[1];
            Control objControl = this.FindControl(controlName);
            CategoryDB categoryDB = new CategoryDB();
            this.category = categoryDB.GetCategoryDetails(int.Parse(categoryID));
            DataTable dt = PdtDB.GetTagPdt(categoryID, productTagType, topNum, isHomeShow);
            // The control is matched by its full type name, so a subclass of Repeater or DataList
            // matches neither branch and nothing is bound.
            if (objControl.GetType().ToString() == "System.Web.UI.WebControls.Repeater")
            {
                Repeater rptObj = (Repeater)objControl;
                rptObj.DataSource = dt;
                rptObj.DataBind();
                rptObj.Visible = true;
            }
            else if (objControl.GetType().ToString() == "System.Web.UI.WebControls.DataList")
            {
                DataList dlstObj = (DataList)objControl;
                dlstObj.DataSource = dt;
                dlstObj.DataBind();
                dlstObj.Visible = true;
            }
        }
        #endregion

        public string logo = "";
        /// <summary>
        /// BindCustomProductList replaces this, and until it runs the field holds an empty
        /// CategoryDetails.
        /// </summary>
        public CategoryDetails category = new CategoryDetails();
    }
}
