/*
 * Edits the single download-settings record. The first GET copies its six fields from
 * SoftDownConfigDB into text boxes, and btnSave_Click writes all six back in one call. Postbacks
 * skip the load, so the values the user typed are not overwritten before the click handler reads
 * them.
 */
namespace MeltaRo.Manage
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using MeltaRo.Common;

	public class SoftwareConfig : AdminBase
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.TextBox txtSiteName;
		protected System.Web.UI.WebControls.TextBox txtLicenceType;
		protected System.Web.UI.WebControls.TextBox txtSoftwareLanguage;
		protected System.Web.UI.WebControls.TextBox txtSoftwareType;
		protected System.Web.UI.WebControls.TextBox txtSystem;
		protected System.Web.UI.WebControls.TextBox txtDefaultSystem;
		protected System.Web.UI.WebControls.Button btnSave;
		protected System.Web.UI.WebControls.Button btnCancel;

		protected void Page_Load(object sender, System.EventArgs e)
		{
			
			if(!IsPostBack)
			{
				MeltaRo.Utility.SoftDownConfigDB SoftDownConfigDB=new MeltaRo.Utility.SoftDownConfigDB();
				MeltaRo.Utility.SoftDownConfigDetails SoftDownConfigDetails=SoftDownConfigDB.GetSoftDownConfig();
				txtSiteName.Text=SoftDownConfigDetails.SiteName;
				txtLicenceType.Text=SoftDownConfigDetails.LicenceType;
				txtSoftwareLanguage.Text=SoftDownConfigDetails.SoftwareLanguage;
				txtSoftwareType.Text=SoftDownConfigDetails.SoftwareType;
				txtSystem.Text=SoftDownConfigDetails.System;
				txtDefaultSystem.Text=SoftDownConfigDetails.DefaultSystem;
			}
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			base.OnInit(e);
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
		}
		
		/// <summary>
		/// Designer supportfunction - not to be modified by the Code Editor
		/// </summary>
		private void InitializeComponent()
		{    

		}
		#endregion

		protected void btnSave_Click(object sender, System.EventArgs e)
		{
			MeltaRo.Utility.SoftDownConfigDB SoftDownConfigDB=new MeltaRo.Utility.SoftDownConfigDB();
			// Values are stored exactly as typed, without trimming, in the same order the boxes
			// were filled; a blank box saves an empty string.
			SoftDownConfigDB.UpdateSoftDownConfig(txtSiteName.Text,txtLicenceType.Text,txtSoftwareLanguage.Text,txtSoftwareType.Text,txtSystem.Text,txtDefaultSystem.Text);	
			// The message is written straight into the response through ShowMsg. No return value
			// from the update is examined, so it appears whether or not anything changed.
			Response.Write(Utils.ShowMsg("修改成功"));
		}
	}
}
