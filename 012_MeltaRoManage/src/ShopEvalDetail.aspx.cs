/*
 * Shows one shop evaluation, chosen by seid, with its audit status, remark and replies, and
 * answers script calls that change statuses or delete replies. Script calls are GET requests
 * carrying type and Action. Each writes a single result and ends the response before the detail is
 * loaded. Any other first load reads the evaluation and its replies, and postbacks change nothing
 * here.
 */
namespace MeltaRo.Manage
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using MeltaRo.Entity;

	public class ShopEvalDetail : AdminBase
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.TextBox txtRemark;
		protected System.Web.UI.WebControls.RadioButtonList rblPass;
		protected System.Web.UI.WebControls.Repeater rptReply;

		/// <summary>
		/// Protected so the page markup, which derives from this class, can read the loaded
		/// evaluation; it holds an empty instance until Page_Load replaces it.
		/// </summary>
		protected MeltaRo.Entity.ShopEvalDetail detail = new MeltaRo.Entity.ShopEvalDetail();
		
		protected void Page_Load(object sender, System.EventArgs e)
		{
			if(!IsPostBack)
			{
				if (Request.QueryString["type"]!=null &&Request.QueryString["Action"]!=null)
				{
					switch(Request.QueryString["Action"])
					{
						case "UpdateEvalStatus":
							UpdateEvalStatus();
							break;
						case "UpdateReplyStatus":
							UpdateReplyStatus();
							break;
						case "DeleteReply":
							DeleteReply();
							break;
					}
					Response.End();
				}
				detail = MeltaRo.Utility.ShopEvalDB.GetShopEvalDetail(int.Parse(Request.QueryString["seid"]));
				// Only statuses 1 and 2 preselect a radio button; any other value leaves rblPass
				// unselected.
				if (detail.Status == 1)
				{
					rblPass.SelectedValue = "1";
				}
				else if (detail.Status == 2)
				{
					rblPass.SelectedValue = "2";
				}
				txtRemark.Text = detail.AuditRemark;
				rptReply.DataSource = MeltaRo.Utility.EvalReplyDB.GetEvalReplys(int.Parse(Request.QueryString["seid"]));
				rptReply.DataBind();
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
		private void UpdateEvalStatus()
		{
			// Without a current admin nothing is written and the caller gets an empty body.
			// Otherwise result starts at -1 and is filled by ref from UpdateShopEval, which also
			// receives the admin, the client address and the Remark parameter.
			if (this.CurrentAdmin != null)
			{
				int result = -1;
				MeltaRo.Utility.ShopEvalDB.UpdateShopEval(int.Parse(Request.QueryString["seid"]),int.Parse(Request.QueryString["status"]),CurrentAdmin.AdminID,CurrentAdmin.AdminName,Request.ServerVariables["REMOTE_ADDR"],Request.QueryString["Remark"],ref result);
				Response.Write(result.ToString());
			}
		}

		private void UpdateReplyStatus()
		{
			// Both erid and Status must be numeric or int.Parse throws; the returned count is
			// written as text.
			int result = MeltaRo.Utility.EvalReplyDB.UpdateReplyStatus(int.Parse(Request.QueryString["erid"]),int.Parse(Request.QueryString["Status"]));
			Response.Write(result.ToString());
		}

		private void DeleteReply()
		{
			int result = MeltaRo.Utility.EvalReplyDB.DeleteEvalReply(int.Parse(Request.QueryString["erid"]));
			Response.Write(result.ToString());
		}
	}
}
