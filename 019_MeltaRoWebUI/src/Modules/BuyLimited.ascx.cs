/*
 * User-control code that binds the limited-time products for a category to the BuyLimit repeater;
 * its parent calls GetBuyLimitTable with a category and a row limit.
 */
namespace MeltaRo.WebUI.Modules {
	using System;
	using System.Data;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;

	using MeltaRo.Common;
	using MeltaRo.Utility;
	/// <summary>
	///		BuyLimited 的摘要说明。
	/// </summary>
	public class BuyLimited : MeltaRo.WebUI.Modules.UserControlBase {
		protected Repeater BuyLimit;
		
		protected void Page_Load(object sender, System.EventArgs e) {

		}
		

		public void GetBuyLimitTable(int categoryID, int top)
		{
			// BuyLimitDB is called statically, so no database object is kept between calls.
			DataTable dt = MeltaRo.Utility.BuyLimitDB.GetLimitTimePdts(categoryID,top);
			BuyLimit.DataSource = dt;
			BuyLimit.DataBind();
		}

		#region Web 窗体设计器生成的代码
		/// <summary>
		/// Here InitializeComponent runs before base.OnInit, which is the reverse of the order in
		/// the other controls.
		/// </summary>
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

		}

		#endregion
	}
}
