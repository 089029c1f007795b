/*
 * Redirects the browser to the Address stored for the link whose id is given by the ID query
 * value. Without an ID the page renders normally.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;

namespace MeltaRo.WebUI
{
	/// <summary>
	/// Summary description for SoftLink.
	/// </summary>
	public class SoftLink : System.Web.UI.Page
	{
		private void Page_Load(object sender, System.EventArgs e)
		{
			if(Request.QueryString["ID"] !=null)
			{
				SoftLinkDB softLinkDB=new SoftLinkDB();
				// Int32.Parse throws on a non-numeric ID, and Response.Redirect ends the request
				// after sending the redirect.
				Response.Redirect(softLinkDB.GetSoftLinkDetails(Int32.Parse(Request.QueryString["ID"])).Address);
			}
		}
		public  string GetResourceString(string str)
		{
			return WebUtils.GetString(str);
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
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion
	}
}
