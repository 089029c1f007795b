/*
 * Form that adds a help category, or edits the one named by the CategoryID query value, for admins
 * whose Power contains HelpCategory. Every category it writes uses type 4, the type the help list
 * and article form bind. The new-window choice travels as the strings "1" and "0" between the
 * drop-down and a bool.
 */
using System;
using System.Data.OleDb;
using MeltaRo.Utility;

namespace MeltaRo.WebUI.Admin {
public class HelpCategoryAdd : System.Web.UI.Page {

    ArticleCategoryDB articleCategoryDB = new ArticleCategoryDB();

    protected System.Web.UI.WebControls.Label lbTitle;
    protected System.Web.UI.WebControls.TextBox txtName;
    protected System.Web.UI.WebControls.TextBox txtUrl;
    protected System.Web.UI.WebControls.DropDownList ynNewWindow;
    protected System.Web.UI.WebControls.Button btnSave;
    protected System.Web.UI.WebControls.Button btnCancel;

    private void Page_Load(object sender, System.EventArgs e)
    {
        AdminDB adminDB = new AdminDB();
        AdminDetails admin = adminDB.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID);
        if (admin.Power.IndexOf("HelpCategory") < 0)
        {
            Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
            Response.Write(WebUtils.Redirect("Main.aspx"));
            Response.End();
        }
        // Filling the form only on the first request keeps a postback from overwriting what the
        // admin typed with the stored values.
        if (!Page.IsPostBack && Request.QueryString["CategoryID"] != null)
        {
            this.BindDetail();
        }
    }

	private void BindDetail(){
		this.lbTitle.Text="帮助类别编辑";
		int id = int.Parse(Request.QueryString["CategoryID"]);
		ArticleCategoryDetails category = articleCategoryDB.GetArticleCategoryDetails(id);
		this.txtName.Text = category.CategoryName;
		this.txtUrl.Text = category.Url;		
		this.ynNewWindow.SelectedValue = category.NewWindow?"1":"0";
	}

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

	private void btnSave_Click(object sender, System.EventArgs e){
		if(this.txtName.Text==""){
			Response.Write(WebUtils.ShowMsg("分类名必须填写"));
			return;
		}
		if(Request.QueryString["CategoryID"]!=null){
			int id = int.Parse(Request.QueryString["CategoryID"]);
			ArticleCategoryDetails category = articleCategoryDB.GetArticleCategoryDetails(id);
			// On edit the stored Number and Sort are read back and passed unchanged, so renaming
			// does not reset the article count or the list position.
			articleCategoryDB.UpdateArticleCategory(id,this.txtName.Text.Trim(),4,this.txtUrl.Text.Trim(),this.ynNewWindow.SelectedItem.Value=="1"?true:false,"","",category.Number,category.Sort,1);
		}else{
			// A new category gets 0 in the slot where the update passes Number. HelpAdd then
			// raises that count as articles are added.
			articleCategoryDB.AddArticleCategory(this.txtName.Text.Trim(),4,this.txtUrl.Text.Trim(),this.ynNewWindow.SelectedItem.Value=="1"?true:false,"","",0,1);
		}
		ConfigDB configDB = new ConfigDB();
		Response.Write(WebUtils.ShowMsg("操作成功!"));
	}

	private void btnCancel_Click(object sender, System.EventArgs e){
		if(Request.QueryString["CategoryID"]!=null){
			Response.Redirect("HelpCategory.aspx");
		}else{
			Response.Redirect("HelpCategoryAdd.aspx");
		}
	}
}
}
