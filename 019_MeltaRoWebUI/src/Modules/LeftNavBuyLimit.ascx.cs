/*
 * Binds a capped table of buy-limit products into rptBuyLimit when the hosting page calls
 * BindLeftBuyLimit. Page_Load itself binds nothing.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;
using MeltaRo.Common;

namespace MeltaRo.WebUI.Modules
{
	public class LeftNavBuyLimit : UserControlBase
	{
		protected System.Web.UI.WebControls.Repeater rptBuyLimit;
		protected System.Web.UI.WebControls.Repeater rptTopCategory;
	
		protected void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region 绑定限购商品
		public void BindLeftBuyLimit(int top)
		{
			BuyLimitDB buyLimitDB = new BuyLimitDB();
			// The table is filled before binding, so no reader has to be closed afterwards.
			DataTable dt = buyLimitDB.GetBuyLimitsTable(top);
			rptBuyLimit.DataSource = dt;
			rptBuyLimit.DataBind();
		}
		#endregion

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
			// Base OnInit runs after InitializeComponent here. Because InitializeComponent is
			// empty, the order has no effect.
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
