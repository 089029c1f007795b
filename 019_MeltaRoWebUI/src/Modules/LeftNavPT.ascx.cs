/*
 * Binds promotion goods into rptPdts when the hosting page calls BindPTPdts with a type, a row
 * limit and a status. Page_Load binds nothing.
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
	public class LeftNavPT : UserControlBase
	{
		protected System.Web.UI.WebControls.Repeater rptPdts;
		
		protected void Page_Load(object sender, System.EventArgs e)
		{

		}

		#region 绑定商品列表
		public void BindPTPdts(int type, int top, int status)
		{
			// All three arguments go unchanged to PromotionDB.GetPmtGoods, which decides how type
			// and status filter the rows.
			DataTable dt = PromotionDB.GetPmtGoods(type,top,status);
			rptPdts.DataSource = dt;
			rptPdts.DataBind();
		}
		#endregion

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

		}
		#endregion
	}
}
