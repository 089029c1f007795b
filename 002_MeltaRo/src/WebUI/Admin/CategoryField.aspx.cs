/*
 * Admin page that lists category fields in a DataGrid and lets an administrator add new ones,
 * rename them in place and delete them. Page_Load first requires the current member's admin power
 * text to contain "ProductField". If it does not, the page writes a message and a redirect script
 * and ends the response. Otherwise the first request binds the grid. Every grid command changes
 * EditItemIndex or the database and then calls BindCategoryFields again, so the grid is rebuilt
 * from current rows after each postback.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using MeltaRo.Utility;
using MeltaRo.WebUI;
using FreeTextBoxControls;

namespace MeltaRo.WebUI.Admin
{
    /// <summary>
    /// CategoryField 的摘要说明。
    /// </summary>
    public class CategoryField : AdminBase
    {
        protected System.Web.UI.WebControls.DataGrid dgCustomField;
        protected System.Web.UI.WebControls.Button btnCancel;
        protected System.Web.UI.WebControls.TextBox txtCategoryFieldName;
        protected System.Web.UI.WebControls.Button btnSubmit;
		
		private void Page_Load(object sender, System.EventArgs e)
		{
			MeltaRo.Utility.AdminDB adminDb = new MeltaRo.Utility.AdminDB();
			// IndexOf is a plain substring test, so any power text that contains "ProductField"
			// anywhere passes this gate.
			if(adminDb.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID).Power.IndexOf("ProductField") < 0)
			{
				Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
				Response.Write(WebUtils.Redirect("Main.aspx"));
				// Response.End stops the page here, so an unauthorized member never reaches the
				// binding below.
				Response.End();
			}
			if(!this.IsPostBack)
				BindCategoryFields();
		}

		private void BindCategoryFields()
		{
			CategoryFieldDB categoryFieldDB = new CategoryFieldDB();
			// The reader is bound directly to the grid, so DataBind has to consume it before Close
			// is called on the next lines.
			SqlDataReader reader = categoryFieldDB.GetCategoryFields();
            this.dgCustomField.DataSource = reader;
			this.dgCustomField.DataBind();
			reader.Close();
		}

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
			this.dgCustomField.CancelCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgCustomField_CancelCommand);
			this.dgCustomField.EditCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgCustomField_EditCommand);
			this.dgCustomField.UpdateCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgCustomField_UpdateCommand);
			this.dgCustomField.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgCustomField_DeleteCommand);
			this.btnSubmit.Click += new System.EventHandler(this.btnSubmit_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		private void btnSubmit_Click(object sender, System.EventArgs e)
		{
			CategoryFieldDB categoryDB = new CategoryFieldDB();
			if(this.txtCategoryFieldName.Text.Trim() == "")
				Response.Write(WebUtils.ShowMsg("请填写类别名称！"));
			else
			{
				// The stored name is the trimmed text. The success message depends on result being
				// above zero, but the redirect to the manage view is written either way.
				int result = categoryDB.AddCategoryField(this.txtCategoryFieldName.Text.Trim());
				if(result > 0)
					Response.Write(WebUtils.ShowMsg("添加成功！"));
				Response.Write(WebUtils.Redirect("CategoryField.aspx?Action=Manage"));
			}
		}
        private void dgCustomField_EditCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
            this.dgCustomField.EditItemIndex = e.Item.ItemIndex;
			this.BindCategoryFields();
		}
       
        private void dgCustomField_UpdateCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
            // DataKeys is indexed by the row's ItemIndex to get that row's key, and int.Parse
            // throws if the key is not numeric.
            int categoryFieldID = int.Parse(this.dgCustomField.DataKeys[e.Item.ItemIndex].ToString());
			
			// The "fieldName" TextBox exists only in the row's edit template, which is rendered
			// while EditItemIndex points at that row.
			TextBox textFieldName = (TextBox)this.dgCustomField.Items[e.Item.ItemIndex].FindControl("fieldName");
			CategoryFieldDB categoryFieldDB = new CategoryFieldDB();
            categoryFieldDB.UpdateCategoryField(categoryFieldID, textFieldName.Text.Trim());

            // An index of -1 takes the grid out of edit mode before it is rebound.
            this.dgCustomField.EditItemIndex = -1;
			this.BindCategoryFields();
		}
        private void dgCustomField_CancelCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			this.dgCustomField.EditItemIndex = -1;
			this.BindCategoryFields();
		}

        private void dgCustomField_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			int categoryFieldID = int.Parse(this.dgCustomField.DataKeys[e.Item.ItemIndex].ToString());
			CategoryFieldDB categoryFieldDB = new CategoryFieldDB();
			categoryFieldDB.DeleteCategoryField(categoryFieldID);
			this.BindCategoryFields();
		}
	}
}
