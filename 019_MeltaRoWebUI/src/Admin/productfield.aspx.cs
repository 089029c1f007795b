/*
 * Maintains the shared list of product fields. Every request first checks the admin's rights. The
 * grid is bound from a ProductFieldDB reader. New fields are added from the form, and existing
 * ones are edited, cancelled or deleted through DataGrid commands, each of which rebinds the grid.
 */
using System;
using System.Web.UI.WebControls;
using MeltaRo.Utility;
using System.Data.SqlClient;

namespace MeltaRo.WebUI.Admin
{
	public class ProductField : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.DataGrid dgCustomField;
    
		protected System.Web.UI.WebControls.TextBox txtFieldValues;
    protected System.Web.UI.WebControls.RadioButton rbtNotMultiple;
    protected System.Web.UI.WebControls.RadioButton rbtIsMultiple;
    protected System.Web.UI.WebControls.Button btnCancel;
    protected System.Web.UI.WebControls.TextBox txtFieldName;
    protected System.Web.UI.WebControls.CheckBox cbAddToAdvSearch;

    protected System.Web.UI.WebControls.RadioButton rbNotMultiple;
    protected System.Web.UI.WebControls.RadioButton rbIsMultiple;

    protected System.Web.UI.WebControls.Button btnSubmit;

    private void Page_Load(object sender, System.EventArgs e)
    {
      #region 判断是否具有管理此页面的权限
      AdminDB adminService = new AdminDB();
      AdminDetails mAdmin = adminService.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID);
            
      // Power is searched as plain text for "ProductField" at any position. Without it, a message
      // and a redirect script are written and the response is ended, so the rest of the page does
      // not run.
      if (mAdmin.Power.IndexOf("ProductField") < 0)
      {
        Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
        Response.Write(WebUtils.Redirect("Main.aspx"));
        Response.End();
      }
      #endregion

      cbAddToAdvSearch.Attributes.Add("onClick","advsearch()");

      // Handlers set EditItemIndex and rebind themselves, so binding here only happens on the
      // first request.
      if (!IsPostBack)
      {
        BindProductFields();
      }
    }
    
    private void BindProductFields()
    {
      ProductFieldDB productFieldService = new ProductFieldDB();

      SqlDataReader reader = productFieldService.GetProductFields();

      dgCustomField.DataSource = reader;
      dgCustomField.DataBind();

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
      ProductFieldDB productService = new ProductFieldDB();

      // rbIsMultiple decides the multiple flag; the last argument is always 0 here.
      productService.AddProductField(txtFieldName.Text,txtFieldValues.Text,cbAddToAdvSearch.Checked,rbIsMultiple.Checked,0);
      
      // Redirecting reloads the list with a fresh GET instead of binding here, so refreshing the
      // browser does not post the form again.
      Response.Redirect("ProductField.aspx?Action=Manage");
    }

    private void dgCustomField_EditCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
    {
      // The row at this index renders with its edit template only after the grid is rebound.
      this.dgCustomField.EditItemIndex = e.Item.ItemIndex;
      BindProductFields();
    }
    
    private void dgCustomField_UpdateCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
    {
      int fieldID = int.Parse(dgCustomField.DataKeys[e.Item.ItemIndex].ToString());
      TextBox fieldName = (TextBox)dgCustomField.Items[e.Item.ItemIndex].FindControl("fieldName");
      TextBox fieldValues = (TextBox)dgCustomField.Items[e.Item.ItemIndex].FindControl("fieldValues");
      CheckBox cbxAddToAdvSearch = (CheckBox)dgCustomField.Items[e.Item.ItemIndex].FindControl("cbxAddToAdvSearch");
      RadioButton rbtIsMultiple = (RadioButton)dgCustomField.Items[e.Item.ItemIndex].FindControl("rbtIsMultiple");

      ProductFieldDB productService = new ProductFieldDB();

      // A full-width comma "，" is turned into ",", so values typed with either separator are
      // stored the same way. CategoryFieldID is read back from the current record so the update
      // leaves it unchanged.
      productService.UpdateProductField(fieldID,fieldName.Text.Trim(),fieldValues.Text.Trim().Replace("，",","),cbxAddToAdvSearch.Checked,rbtIsMultiple.Checked,productService.GetProductFieldDetails(fieldID).CategoryFieldID);

      // -1 takes the grid out of edit mode before rebinding.
      this.dgCustomField.EditItemIndex = -1;

      BindProductFields();
    }

    private void dgCustomField_CancelCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
    {
      this.dgCustomField.EditItemIndex = -1;
      BindProductFields();
    }
    
    private void dgCustomField_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
    {
      int fieldID = int.Parse(dgCustomField.DataKeys[e.Item.ItemIndex].ToString());

      ProductFieldDB productService = new ProductFieldDB();
      productService.DeleteProductField(fieldID);

      BindProductFields();
    }
	}
}
