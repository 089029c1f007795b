/*
 * Admin form for a single stock-in. Page_Load checks for the "StorageAdd" power and, on first
 * load, copies ProductNo from the query string into the product box. On save, the inputs are
 * validated, the new stock level is computed and the entry is recorded through
 * StorageDB.AddStorage, with the result shown through ShowMsg2.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;

namespace MeltaRo.WebUI.Admin
{
	/// <summary>
	/// StorageAdd 的摘要说明。
	/// </summary>
	public class StorageAdd : AdminBase
	{
		protected System.Web.UI.WebControls.TextBox txtProductNo;
		protected System.Web.UI.WebControls.TextBox txtAddSum;
		protected System.Web.UI.WebControls.TextBox txtRemark;
		protected System.Web.UI.WebControls.Button btnSave;
	
		private void Page_Load(object sender, System.EventArgs e)
		{
			AdminDB adminMan = new AdminDB();
			// A substring test on Power, as on the list page; Response.End stops a denied request
			// before any form handling.
			if(adminMan.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID).Power.IndexOf("StorageAdd")<0)
			{  
				Response.Write( WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
				Response.Write( WebUtils.Redirect("Main.aspx") );
				Response.End();
			}
			
			if(!IsPostBack)
			{
				if(Request.QueryString["ProductNo"]!=null)
					txtProductNo.Text=Request.QueryString["ProductNo"];
			}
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
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);

		}
		#endregion

		private void btnSave_Click(object sender, System.EventArgs e)
		{
			StorageDB storageMan=new StorageDB();
			ProductDB productMan=new ProductDB();
			// The checks run in order, so the product lookup only happens when both fields are
			// filled.
			if(txtProductNo.Text.Trim()=="")
				WebUtils.ShowMsg2(this,"请输入商品编号！");
			else if(txtAddSum.Text.Trim()=="")
				WebUtils.ShowMsg2(this,"请输入入库数量！");
			else if(!productMan.IsExistProductNo(txtProductNo.Text.Trim()))
				WebUtils.ShowMsg2(this,"不存在此商品！");
			else
			{
				try
				{
					// The stock level passed is the current stock plus the added amount; 40 in
					// stock plus 15 added gives 55. A non-numeric quantity makes int.Parse throw,
					// and any exception from AddStorage also lands in the catch, which shows the
					// same message.
					int storageID = storageMan.AddStorage(txtProductNo.Text.Trim(),
						int.Parse(txtAddSum.Text.Trim()),//入库数量
						1,//入库类型(1为普通入库) 
						productMan.GetStorage(txtProductNo.Text.Trim())+int.Parse(txtAddSum.Text.Trim()),//库存数量
						WebUtils.CurrentUser.MemberID,//操作员
						DateTime.Now,//入库日期
						txtRemark.Text.Trim());	//备注				
					// Success is only shown for a positive id; any other return gives no message.
					if (storageID>0)
						WebUtils.ShowMsg2(this,"入库成功！");
				}
				catch
				{
					WebUtils.ShowMsg2(this,"入库数量填写错误！");
				}
			}

		}
	}
}
