/*
 * Adds or edits a friendship link, and whether LinkID is in the query string decides the mode
 * everywhere. With LinkID, Page_Load fills the form from the stored link on first load.
 * btnSave_Click then updates that link instead of adding one, and btnCancel_Click returns to the
 * list rather than a blank add form.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using MeltaRo.Common;
using MeltaRo.Interface;
using MeltaRo.Utility;

namespace MeltaRo.Manage
{
    /// <summary>
    /// LinkAdd 的摘要说明。
    /// </summary>
    public partial class LinkAdd : AdminBase
    {
        /// <summary>
        /// Shared by BindDetail and btnSave_Click within one request.
        /// </summary>
        private LinkDB linkDB = new LinkDB();
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.Label lbTitle;
        protected System.Web.UI.WebControls.TextBox txtName;
        protected System.Web.UI.WebControls.CheckBox cbTop;
        protected System.Web.UI.WebControls.TextBox txtUrl;
        protected System.Web.UI.WebControls.TextBox txtLogo;
        protected System.Web.UI.WebControls.TextBox txtremark;
        protected System.Web.UI.WebControls.Button btnSave;
        protected System.Web.UI.WebControls.Button btnCancel;

        protected void Page_Load(object sender, System.EventArgs e)
        {
            CheckPower(CurrentAdmin.Powers.Link);
            if (!IsPostBack)
            {
                if (Request.QueryString["LinkID"] != null)
                {
                    BindDetail();
                }
            }
        }

        private void BindDetail()
        {
            lbTitle.Text = "友情链接编辑";
            // int.Parse throws if LinkID is not numeric.
            int LinkID = int.Parse(Request.QueryString["LinkID"]);
            LinkDetails link = linkDB.GetLinkDetails(LinkID);
            txtName.Text = link.Name;
            txtLogo.Text = link.Logo;
            txtremark.Text = link.Remark;
            txtUrl.Text = link.Url;
            // The stored Home flag is edited through the cbTop checkbox.
            cbTop.Checked = link.Home;
        }

        #region Web 窗体设计器生成的代码
        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            //
            base.OnInit(e);
            InitializeComponent();
        }
		
        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {    
            
        }
        #endregion

        protected void btnSave_Click(object sender, System.EventArgs e)
        {
            int ret = 0;
            // Only the name is required, and it is compared untrimmed, so a name of spaces passes
            // this check and is then saved trimmed to empty.
            if (txtName.Text == "")
            {
                Utils.ShowMsg2(this, "网站名称必须填写");
            }
            else
            {
                if (Request.QueryString["LinkID"] == null)
                {
                    // New links get the current time. The argument positions match UpdateLink's,
                    // where the last argument is the stored Passed value, so a new link is added
                    // with that flag set to true.
                    ret = linkDB.AddLink(txtName.Text.Trim(), txtUrl.Text.Trim(), txtremark.Text.Trim(), txtLogo.Text.Trim(), DateTime.Now, cbTop.Checked, true);
                }
                else
                {
                    int LinkID = int.Parse(Request.QueryString["LinkID"]);
                    // Reloads the stored link so AddTime, Sort and Passed keep their values; only
                    // the name, URL, remark, logo and home flag come from the form.
                    LinkDetails link = linkDB.GetLinkDetails(LinkID);
                    ret = linkDB.UpdateLink(LinkID, txtName.Text.Trim(), txtUrl.Text.Trim(), txtremark.Text.Trim(), txtLogo.Text.Trim(), link.AddTime, link.Sort, cbTop.Checked, link.Passed);

                }

                ConfigDB webConfig = new ConfigDB();
                Utils.ShowMsg2(this, "操作成功!");
            }
        }

        protected void btnCancel_Click(object sender, System.EventArgs e)
        {
            if (Request.QueryString["LinkID"] != null)
            {
                // Returns to the list page, carrying the current "type" query value.
                Response.Redirect("Link.aspx?type=" + Request.QueryString["type"]);
            }
            else
            {
                // In add mode, cancel reloads an empty add form.
                Response.Redirect("LinkAdd.aspx");
            }
        }
    }
}
