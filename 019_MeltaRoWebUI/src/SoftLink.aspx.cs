using System;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using MeltaRo.Utility;
using MeltaRo.Common;
using MeltaRo.WebUI.Modules;

namespace MeltaRo.WebUI
{
	public class SoftLink : Page
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
	
		protected void Page_Load(object sender, System.EventArgs e)
		{
            if (Request.QueryString["ID"]!=null)
			{
                SoftLinkDB Det = new SoftLinkDB();
                Response.Redirect(Det.GetSoftLinkDetails(int.Parse(Request.QueryString["ID"])).Address);				
			}	
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{		
		}
		#endregion

	}
}
