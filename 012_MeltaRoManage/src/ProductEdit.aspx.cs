/*
 * Admin page class whose load handler is empty, and whose OnInit calls the base initialization and
 * then an empty InitializeComponent, so the page adds no behaviour of its own beyond AdminBase and
 * its markup.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using MeltaRo.Common;
using MeltaRo.Entity;
using MeltaRo.Utility;
using System.Data.SqlClient;



namespace MeltaRo.Manage
{
	/// <summary>
	/// ProductEdit 的摘要说明。
	/// </summary>
	public class ProductEdit : AdminBase
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;

		protected void Page_Load(object sender, System.EventArgs e)
		{
		    
		}

		#region Web 窗体设计器生成的代码
		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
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
