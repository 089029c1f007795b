/*
 * User control that renders a two-level product category navigation. BindNavList binds the root
 * categories (parent id 0) to dlNavList. For each bound row, the ItemDataBound handler reads that
 * row's key and binds the row's child categories into a nested DataList named dlChild. Page_Load
 * loads system config into the public config field for the markup to read, and GetTitlePic and
 * GetFrameCss build title HTML and choose a CSS value for the templates. The host has to call
 * BindNavList, because this control never calls it itself.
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
    /// 商品分类导航
    /// </summary>
    public class CatNav : System.Web.UI.UserControl
    {
        // 全局变量定义
        public ConfigDetails config = new ConfigDetails();

        // 控件定义
        protected System.Web.UI.WebControls.DataList dlNavList;

        // 页面载入事件
        private void Page_Load(object sender, System.EventArgs e)
        {
            // 载入商店信息
            ConfigDB thisConfig = new ConfigDB();
            // Runs on every request, postbacks included, so config is always freshly loaded before
            // the host binds.
            this.config = thisConfig.GetSystemConfig();       
        }

        // 获取多语言字符串
        public string GetResourceString(string str)
        {
            return WebUtils.GetString(str);
        }

        // 显示商品分类导航
        public void BindNavList()
        {
            CategoryDB categoryDB = new CategoryDB();
            // Parent id 0 selects the top-level categories. The reader is closed right after
            // DataBind, because binding reads it through in one pass.
            SqlDataReader reader = categoryDB.GetSubCategories(0);
            this.dlNavList.DataSource = reader;
            this.dlNavList.DataBind();
            reader.Close();
        }

        // 判断是否有图片头
        public string GetTitlePic(string picMember, string title)
        {
            if (picMember.Trim()!="")
            {
                // Both values are attribute-encoded so a quote in the path or title cannot end the
                // attribute early.
                return "<img src=\"" + HttpUtility.HtmlAttributeEncode(picMember) + "\" border=0 alt=\"" + HttpUtility.HtmlAttributeEncode(title) + "\">";
            }
            else
            {
                return "<span class=tt>" + HttpUtility.HtmlEncode(title) + "</span>";
            }
        }

        // 显示CSS
        public string GetFrameCss(string cssMember, string defaultCss)
        {
            // A value made only of whitespace counts as empty; a non-empty value is returned as
            // is, untrimmed.
            if (cssMember.Trim()!="")
            {
                return cssMember;
            }
            else
            {
                return defaultCss;
            }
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
            this.dlNavList.ItemDataBound += new System.Web.UI.WebControls.DataListItemEventHandler(this.dlNavList_ItemDataBound);
            this.Load += new System.EventHandler(this.Page_Load);
        }

                // 关联导航
        private void dlNavList_ItemDataBound(object sender, System.Web.UI.WebControls.DataListItemEventArgs e)
        {
            // 定位下级商品分类控件
            DataList dlChild = (DataList)e.Item.FindControl("dlChild");
            CategoryDB categoryDB = new CategoryDB();
            // DataKeys[ItemIndex] holds the key of the row being bound, and it must parse as an
            // integer category id. Each item template must contain a DataList with the id dlChild.
            SqlDataReader reader = categoryDB.GetSubCategories(int.Parse(this.dlNavList.DataKeys[e.Item.ItemIndex].ToString()));
            dlChild.DataSource = reader;
            dlChild.DataBind();
            reader.Close();
        }

    }
}
