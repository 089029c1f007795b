/*
 * Fills a repeater with the subcategories at the top of the branch the visitor is in, using a
 * category tree whose Depth runs from 0 to 2. Page_Load takes the starting category from CatID in
 * the query string or, when only PID is present, from the first category linked to that product.
 * It then climbs one ParentID step per depth level and binds the subcategories of the category it
 * reaches to rptNextCategory. With neither parameter the repeater is left unbound.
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
    /// NextCat 的摘要说明。
    /// </summary>
    public class NextCat : System.Web.UI.UserControl
    {
        protected System.Web.UI.WebControls.Repeater rptNextCategory;
        public ConfigDetails config = new ConfigDetails();

        /// <summary>
        /// Page.Load Event
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">EventArgs</param>
        private void Page_Load(object sender, System.EventArgs e)
        {
            CategoryDB category = new CategoryDB();
            ConfigDB configDB = new ConfigDB();
            config = configDB.GetSystemConfig();
            // CatID takes precedence over PID when both are present.
            if (Request.QueryString["CatID"] != null)
            {
                // A CatID that is not numeric throws FormatException here.
                int selectCatID = int.Parse(Request.QueryString["CatID"]);
                CategoryDetails categoryDetails = category.GetCategoryDetails(selectCatID);
                // Depth 0 binds the category's own children, depth 1 moves to its parent first,
                // and depth 2 moves to its grandparent. So a depth-2 category C under B under A
                // shows A's subcategories, the same list B and A show. Depths outside 0 to 2 bind
                // nothing.
                if (categoryDetails.Depth == 0)
                {
                    // Each branch closes its reader right after DataBind, which has already read
                    // all rows.
                    SqlDataReader objReader = category.GetSubCategories(selectCatID);
                    rptNextCategory.DataSource = objReader;
                    rptNextCategory.DataBind();
                    objReader.Close();
                }
                if (categoryDetails.Depth == 1)
                {
                    selectCatID = categoryDetails.ParentID;
                    SqlDataReader objReader = category.GetSubCategories(selectCatID);
                    rptNextCategory.DataSource = objReader;
                    rptNextCategory.DataBind();
                    objReader.Close();
                }
                if (categoryDetails.Depth == 2)
                {
                    // A second lookup is needed because CategoryDetails only carries the immediate
                    // parent.
                    selectCatID = categoryDetails.ParentID;
                    CategoryDetails FathercategoryDetails = category.GetCategoryDetails(selectCatID);
                    selectCatID = FathercategoryDetails.ParentID;
                    SqlDataReader objReader = category.GetSubCategories(selectCatID);
                    rptNextCategory.DataSource = objReader;
                    rptNextCategory.DataBind();
                    objReader.Close();
                }
            }
            else if (Request.QueryString["PID"] != null)
            {
                CatProductDB catProduct = new CatProductDB();
                int pid = int.Parse(Request.QueryString["PID"]);
                // A product in several categories is placed by the first category that
                // CatProductDB returns.
                int selectCatID = catProduct.GetFirstProductCategoryID(pid);
                CategoryDetails categoryDetails = category.GetCategoryDetails(selectCatID);
                // This is the same depth walk as the CatID branch, starting from the product's
                // category.
                if (categoryDetails.Depth == 0)
                {
                    SqlDataReader objReader = category.GetSubCategories(selectCatID);
                    rptNextCategory.DataSource = objReader;
                    rptNextCategory.DataBind();
                    objReader.Close();
                }
                if (categoryDetails.Depth == 1)
                {
                    selectCatID = categoryDetails.ParentID;
                    SqlDataReader objReader = category.GetSubCategories(selectCatID);
                    rptNextCategory.DataSource = objReader;
                    rptNextCategory.DataBind();
                    objReader.Close();
                }
                if (categoryDetails.Depth == 2)
                {
                    selectCatID = categoryDetails.ParentID;
                    CategoryDetails FathercategoryDetails = category.GetCategoryDetails(selectCatID);
                    selectCatID = FathercategoryDetails.ParentID;
                    SqlDataReader objReader = category.GetSubCategories(selectCatID);
                    rptNextCategory.DataSource = objReader;
                    rptNextCategory.DataBind();
                    objReader.Close();
                }
            }
            
            
        }
        #region 调用多国语言包
        public string GetResourceString(string str)
        {
            return WebUtils.GetString(str);
        }
        #endregion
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
