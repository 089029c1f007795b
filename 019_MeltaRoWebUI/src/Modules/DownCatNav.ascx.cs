/*
 * User control that lists the top-level software download categories in a Repeater. Page_Load does
 * nothing, so the host page has to call BindDownCatNavTopCategory before rendering, or the
 * repeater stays empty. GetResourceString passes keys through to WebUtils.GetString for localized
 * text in the markup.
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
    /// 软件下载类别导航
    /// </summary>
    public class DownCatNav : System.Web.UI.UserControl
    {
        // 控件定义
        protected System.Web.UI.WebControls.Repeater rptTopCategory;

        // 页面载入事件
        private void Page_Load(object sender, System.EventArgs e)
        {
        }

        // 获取多语言字符串
        public string GetResourceString(string str)
        {
            return WebUtils.GetString(str);
        }

        // 绑定软件下载顶级类别
        public void BindDownCatNavTopCategory()
        {
            SoftCategoryDB thisSoftCategory = new SoftCategoryDB();
            // The reader feeds DataBind directly and is closed straight after, because the
            // Repeater reads every row during binding.
            SqlDataReader thisSoftCategoryReader = thisSoftCategory.GetTopCategories();
            this.rptTopCategory.DataSource = thisSoftCategoryReader;
            this.rptTopCategory.DataBind();
            thisSoftCategoryReader.Close();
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
