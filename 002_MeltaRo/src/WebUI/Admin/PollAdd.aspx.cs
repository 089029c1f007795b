/*
 * Creates a poll, or edits one when the query string carries PollID. It uses the same "Poll" power
 * check as the poll list. In edit mode the first load fills the form from the stored details and
 * makes the save button ask for confirmation first. Save checks the title and items, builds one
 * zero counter per item line, and calls AddPoll or UpdatePoll with the lines joined by bare "\r".
 * Cancel returns to a blank form or to the poll list, depending on the mode.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using MeltaRo.Utility;
using MeltaRo.DBUtility;
namespace MeltaRo.WebUI.Admin
{
	/// <summary>
	/// PollAdd 的摘要说明。
	/// </summary>
	public class PollAdd : AdminBase
	{
		protected System.Web.UI.WebControls.Label lbTitle;
		protected System.Web.UI.WebControls.Button btnSave;
		protected System.Web.UI.WebControls.DropDownList ddlinIndex;
		protected System.Web.UI.WebControls.DropDownList ddlMultiple;
		protected System.Web.UI.WebControls.Button btnCancel;
		protected System.Web.UI.WebControls.TextBox txtItem;
		protected System.Web.UI.WebControls.TextBox txtTitle;

		MeltaRo.Utility.PollDB pollDB=new PollDB();

		private void Page_Load(object sender, System.EventArgs e)
		{
			AdminDB dbad=new AdminDB();
			if (dbad.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID).Power.IndexOf("Poll")<0)
			{
				Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
				Response.Write(WebUtils.Redirect("Main.aspx"));
				Response.End();
			}
			if(!IsPostBack && Request.QueryString["PollID"]!=null)
			{
			  BindDetail();
			  btnSave.Attributes.Add("onclick","javascript:return confirm('本次操作将初始化投票数据,确认修改吗？');");
			}
		}
		 
		 private void BindDetail()
		 {
			MeltaRo.Utility.PollDetails pd=pollDB.GetPollDetails(int.Parse(Request.QueryString["PollID"]));
			lbTitle.Text ="投票编辑";
			txtTitle.Text =pd.Title;
			// Items are stored with bare "\r" separators; restoring "\r\n" puts each item on its
			// own line in the text box.
			txtItem.Text =pd.Items.Replace("\r","\r\n");
			// The dropdowns must offer exactly "True" and "False", because save reads them back
			// with bool.Parse.
			ddlMultiple.SelectedValue =pd.Multiple?"True":"False";
			ddlinIndex.SelectedValue =pd.inIndex?"True":"False";
		 }

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		private void btnSave_Click(object sender, System.EventArgs e)
		{
			if(txtTitle.Text=="")
				WebUtils.ShowMsg2(this,"内容必须填写");
			else
			{
				if(txtItem.Text=="")
					WebUtils.ShowMsg2(this,"投票项必须填写");
				else
				{
		            
					string str=txtItem.Text.Trim();
					// Splitting the browser's "\r\n" text on '\r' gives one entry per line; the
					// "\n" stays at the front of the later entries. For example, "A\r\nB\r\nC"
					// gives 3 entries and num becomes "0,0,0".
					string[] arr=str.Split('\r');
					string num="";
					for(int i=0;i<arr.Length;i++)
						num+="0,";
					// Split always returns at least one element, so this always drops the trailing
					// comma. Input of only spaces trims to "" and yields num "0".
					if(arr.Length>0)
						num=num.Remove(num.Length-1,1);
					// With no PollID a new poll is added. Otherwise UpdatePoll also writes the
					// fresh zero counters, which is what the confirmation set in Page_Load warns
					// about.
					if(Request.QueryString["PollID"]==null)
						pollDB.AddPoll(txtTitle.Text.Trim(),txtItem.Text.Trim().Replace("\r\n","\r"),num,bool.Parse(ddlMultiple.SelectedItem.Value),bool.Parse(ddlinIndex.SelectedItem.Value));
					else
					{ 
					   MeltaRo.Utility.PollDetails pd=pollDB.GetPollDetails(int.Parse(Request.QueryString["PollID"]));
					   pollDB.UpdatePoll(int.Parse(Request.QueryString["PollID"]),txtTitle.Text.Trim(),txtItem.Text.Trim().Replace("\r\n","\r"),num,bool.Parse(ddlMultiple.SelectedItem.Value),bool.Parse(ddlinIndex.SelectedItem.Value));
					}
					ConfigDB confdb=new ConfigDB();
					WebUtils.ShowMsg2(this,"操作成功!");
				}
				
			}

		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
		  if (Request.QueryString["PollID"]==null)
			  Response.Redirect("PollAdd.aspx");
		  else
			  Response.Redirect("Poll.aspx");
		}

    
	}

}
