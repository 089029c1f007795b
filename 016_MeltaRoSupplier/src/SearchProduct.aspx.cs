/*
 * Answers supplier-page AJAX calls and builds HTML option lists for the product search filters.
 * Page_Load acts only when both type and Action appear in the query string. GetBrandByCatID writes
 * the brand options for a category, SearchProductsAjax writes one page of products as JSON, and
 * the response then ends so no page markup follows. BindCategories and BindBrand return option
 * markup whose first entry, value 0, means all categories or all brands. SearchProductsAjax
 * collects paging, category, brand, price, score, date and tag filters from the query, uses
 * defaults for any that are missing, and passes them to ProductDB.SearchProducts.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Text;
using MeltaRo.Common;
using MeltaRo.Utility;
using MeltaRo.DBUtility;
namespace MeltaRo.Supplier
{
    public partial class SearchProduct : SupplierBase
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            if (CurrentSupplier == null)
            {
                Response.Write(Utils.ShowMsg("请先登录"));
                Response.Write(Utils.Redirect(webSite + "SupplierLogin.aspx"));
                Response.End();
            }


            // The type value is only checked for presence; an unknown Action still ends the
            // response with an empty body.
            if (Request.QueryString["type"] != null && Request.QueryString["Action"] != null)
            {
                string action = Request.QueryString["Action"];

                switch (action)
                {
                    case "GetBrandByCatID":
                        Response.Write(BindBrand(Request.QueryString["product_category_id"]));
                        break;
                    case "SearchProductsAjax":
                        SearchProductsAjax();
                        break;
                }
                Response.End();
            }
        }



        #region Web 窗体设计器生成的代码
        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        protected override void OnInit(EventArgs e)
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
        }
        #endregion
        public string BindCategories()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("<option value='0'>所有类别</option>");

            CategoryDB cat = new CategoryDB();
            DataTable dt = cat.GetSortCategories(0, true, false, false, false, false, false);
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                String tier = "";

                // Each level of Depth adds one full-width space before the ├ marker, so a row at
                // Depth 2 renders as two spaces, then ├, then the name.
                for (int j = 0; j < (int)dt.Rows[i]["Depth"]; j++)
                {
                    tier += "　";
                }
                sb.Append("<option value='" + dt.Rows[i]["CategoryID"].ToString() + "'>" + tier + "├" + dt.Rows[i]["Name"].ToString() + "</option>");
            }
            dt.Clear();
            return sb.ToString();
        }

        //绑定关联品牌
        public string BindBrand(string categoryIDs)
        {
            BrandDB brandDB = new BrandDB();
            StringBuilder sb = new StringBuilder();
            sb.Append("<option value='0'>所有品牌</option>");
            // The reader is read forward once and closed after the loop.
            System.Data.SqlClient.SqlDataReader dr = brandDB.GetCatBrand(categoryIDs);

            while (dr.Read())
            {
                sb.Append("<option value='" + dr["BrandID"] + "' >" + dr["BrandName"] + "</option>");
            }
            dr.Close();
            return sb.ToString();
        }

        #region Ajax
        //Ajax 搜索商品
        private void SearchProductsAjax()
        {
            // Defaults used when the query omits a value: page 1 of 15 rows, category "0", search
            // type 0, tag "0", and empty price, score and date bounds.
            int pagesize = 15;//每页记录数
            string Cat = "0";//填写该字段表示本站查询
            string keyword = Request.QueryString["keyword"];
            int page = 1;//所要显示的页数
            int totalcount = 0;//总记录数
            int search_type = 0;//搜索方式
            string tag = "0";
            string lowprice = "";//最低价格
            string highprice = "";
            string lowscore = "";//最低积分
            string highscore = "";
            string starttime = "";
            string endtime = "";
            string Brand = MeltaRo.Common.Utils.ReqStrParams("Brands", "0");
            int isDel = MeltaRo.Common.Utils.ReqIntParams("isDel", 0);
            int isForSale = MeltaRo.Common.Utils.ReqIntParams("isForSale", 1);
            int supplierid = 1;
            string sortIndex = MeltaRo.Common.Utils.ReqStrParams("sort", "sort");
            if (Request.QueryString["PageSize"] != null)
            {
                // PageSize, Page and SearchType go through int.Parse, so a non-numeric value
                // throws instead of falling back to the default.
                pagesize = int.Parse(Request.QueryString["PageSize"]);
            }
            // An empty or missing CatID keeps the category at "0".
            if (Request.QueryString["CatID"] != "" && Request.QueryString["CatID"] != null)
            {
                Cat = Request.QueryString["CatID"].Trim();
            }
            if (Request.QueryString["Page"] != null)
            {
                page = int.Parse(Request.QueryString["Page"].Trim());
            }
            if (Request.QueryString["SearchType"] != null && Request.QueryString["SearchType"] != "")
            {
                search_type = int.Parse(Request.QueryString["SearchType"]);
            }
            if (Request.QueryString["Tag"] != null)
            {
                tag = Request.QueryString["Tag"];
            }
            if (Request.QueryString["lp"] != null)
            {
                lowprice = Request.QueryString["lp"];
            }
            if (Request.QueryString["hp"] != null)
            {
                highprice = Request.QueryString["hp"];
            }
            if (Request.QueryString["ls"] != null)
            {
                lowscore = Request.QueryString["ls"];
            }
            if (Request.QueryString["hs"] != null)
            {
                highscore = Request.QueryString["hs"];
            }
            if (Request.QueryString["st"] != null && Request.QueryString["st"] != "")
            {
                // Both date bounds get " 00:00:00" appended, so each is passed as the start of
                // that day.
                starttime = Request.QueryString["st"] + " 00:00:00";
            }
            if (Request.QueryString["et"] != null && Request.QueryString["et"] != "")
            {
                endtime = Request.QueryString["et"] + " 00:00:00";
            }

            // totalcount is filled by reference and written into the JSON below.
            DataTable result = ProductDB.SearchProducts(keyword, Cat, Brand, page, pagesize, supplierid, isForSale, isDel, search_type, false, 0, sortIndex, lowprice, highprice, lowscore, highscore, starttime, endtime, tag, ref totalcount);
            StringBuilder jsonString = new StringBuilder();
            jsonString.Append("{");
            jsonString.Append("\"totalCount\":");
            // totalCount is written as a quoted string, for example "totalCount":"42",.
            jsonString.Append("\"" + totalcount + "\",");
            result.TableName = "Product";
            string productsJson = MeltaRoJson.DtToJSON(result);
            // The first and last characters of the table JSON are cut off, so its inner members
            // join totalCount inside one outer object instead of nesting a second one.
            if (productsJson.Trim() != "")
            {
                productsJson = productsJson.Remove(0, 1);
                productsJson = productsJson.Remove(productsJson.Length - 1, 1);
            }

            jsonString.Append(productsJson);
            jsonString.Append("}");
            // Response.End stops the request here, so the End call after the switch in Page_Load
            // is not reached for this action.
            Response.Write(jsonString);
            Response.End();

        }


        #endregion
    }
}
