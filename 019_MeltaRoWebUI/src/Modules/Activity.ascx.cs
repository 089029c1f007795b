/*
 * Fills a named Repeater on this user control with a capped list of activity rows, narrowed by the
 * CatID query-string value. The hosting page calls BindActivity with the row limit and the
 * Repeater's ID, since load and init bind nothing.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;

namespace MeltaRo.WebUI.Modules
{
	public class Activity : UserControlBase
	{
	
		#region 页面加载
		protected void Page_Load(object sender, System.EventArgs e)
		{
		}
		#endregion

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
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

		#region 绑定
		public void BindActivity(int topNum, string controlName)
		{

			// A missing or empty CatID falls back to "0", which is passed to the query as is.
			string catID = "0";
			
			if(Request.QueryString["CatID"] != null && Request.QueryString["CatID"] != "")
			{
				catID = Request.QueryString["CatID"];
			}
			ActivityDB db = new ActivityDB();
			System.Data.SqlClient.SqlDataReader dr = db.GetTopActivitys(topNum, catID);
			//Repeater
			Control objControl = this.FindControl(controlName);
			Repeater rptObj = (Repeater)objControl;
			rptObj.DataSource = dr;
			rptObj.DataBind();

			// The reader is closed only after DataBind, because the Repeater reads its rows from
			// the open reader while binding.
			dr.Close();


		}
		#endregion
	}
}
