/*
 * Lists the properties from PropDB in the dgProp grid and lets an administrator edit, update,
 * cancel or delete a row in place. The grid is filled from PropDB only on the first GET, so every
 * handler changes either the grid's state (which row is in edit mode) or the stored data, and then
 * rebinds through BindProp so the change shows up.
 */
namespace MeltaRo.Manage
{
	using System;
	using System.Data.SqlClient;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using MeltaRo.Entity;
	using MeltaRo.Utility;
	using MeltaRo.Common;
	/// <summary>
	///	属性展示面
	/// </summary>
	public class Props : AdminBase
	{
		protected System.Web.UI.HtmlControls.HtmlForm form1;
		protected System.Web.UI.WebControls.DataGrid dgProp;

		protected void Page_Load(object sender, System.EventArgs e)
		{
			if(!IsPostBack)
			{
				this.dgProp.DataSource = PropDB.GetProps();
				this.dgProp.DataBind();
			}
		}

		/// <summary>
		/// Reloads the full list; callers set EditItemIndex first so the new bind renders the right
		/// row in edit mode.
		/// </summary>
		private void BindProp()
		{
			this.dgProp.DataSource = PropDB.GetProps();
			this.dgProp.DataBind();
		}
		/// <summary>
		/// dgProp的EditCommand事件
		/// </summary>
		protected void dgProp_EditCommand(object source, DataGridCommandEventArgs e)
		{
			dgProp.EditItemIndex = e.Item.ItemIndex;
			BindProp();
		}

		/// <summary>
		/// 删除属性
		/// </summary>
		protected void dgProp_DeleteCommand(object source, DataGridCommandEventArgs e)
		{
			// The grid's DataKeys hold each row's pid, looked up by the clicked row's position.
			int pid = int.Parse(this.dgProp.DataKeys[e.Item.ItemIndex].ToString());
			int intReturn = 0;
			string strErr = string.Empty;
			PropDB.DeleteProp(pid,ref intReturn,ref strErr);
			// DeleteProp fills intReturn and strErr by ref; 0 means success, and any other value
			// throws with strErr and skips the rebind below.
			if(intReturn.Equals(0))
			{
				Utils.ShowMsg2(this.Page, "操作成功");
			}
			else
			{
				throw new Exception(strErr);
			}
			BindProp();
		}

		protected void dgProp_UpdateCommand(object source, DataGridCommandEventArgs e)
		{
			int pid = int.Parse(this.dgProp.DataKeys[e.Item.ItemIndex].ToString());
			// The edit-mode row must contain TextBoxes with these IDs; their values are trimmed
			// before being stored.
			TextBox pname = (TextBox)(this.dgProp.Items[e.Item.ItemIndex]).FindControl("pname");
			TextBox alias = (TextBox)(this.dgProp.Items[e.Item.ItemIndex]).FindControl("alias");
			TextBox remark = (TextBox)(this.dgProp.Items[e.Item.ItemIndex]).FindControl("remark");
			PropDetail prop = new PropDetail();
			prop.pid = pid;
			prop.pname = pname.Text.Trim();
			prop.alias = alias.Text.Trim();
			prop.remark = remark.Text.Trim();
			int intReturn = PropDB.UpdateProp(prop);
			// A positive count from UpdateProp counts as success; either way the row leaves edit
			// mode (-1) and the grid is rebound.
			if(intReturn>0)
			{
				Utils.ShowMsg2(this.Page, "更新成功");
			}
			else
			{
				Utils.ShowMsg2(this.Page, "更新失败");
			}
			dgProp.EditItemIndex = -1;
			BindProp();
		}

		protected void dgProp_CancelCommand(object source, DataGridCommandEventArgs e)
		{
			dgProp.EditItemIndex = -1;
			BindProp();
		}
	}
}
