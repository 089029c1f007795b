/*
 * Builds raw HTML select lists for the search box. The category list is indented by tree depth and
 * can be cut off at a given depth. The brand list preselects the brand named by the bid query
 * value. Each method returns the markup as a string, opening with an all-categories or all-brands
 * option whose value is 0.
 */
namespace MeltaRo.WebUI.Modules 
{
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using System.Web;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using MeltaRo.Utility;
    public class Search : UserControlBase
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }

        public string SelectCategory()
        {
            string html = "<select id=\"select1\" name=\"select1\" class=\"search_select\">";
            html        = html + "<option value=\"0\">----" + GetResourceString("Search_AllCategory") + "----</option>";

            CategoryDB  cdb     = new CategoryDB();
            // The returned rows must carry CategoryID, Name and an int Depth column, which the
            // loop below casts.
            DataTable    dt      = cdb.GetSortCategories(0, true, false, false, true, false,false );

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                string depthsting = "";
                // Each Depth level adds one full-width space before the ├ marker, so a row with
                // Depth 2 renders as two full-width spaces, then ├ and the name.
                for (int j = 0; j < (int)dt.Rows[i]["Depth"]; j++)
                {
                    depthsting = depthsting + "　";
                }

                html = html + "<option value=\"" + dt.Rows[i]["CategoryID"].ToString() + "\">" + depthsting + "├" + dt.Rows[i]["Name"].ToString() + "</option>";
            }
            dt.Clear();
            html = html + "</select>";
            return html;
        }

        //根据分类的层次控制只能查询此层下的分类
        public string SelectCategory(int depth)
        {
            // Produces the same markup as the overload above, except that depth goes to
            // GetSortCategories as its last argument to limit the tree.
            string html = "<select id=\"select1\" name=\"select1\" class=\"search_select\">";
            html        = html + "<option value=\"0\">----" + GetResourceString("Search_AllCategory") + "----</option>";

            CategoryDB  cdb     = new CategoryDB();
            DataTable    dt      = cdb.GetSortCategories(0, true, false, false, true, false, depth);

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                string depthsting = "";
                for (int j = 0; j < (int)dt.Rows[i]["Depth"]; j++)
                {
                    depthsting = depthsting + "　";
                }

                html = html + "<option value=\"" + dt.Rows[i]["CategoryID"].ToString() + "\">" + depthsting + "├" + dt.Rows[i]["Name"].ToString() + "</option>";
            }
            dt.Clear();
            html = html + "</select>";
            return html;
        }

        public string GetBrands()
        {
            string html = "<select name='bid' id='bid'>";
            // The reader is read to the end and closed before returning, and every brand row
            // becomes one option.
            SqlDataReader read = (new BrandDB()).GetCatBrand("0");
            html = html + "<option value='0'>" + GetResourceString("Search_AllBrand") + "</option>";
            while (read.Read())
            {
                string selected = "";
                // A brand is marked selected only when bid is present and equals its BrandID as
                // strings, so a bid of "05" would not match brand 5.
                if (base.Request.QueryString["bid"] != null)
                {
                    if (read["BrandID"].ToString() == base.Request.QueryString["bid"].ToString())
                    {
                        selected = "selected";
                    }
                }
                html = html + "<option value='" + read["BrandID"].ToString() + "' " + selected + ">" + read["BrandName"].ToString() + "</option>";
            }
            read.Close();
            html = html + "</select>";
            return html;
        }

        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            //
            base.OnInit(e);
            this.InitializeComponent();
        }
        
        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {

        }
    }
}
