/*
 * A user control that, on the first request only, binds the reader from ArticleDB.GetArticles(10)
 * to rptBulletin. Postbacks do not rebind it.
 */
using System;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;

namespace MeltaRo.WebUI.Modules
{
	public partial class BulletinScroll : UserControlBase
	{
        protected Repeater rptBulletin;

		protected void Page_Load(object sender, System.EventArgs e)
		{
			if(!IsPostBack)
			{
				BindBulletin();
			}
		}

		private void BindBulletin()
		{
			ArticleDB aDB = new ArticleDB();
			SqlDataReader dr=	aDB.GetArticles(10);
			
			// DataBind reads the whole reader, so the reader can be closed right after. Closing it
			// before binding would leave the Repeater nothing to read.
			rptBulletin.DataSource=dr;
			rptBulletin.DataBind();
			dr.Close();
		}
		

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			base.OnInit(e);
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
