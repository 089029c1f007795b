/*
 * Login form page with no behaviour of its own: Page_Load is empty, and OnInit only runs the base
 * initialisation and an empty InitializeComponent.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using MeltaRo.Common;

namespace MeltaRo.WebUI
{
	public class frmLogin : WebUIBase
	{
		
		protected void Page_Load(object sender, System.EventArgs e)
		{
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
		private void InitializeComponent()
		{    

		}
		#endregion

	}
}
