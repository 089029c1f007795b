/*
 * Creates a poll or, when PollID is in the query string, edits one. Poll items are typed one per
 * line, and the stored items are separated by a bare carriage return, so BindDetail turns each
 * "\r" into "\r\n" for the text box and saving turns "\r\n" back into "\r". Saving also builds a
 * comma list of zero counts, one per item line, and passes it with the items on both add and
 * update.
 */
using System;
using System.Data.OleDb;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;

namespace MeltaRo.WebUI.Admin
{
	/// <summary>
	///		PollAdd 的摘要说明。
	/// </summary>
	public class PollAdd : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Label lbTitle;
		protected System.Web.UI.WebControls.Button btnSave;
		protected System.Web.UI.WebControls.DropDownList ddlinIndex;
		protected System.Web.UI.WebControls.DropDownList ddlMultiple;
		protected System.Web.UI.WebControls.Button btnCancel;
		protected System.Web.UI.WebControls.TextBox txtItem;
		protected System.Web.UI.WebControls.TextBox txtTitle;

		PollDB pollDB = new PollDB();

		private void Page_Load(object sender, System.EventArgs e)
		{
			AdminDB admin=new AdminDB();
			if(admin.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID).Power.IndexOf("Poll")<0)
			{
				Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
				Response.Write(WebUtils.Redirect("Main.aspx"));
				Response.End();
			}
	
			if(!IsPostBack && Request.QueryString["PollID"]!=null)
			{
				
				BindDetail();
				// On edit, saving writes fresh zero counts, so the button asks the user to confirm
				// before posting.
				btnSave.Attributes.Add("onclick", "javascript:return confirm('本次操作将初始化投票数据,确认修改吗？');");
			}
		}

		private void BindDetail()
		{
			PollDetails pollDetails=pollDB.GetPollDetails( int.Parse(Request.QueryString["PollID"]) );

			lbTitle.Text="投票编辑";
			txtTitle.Text=pollDetails.Title;
			txtItem.Text=pollDetails.Items.Replace("\r", "\r\n") ;
			// The dropdowns hold "True" and "False" values, which Boolean.Parse turns back into
			// flags on save.
			ddlMultiple.SelectedValue=pollDetails.Multiple?"True":"False";
			ddlinIndex.SelectedValue=pollDetails.inIndex?"True":"False";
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
			{
				Response.Write(WebUtils.ShowMsg("内容必须填写"));
				return;
			}
			if(txtItem.Text=="")
			{
				Response.Write(WebUtils.ShowMsg("投票项必须填写"));
				return;
			}
			string[] itemsTemp;
			string fileItems;
			// Splitting on "\r" gives one entry per line: "A\r\nB\r\nC" gives three entries, so
			// the count string becomes "0,0,0" once the trailing comma is removed.
			itemsTemp=txtItem.Text.Trim().Split('\r');
			fileItems="";
			for(int i=0;i<itemsTemp.Length;i++)
			{
				fileItems+="0,";
			}
			if(itemsTemp.Length>0)
			{
				fileItems=fileItems.Remove(fileItems.Length-1,1);
			}
							

			if(Request.QueryString["PollID"]==null)
			{
				pollDB.AddPoll(txtTitle.Text.Trim(),txtItem.Text.Trim().Replace("\r\n", "\r"),fileItems, Boolean.Parse(ddlMultiple.SelectedItem.Value), Boolean.Parse(ddlinIndex.SelectedItem.Value) );
			}
			else
			{
				PollDetails pollDetails=pollDB.GetPollDetails( int.Parse(Request.QueryString["PollID"] ) );
				pollDB.UpdatePoll(int.Parse(Request.QueryString["PollID"] ),txtTitle.Text.Trim(),txtItem.Text.Trim().Replace("\r\n", "\r"),fileItems,Boolean.Parse(ddlMultiple.SelectedItem.Value),Boolean.Parse(ddlinIndex.SelectedItem.Value));
			}
			ConfigDB configDB=new ConfigDB();
			Response.Write(WebUtils.ShowMsg("操作成功!"));
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			// Cancel on a new poll reloads a blank form; on an edit it returns to the poll list.
			if(Request.QueryString["PollID"]==null)
			{
				Response.Redirect("PollAdd.aspx");
			}
			else
			{
				Response.Redirect("Poll.aspx");
			}
		}
	}
}
