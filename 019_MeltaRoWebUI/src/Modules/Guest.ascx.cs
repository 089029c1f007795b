/*
 * Shows a given number of default reviews in the dgList DataList. Nothing binds on load or init,
 * so the hosting page must call Bind with the count.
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
	public class Guest : UserControlBase
	{
		protected System.Web.UI.WebControls.DataList dgList;
	
		#region 页面加载
		protected void Page_Load(object sender, System.EventArgs e)
		{
		}
		#endregion

		#region 绑定Guest
		public void Bind(int number)
		{
			ReviewDB reviewDB = new ReviewDB();
			System.Data.SqlClient.SqlDataReader mySqlDataReader = reviewDB.GetDefaultReviews(number);
			this.dgList.DataSource = mySqlDataReader;
			this.dgList.DataBind();
			// The reader is closed right after DataBind, which has already read every row from it.
			mySqlDataReader.Close();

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

	}
}
