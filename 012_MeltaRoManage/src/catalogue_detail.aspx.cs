/*
 * Lets an admin set a catalogue's status with two check boxes, using the CatalogueID from the
 * query string on both load and save. The status is read as a level: above 1 ticks confirm, and
 * above 2 ticks shipping. Saving maps the boxes back to 1, 2 or 3 and then returns to
 * Catalogue.aspx.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using MeltaRo.Common;
using MeltaRo.Utility;

namespace MeltaRo.Manage
{
	/// <summary>
    /// 总表的导出
	/// </summary>
	public class CatalogueDetail : AdminBase
    {
		protected HtmlForm Form1;
		protected Label lblAction;
		protected CheckBox ckbConfirm;
		protected CheckBox ckbShipping;
		protected Button btnSave;
		protected Button btnBack;

		MeltaRo.Utility.CatalogueDB catalogue = new CatalogueDB();
		public MeltaRo.Utility.CatalogueDetails detail = new CatalogueDetails();
		protected void Page_Load(object sender, System.EventArgs e)
		{
			CheckPower(CurrentAdmin.Powers.Catalogue);
			if(!IsPostBack)
			{
				// int.Parse throws when CatalogueID is missing or non-numeric.
				detail = catalogue.GetCatalogueDetails(int.Parse(Request.QueryString["CatalogueID"]));
				ckbConfirm.Checked=detail.Status>1?true:false;
				ckbShipping.Checked=detail.Status>2?true:false;
			}
        }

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
		protected void btnSave_Click(object sender, System.EventArgs e)
		{
			// Shipping overrides confirm. If only shipping is ticked, the status becomes 3, and on
			// reload both boxes show as ticked.
			int status=1;
			if(ckbConfirm.Checked)
				status=2;
			if(ckbShipping.Checked)
				status=3;
			catalogue.UpdateStatus(int.Parse(Request.QueryString["CatalogueID"]),status);
			Response.Redirect("Catalogue.aspx");
		}

		protected void btnBack_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("Catalogue.aspx");
		}

	}
}
