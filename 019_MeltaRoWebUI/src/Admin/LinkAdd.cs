/*
 * Form that adds a link, or edits the one named by the LinkID query value, for admins whose Power
 * contains Link. LinkID alone decides insert versus update. On update, the fields the form does
 * not show are copied from the stored record.
 */
using System;
using System.Data.OleDb;
using MeltaRo.Utility;

namespace MeltaRo.WebUI.Admin {
public class LinkAdd : System.Web.UI.Page {

    LinkDB linkDB = new LinkDB();

    protected System.Web.UI.WebControls.Label lbTitle;
    protected System.Web.UI.WebControls.TextBox txtName;
    protected System.Web.UI.WebControls.Button btnSave;
    protected System.Web.UI.WebControls.Button btnCancel;
    protected System.Web.UI.WebControls.TextBox txtUrl;
    protected System.Web.UI.WebControls.TextBox txtLogo;
    protected System.Web.UI.WebControls.TextBox txtremark;
    protected System.Web.UI.WebControls.CheckBox cbTop;

    private void Page_Load(object sender, System.EventArgs e)
    {
        AdminDB adminDB = new AdminDB();
        AdminDetails admin = adminDB.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID);
        if (admin.Power.IndexOf("Link") < 0)
        {
            Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
            Response.Write(WebUtils.Redirect("Main.aspx"));
            Response.End();
        }
        // Only the first request with LinkID fills the form, so that on postback the typed values
        // survive for btnSave_Click to read.
        if (!Page.IsPostBack && Request.QueryString["LinkID"] != null)
        {
            this.BindDetail();
        }
    }

	/// <summary>
	/// 加载修改详情
	/// </summary>
	private void BindDetail(){
		this.lbTitle.Text="友情链接编辑";
		int id = int.Parse(Request.QueryString["LinkID"]);
		LinkDetails link = linkDB.GetLinkDetails(id);
		this.txtName.Text = link.Name;
		this.txtLogo.Text = link.Logo;
		this.txtremark.Text = link.Remark;
		this.txtUrl.Text = link.Url;
		this.cbTop.Checked = link.Home;
	}

        #region Web 窗体设计器生成的代码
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
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion

        /// <summary>
        /// 保存
        /// </summary>
        private void btnSave_Click(object sender, System.EventArgs e)
        {
            // Only the name is required, so url, remark and logo may be empty.
            if (this.txtName.Text == "")
            {
                Response.Write(WebUtils.ShowMsg("网站名称必须填写"));
                return;
            }
            if (Request.QueryString["LinkID"] == null)
            {//insert
                // New links are stamped with the current time and take cbTop as Home. The final
                // true sits in the position where UpdateLink passes Passed.
                linkDB.AddLink(this.txtName.Text.Trim(), this.txtUrl.Text.Trim(), this.txtremark.Text.Trim(), this.txtLogo.Text.Trim(), System.DateTime.Now, cbTop.Checked, true);
            }
            else
            {//update
                int id = int.Parse(Request.QueryString["LinkID"]);
                // The stored record is read first so that AddTime, Sort and Passed are written
                // back unchanged. Only name, url, remark, logo and the Home flag come from the
                // form.
                LinkDetails oldLink = linkDB.GetLinkDetails(id);
                linkDB.UpdateLink(id, this.txtName.Text.Trim(), this.txtUrl.Text.Trim(), this.txtremark.Text.Trim(), this.txtLogo.Text.Trim(), oldLink.AddTime, oldLink.Sort, cbTop.Checked, oldLink.Passed);
            }
            ConfigDB configDB = new ConfigDB();
            Response.Write(WebUtils.ShowMsg("操作成功!"));
        }

        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            if (Request.QueryString["LinkID"] != null)
            {
                // The type query value is passed on so that Link.aspx reopens the same filtered
                // list.
                Response.Redirect("Link.aspx?type=" + Request.QueryString["type"] + "");
            }
            else
            {
                Response.Redirect("LinkAdd.aspx");
            }
        }
}
}
