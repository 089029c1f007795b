/*
 * A form that credits an amount to a named member. It records an advance-payment entry with the
 * operator's name and the current time, then adds the same amount to the member's stored balance.
 * Only admins whose power string contains AdvancePayment get past Page_Load.
 */
using System;

namespace MeltaRo.WebUI.Admin
{
	using MeltaRo.Utility;	
	
	/// <summary>
	/// AdvancePaymentAdd 的摘要说明。
	/// </summary>
	public class AdvancePaymentAdd : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.TextBox txtName;
		protected System.Web.UI.WebControls.TextBox txtCost;
		protected System.Web.UI.WebControls.TextBox txtDoPeople;
		protected System.Web.UI.WebControls.Label lbTitle;
		protected System.Web.UI.WebControls.TextBox txtRemark;
		protected System.Web.UI.WebControls.Button btnAdd;

		private void Page_Load(object sender, System.EventArgs e)
		{
			AdminDB admin=new AdminDB();
			// Response.End stops the request here for admins without this power, so the form is
			// never processed.
			if (admin.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID).Power.IndexOf("AdvancePayment")<0)
			{
				Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
				Response.Write(WebUtils.Redirect("Main.aspx"));
				Response.End();
			}
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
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
			this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		private void btnAdd_Click(object sender, System.EventArgs e)
		{
			AdvancePaymentDB payment=new AdvancePaymentDB();
			MemberDB member=new MemberDB();
			// An unknown name is reported without touching any data.
			if (member.MemberNameExist(txtName.Text.Trim()))
			{
				try
				{
					// The arguments are evaluated before the call, so an amount that is not a
					// number throws here before anything is written.
					payment.AddAdvancePayment(member.GetMemberIDByName(txtName.Text.Trim()),decimal.Parse(txtCost.Text.Trim()),txtRemark.Text,WebUtils.CurrentUser.Name,DateTime.Now);
					// The name is looked up again and the same parsed amount is added to the
					// member's balance. If this call fails after the entry was added, the catch
					// reports an error while the entry stays recorded.
					member.UpdateMemberAdvancePayment(member.GetMemberIDByName(txtName.Text.Trim()),decimal.Parse(txtCost.Text.Trim()));
					Response.Write(WebUtils.ShowMsg("添加成功"));
					Response.Write(WebUtils.Redirect("AdvancePayment.aspx"));
				}
				catch
				{
					Response.Write(WebUtils.ShowMsg("出错,请检查输入是否正确"));
				}
			}
			else
			{
				Response.Write(WebUtils.ShowMsg("没有这个用户,请检查用户名是否正确"));
			}
		}
	}
}
