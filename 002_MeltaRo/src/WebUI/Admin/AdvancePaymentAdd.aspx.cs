/*
 * Lets an admin with "AdvancePayment" in the Power string credit a member. btnAdd_Click checks
 * that the name exists, records the payment with the current user's name and the current time,
 * then adds the same amount to the member's balance and returns to AdvancePayment.aspx. The delete
 * on that list page subtracts the amount again.
 */
namespace MeltaRo.WebUI.Admin
{
	using System;
	using System.Web;
	using System.Web.Security;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;

	using MeltaRo.Utility;

	/// <summary>
	/// 管理员添加信息
	/// </summary>
	public class AdvancePaymentAdd : AdminBase
	{
		protected System.Web.UI.WebControls.TextBox txtName;
		protected System.Web.UI.WebControls.TextBox txtCost;
		protected System.Web.UI.WebControls.TextBox txtDoPeople;
		protected System.Web.UI.WebControls.Label lbTitle;

		protected System.Web.UI.WebControls.TextBox txtRemark;

		protected	System.Web.UI.WebControls.Button btnAdd;

		//*****************************************************
		private void Page_Load(object sender, System.EventArgs e)
		{
			
			AdminDB admin=new AdminDB();
            if(admin.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID).Power.IndexOf("AdvancePayment")<0)
			{Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));Response.Write(WebUtils.Redirect("Main.aspx"));Response.End();}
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
			this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		private void btnAdd_Click(object sender, System.EventArgs e)
		{
			AdvancePaymentDB apdb=new AdvancePaymentDB();
			MemberDB memberdb=new MemberDB();
			

			if(memberdb.MemberNameExist( txtName.Text.Trim()))
			{
				try
				{
					// The amount is parsed here first, so a bad amount throws before anything is
					// stored. decimal.Parse accepts a leading minus, so a negative amount is
					// recorded and lowers the balance.
					apdb.AddAdvancePayment( memberdb.GetMemberIDByName( txtName.Text.Trim()),decimal.Parse(txtCost.Text.Trim()),txtRemark.Text,WebUtils.CurrentUser.Name,System.DateTime.Now);
					// The member ID is looked up by name a second time for the balance update.
					memberdb.UpdateMemberAdvancePayment( memberdb.GetMemberIDByName( txtName.Text.Trim()),decimal.Parse(txtCost.Text.Trim()) );
					Response.Write(WebUtils.ShowMsg("添加成功"));
					Response.Write(WebUtils.Redirect("AdvancePayment.aspx"));
				}
				catch
				{WebUtils.ShowMsg2(this,"出错,请检查输入是否正确");} 

			}
			else
				WebUtils.ShowMsg2(this,"没有这个用户,请检查用户名是否正确");
		}
	}
}
