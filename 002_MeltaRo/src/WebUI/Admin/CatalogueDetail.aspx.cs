/*
 * Lets an admin with Catalogue rights view one catalogue, chosen by the CatalogueID query value,
 * and set its status with two check boxes. The first load turns the stored status into check
 * marks, and Save turns the marks back into a status number and returns to Catalogue.aspx.
 */
using System;

namespace MeltaRo.WebUI.Admin{
	/// <summary>
	/// 查看目录详细信息
	/// </summary>
	public class CatalogueDetail : AdminBase
	{
		protected System.Web.UI.WebControls.Label lblAction;
		protected System.Web.UI.WebControls.CheckBox ckbConfirm;
		protected System.Web.UI.WebControls.CheckBox ckbShipping;
		protected System.Web.UI.WebControls.Button btnSave;
		protected System.Web.UI.WebControls.Button btnBack;

		MeltaRo.Utility.CatalogueDB catalogue=new MeltaRo.Utility.CatalogueDB();
		/// <summary>
		/// Filled only on the first load; on postbacks it stays the fresh instance created here.
		/// </summary>
		public MeltaRo.Utility.CatalogueDetails detail=new MeltaRo.Utility.CatalogueDetails();

		private void Page_Load(object sender, System.EventArgs e){
			// 在此处放置用户代码以初始化页面
			MeltaRo.Utility.AdminDB admin=new MeltaRo.Utility.AdminDB();
			//验证权限
			if(admin.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID).Power.IndexOf("Catalogue")<0){
				Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
				Response.Write(WebUtils.Redirect("Main.aspx"));
				Response.End();
			}
			if(!IsPostBack){
				detail=catalogue.GetCatalogueDetails(int.Parse(Request.QueryString["CatalogueID"])); 
				
				/*订单状态是否是“已确认”和“已发货”*/
				ckbConfirm.Checked=detail.Status>1?true:false;
				ckbShipping.Checked=detail.Status>2?true:false;
			}
		}

		#region Web 窗体设计器生成的代码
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
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void btnSave_Click(object sender, System.EventArgs e)
		{
			// Shipping wins over Confirm: a checked Shipping box gives 3 whether or not Confirm is
			// checked, Confirm alone gives 2, and neither gives 1.
			int catalogueStatus=1;
			if(ckbConfirm.Checked)
				catalogueStatus=2;
			if(ckbShipping.Checked)
				catalogueStatus=3;

			catalogue.UpdateStatus(int.Parse(Request.QueryString["CatalogueID"]),catalogueStatus);
            Response.Redirect("Catalogue.aspx");
		}

		private void btnBack_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("Catalogue.aspx");
		}
	}
}
