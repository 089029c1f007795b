/*
 * User control that builds a plain HTML navigation string of top-level product categories, each
 * followed by its direct subcategories on the same line. GetNavList walks the root categories with
 * one reader. For each root it opens a second reader for that root's children and closes it before
 * moving on, so at most two readers are open at once. Page_Load does nothing, so the markup or
 * host page has to call GetNavList itself.
 */
namespace MeltaRo.WebUI.Modules
{
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using MeltaRo.Utility;

    /// <summary>
    ///		Top2LevelNav 的摘要说明。
    /// </summary>
    public class Top2LevelNav : System.Web.UI.UserControl
    {

        // 页面载入事件
        private void Page_Load(object sender, System.EventArgs e)
        {
        }

        // 获取多语言字符串
        public string GetResourceString(string str)
        {
            return WebUtils.GetString(str);
        }

        // 生成商品分类导航
        public string GetNavList()
        {
            // Starts empty, so when there are no categories an empty string is returned.
            string navList = "";

            // 载入商品分类表字段
            CategoryDB category = new CategoryDB();
            SqlDataReader topCatReader = category.GetSubCategories(0);

            // 绑定一级商品分类
            while (topCatReader.Read())
            {
                // The id is URL-encoded and the name HTML-encoded before they go into the link.
                // Top-level names are shown in bold, followed by a separator.
                navList = navList + "<a href='List.aspx?CatID=" + HttpUtility.UrlEncode(topCatReader["CategoryID"].ToString()) + "'><b>" + HttpUtility.HtmlEncode(topCatReader["Name"].ToString()) +"</b></a> --- ";

                //判断一级商品分类是否有下级商品分类
                SqlDataReader subCatReader = category.GetSubCategories(int.Parse(topCatReader["CategoryID"].ToString()));
                // The CategoryID of the current top-level row is parsed and passed as the parent
                // id. For example, root 5 lists the categories whose parent is 5.
                while (subCatReader.Read())
                {
                    navList = navList + "<a href='List.aspx?CatID=" + HttpUtility.UrlEncode(subCatReader["CategoryID"].ToString()) + "'>" + HttpUtility.HtmlEncode(subCatReader["Name"].ToString()) +"</a> ";
                }
                // Closed before the outer reader moves to its next row, so a new child reader is
                // opened for each top-level category.
                subCatReader.Close();
                // Ends each top-level category's line, whether or not it had any subcategories.
                navList = navList + "<br>";

            }
            // Closed only after every top-level row has been read and its line built.
            topCatReader.Close();

            return navList;
        }

        protected override void OnInit(EventArgs e)
        {
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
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
    }
}
