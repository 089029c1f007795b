/*
 * User-control code that exposes the signed-in member and a supplier object as public fields for
 * its markup.
 */
namespace MeltaRo.WebUI.Modules {
	using System;
	using MeltaRo.Common;
	using MeltaRo.Utility;
	using MeltaRo.Entity;

	/// <summary>
	///		SupplierMenu 的摘要说明。
	/// </summary>
	public class SupplierMenu : MeltaRo.WebUI.Modules.UserControlBase {
		
		#region 控件定义

		/// <summary>
		/// Both fields start as empty instances, so the markup has an object even when no user is
		/// signed in; supplier is not reassigned in this class.
		/// </summary>
		public SupplierDetail supplier = new SupplierDetail();
		public MemberDetails user = new MemberDetails();
		#endregion

		protected void Page_Load(object sender, System.EventArgs e) {	
			// 输入以下代码来设置用户控件的初始属性
			if(CurrentUser != null)
			{
				user = CurrentUser;
			}
		}

		#region Web 窗体设计器生成的代码
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		override protected void OnInit(EventArgs e)
		{
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			InitializeComponent();
			base.OnInit(e);
			
		}
		private void InitializeComponent()
		{    

		}
		#endregion
	}
}
