/*
 * Shows agent discounts in three grids, loaded by BindPreferential as levels 1, 2 and 3. Page_Load
 * first requires WebUtils.Agent to accept the request URL and then requires "Agent" in the
 * member's Power string. Each grid has its own edit, update and cancel handlers. These set that
 * grid's EditItemIndex and rebind all three grids. Updates read text boxes from the edited row,
 * parse them, and call UpdateAgentDiscount with the row's DataKeys ID. Only the first grid has a
 * lower-limit box; the other two always store 0.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using MeltaRo.Utility;
using MeltaRo.DBUtility;
namespace MeltaRo.WebUI.Admin
{
	/// <summary>
	/// Preferential 的摘要说明。
	/// </summary>
	public class Preferential : AdminBase
	{

		protected System.Web.UI.WebControls.DataGrid dgCustomField;

		private void Page_Load(object sender, System.EventArgs e)
		{
			//判断访问地址是否正确
			if(!WebUtils.Agent(Request.Url.ToString()))
			{
				// When the URL check fails the response ends here, so the power check and binding
				// never run.
				string backUrl="right.aspx";
						
				Response.Write(WebUtils.ShowMsg("未授权！"));
				Response.Write(WebUtils.Redirect(backUrl));
				Response.End();
			}
			else
			{
				AdminDB dbad=new AdminDB();
				if ((dbad.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID).Power.IndexOf("Agent")<0))
				{
					Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
					Response.Write(WebUtils.Redirect("Main.aspx"));
					Response.End();
				}
				// Binding happens only on first load; every edit, update and cancel handler
				// rebinds for itself.
				if (!IsPostBack)
					BindPreferential();
			}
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
			dgCustomField.CancelCommand += new DataGridCommandEventHandler(dgCustomField_CancelCommand);
			dgCustomField.EditCommand += new DataGridCommandEventHandler(dgCustomField_EditCommand);
			dgCustomField.UpdateCommand += new DataGridCommandEventHandler(dgCustomField_UpdateCommand);

			dgCustomField1.CancelCommand += new DataGridCommandEventHandler(dgCustomField1_CancelCommand);
			dgCustomField1.EditCommand += new DataGridCommandEventHandler(dgCustomField1_EditCommand);
			dgCustomField1.UpdateCommand += new DataGridCommandEventHandler(dgCustomField1_UpdateCommand);

			dgCustomField2.CancelCommand += new DataGridCommandEventHandler(dgCustomField2_CancelCommand);
			dgCustomField2.EditCommand += new DataGridCommandEventHandler(dgCustomField2_EditCommand);
			dgCustomField2.UpdateCommand += new DataGridCommandEventHandler(dgCustomField2_UpdateCommand);
			
			this.Load += new System.EventHandler(this.Page_Load);
		}

		#endregion

		private void dgCustomField_EditCommand(object source, DataGridCommandEventArgs e)
		{
			// Setting EditItemIndex before rebinding makes that row render with its edit controls.
			// The update handler looks those controls up.
			dgCustomField.EditItemIndex = e.Item.ItemIndex;
			BindPreferential();
		}
		private void dgCustomField_UpdateCommand(object source, DataGridCommandEventArgs e)
		{

			// These boxes are found only in the row currently in edit mode; the row comes from the
			// clicked item's ItemIndex.
			TextBox AgentDis=(TextBox)dgCustomField.Items[e.Item.ItemIndex].FindControl("AgentDis");
			TextBox AgentLower=(TextBox)dgCustomField.Items[e.Item.ItemIndex].FindControl("AgentLower");
			// Any exception from parsing or from the update lands in the catch. That branch writes
			// an error message and a redirect back to this page instead of rebinding.
			try
			{
				decimal _discount=decimal.Parse(AgentDis.Text.Trim()) ;
				decimal _lowLimit=decimal.Parse(AgentLower.Text.Trim());
				int _AgentDiscountID=int.Parse(dgCustomField.DataKeys[e.Item.ItemIndex].ToString());
				MeltaRo.Utility.AgentDiscountDB _cFields=new MeltaRo.Utility.AgentDiscountDB();
				_cFields.UpdateAgentDiscount(_AgentDiscountID,_discount,_lowLimit);
				// Resetting to -1 takes the grid out of edit mode before rebinding, so the saved
				// row shows as read-only.
				dgCustomField.EditItemIndex=-1;
			    BindPreferential();
			}
			catch
			{
				Response.Write(WebUtils.ShowMsg("输入有误！"));
				Response.Write(WebUtils.Redirect("Preferential.aspx"));
			}

		}
		private void dgCustomField_CancelCommand(object source, DataGridCommandEventArgs e)
		{
			dgCustomField.EditItemIndex = -1;
			BindPreferential();
		}
		
		private void dgCustomField1_EditCommand(object source, DataGridCommandEventArgs e)
		{
			dgCustomField1.EditItemIndex = e.Item.ItemIndex;
			BindPreferential();
		}
		private void dgCustomField1_UpdateCommand(object source, DataGridCommandEventArgs e)
		{

			TextBox AgentDis=(TextBox)dgCustomField1.Items[e.Item.ItemIndex].FindControl("AgentDis");
			try
			{
				decimal _discount=decimal.Parse(AgentDis.Text.Trim()) ;
				int _AgentDiscountID=int.Parse(dgCustomField1.DataKeys[e.Item.ItemIndex].ToString());
				MeltaRo.Utility.AgentDiscountDB _cFields=new MeltaRo.Utility.AgentDiscountDB();
				// The level-two grid has no lower-limit box, so 0 is passed. For example, entering
				// 0.85 stores discount 0.85 with limit 0.
				_cFields.UpdateAgentDiscount(_AgentDiscountID,_discount,0);
				dgCustomField1.EditItemIndex=-1;
				BindPreferential();
			}
			catch
			{
				Response.Write(WebUtils.ShowMsg("输入有误！"));
				Response.Write(WebUtils.Redirect("Preferential.aspx"));
			}

		}
		private void dgCustomField1_CancelCommand(object source, DataGridCommandEventArgs e)
		{
			dgCustomField1.EditItemIndex = -1;
			BindPreferential();
		}

		private void dgCustomField2_EditCommand(object source, DataGridCommandEventArgs e)
		{
			dgCustomField2.EditItemIndex = e.Item.ItemIndex;
			BindPreferential();
		}
		private void dgCustomField2_UpdateCommand(object source, DataGridCommandEventArgs e)
		{

			TextBox AgentDis=(TextBox)dgCustomField2.Items[e.Item.ItemIndex].FindControl("AgentDis");
			try
			{
				decimal _discount=decimal.Parse(AgentDis.Text.Trim()) ;
				int _AgentDiscountID=int.Parse(dgCustomField2.DataKeys[e.Item.ItemIndex].ToString());
				MeltaRo.Utility.AgentDiscountDB _cFields=new MeltaRo.Utility.AgentDiscountDB();
				// The level-three grid also has only a discount box, and it too stores a lower
				// limit of 0.
				_cFields.UpdateAgentDiscount(_AgentDiscountID,_discount,0);
				dgCustomField2.EditItemIndex=-1;
				BindPreferential();
			}
			catch
			{
				Response.Write(WebUtils.ShowMsg("输入有误！"));
				Response.Write(WebUtils.Redirect("Preferential.aspx"));
			}

		}
		private void dgCustomField2_CancelCommand(object source, DataGridCommandEventArgs e)
		{
			dgCustomField2.EditItemIndex = -1;
			BindPreferential();
		}
		
        protected System.Web.UI.WebControls.DataGrid dgCustomField1;
		protected System.Web.UI.WebControls.DataGrid dgCustomField2;
		/// <summary>
		/// All three grids are reloaded on every call. Each grid keeps its own EditItemIndex, so
		/// editing a row in one grid leaves the others unchanged.
		/// </summary>
		private void BindPreferential()
		{
			MeltaRo.Utility.AgentDiscountDB _agentdiscount=new MeltaRo.Utility.AgentDiscountDB();
			
			//一级
			System.Data.SqlClient.SqlDataReader dr=_agentdiscount.GetAgentDiscounts(1);
			dgCustomField.DataSource=dr;
			dgCustomField.DataBind();
		    // Each reader is closed before the dr variable is reused for the next level's query.
		    dr.Close();
		
			//二级
			dr=_agentdiscount.GetAgentDiscounts(2);
			dgCustomField1.DataSource=dr;
			dgCustomField1.DataBind();
		    dr.Close();

			//三级
			dr=_agentdiscount.GetAgentDiscounts(3);
			dgCustomField2.DataSource=dr;
			dgCustomField2.DataBind();
		    dr.Close();
		}
	}
}
