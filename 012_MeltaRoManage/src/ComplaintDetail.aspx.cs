/*
 * Shows one complaint, chosen by the CID query value, to an admin who holds complaint power, and
 * saves that admin's reply and finished flag. On first load the labels are filled from
 * ComplaintDB, and the category name comes from ComplaintCatDB. On submit the reply, the current
 * time, the admin's name and a 1/0 status are written back. A success message is then shown and
 * the popup hosting the page is closed.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;
using MeltaRo.Common;

namespace MeltaRo.Manage
{
	public class ComplaintDetail : MeltaRo.Manage.AdminBase
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.Label lbMemberName;
		protected System.Web.UI.WebControls.Label lbAddTime;
		protected System.Web.UI.WebControls.Label lbTitle;
		protected System.Web.UI.WebControls.Label lbCategory;
		protected System.Web.UI.WebControls.Label lbOrderNo;
		protected System.Web.UI.WebControls.Label lbBody;
		protected System.Web.UI.WebControls.TextBox txtReply;
		protected System.Web.UI.WebControls.Button btnSubmit;
		protected System.Web.UI.WebControls.CheckBox cbxFinish;

		protected void Page_Load(object sender, System.EventArgs e)
		{
			// The power check runs on every request, postbacks included, before any complaint data
			// is read.
			CheckPower(CurrentAdmin.Powers.Complaint);
		    // Controls are filled only on first load, so on postback view state keeps the admin's
		    // edited reply and checkbox for the click handler.
		    if(!IsPostBack)
			{
				ComplaintDB cDB = new ComplaintDB();
				// int.Parse throws when CID is absent or not numeric.
				ComplaintDetails cDetail = cDB.GetComplaintDetails(int.Parse(Request.QueryString["CID"]));	
				lbMemberName.Text = cDetail.MemberName;
				lbAddTime.Text = cDetail.AddTime.ToString();
				// Title and Body are HTML-encoded because Label renders its text as raw markup.
				lbTitle.Text = HttpUtility.HtmlEncode(cDetail.Title);
				ComplaintCatDB cCatDB = new ComplaintCatDB();
				lbCategory.Text =cCatDB.GetCatName(cDetail.CatID);
				lbOrderNo.Text = cDetail.OrderNo;
				lbBody.Text = HttpUtility.HtmlEncode(cDetail.Body);
				txtReply.Text = cDetail.Reply;
				// Only a status of 1 ticks the box, and the submit handler writes back 1 or 0 to
				// match.
				cbxFinish.Checked=(cDetail.Status==1?true:false);
			}
		}

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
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

		protected void btnSubmit_Click(object sender, System.EventArgs e)
		{
			ComplaintDB cDb = new ComplaintDB();
			int result = cDb.UpdateComplaint(int.Parse(Request.QueryString["CID"]),
				txtReply.Text,DateTime.Now,CurrentAdmin.AdminName,cbxFinish.Checked?1:0);
			// Only a positive result shows the message and closes the popup, so zero or a negative
			// value leaves the page as it is.
			if(result > 0)
			{
				Utils.ShowMsg2(this,"操作成功");
				// After the DOM is ready, the script clicks #popupContactClose in the parent
				// window, which closes the popup that frames this page.
				Utils.WriteJS(this,"$(document).ready(function(){$('#popupContactClose',window.parent.document).click();})");
			}
		}
	}
}
