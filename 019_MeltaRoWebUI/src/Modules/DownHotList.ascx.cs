/*
 * User control that lists the most-hit software downloads, optionally limited to the category
 * given by the CatID query string. The host calls BindDownHotList with a row count, and the
 * control fills the repeater from a DataSet built by SoftInfoDB.SearchSoftwares.
 */
namespace MeltaRo.WebUI.Modules
{
    using System;
    using System.Data;
    using System.Data.OleDb;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using MeltaRo.Utility;

    /// <summary>
    ///		DownHotList 的摘要说明。
    /// </summary>
    public class DownHotList : System.Web.UI.UserControl
    {
        // 控件定义
        protected System.Web.UI.WebControls.Repeater rptSoftHotList;

        //页面载入事件
        private void Page_Load(object sender, System.EventArgs e)
        {
        }

        // 获取多语言字符串
        public string GetResourceString(string str)
        {
            return WebUtils.GetString(str);
        }

        // 软件下载热门列表
        public void BindDownHotList(int count)
        {
            // A missing CatID, or one that is not a valid number, means 0.
            int catID = 0;
            // For example, CatID=abc raises FormatException and CatID=99999999999 raises
            // OverflowException, and both give 0, just as a missing CatID does.
            try { catID = this.Request.QueryString["CatID"]!=null ? int.Parse(this.Request.QueryString["CatID"]) : 0; }
            catch (FormatException) { catID = 0; }
            catch (OverflowException) { catID = 0; }
            SoftInfoDB thisSoftInfoList = new SoftInfoDB();
            // An empty keyword, the category and the count are passed along with an ORDER BY
            // clause on AllHits, so the rows come back most-hit first; the first table's
            // DefaultView is bound.
            rptSoftHotList.DataSource = thisSoftInfoList.SearchSoftwares("",catID, count,"Order By AllHits DESC").Tables[0].DefaultView;
            rptSoftHotList.DataBind();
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
