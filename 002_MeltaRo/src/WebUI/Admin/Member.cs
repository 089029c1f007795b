/*
 * Lists members in a paged DataGrid filtered by a keyword, a search field and a member group, for
 * admins whose Power contains MemberManage. Bind is the one refresh path: each handler first
 * changes the page index or a member's status through memberDB, then calls Bind to requery and
 * rebind. Deleting does not remove rows but sets a member's status to -1, and both delete paths
 * skip member ID 1.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls; 
using System.Data;
using System.Data.SqlClient;

namespace MeltaRo.WebUI.Admin
{
	/// <summary>
	/// Member 的摘要说明。
	/// </summary>
	public class Member : AdminBase
	{
		MeltaRo.Utility.MemberDB memberDB = new MeltaRo.Utility.MemberDB();
		protected System.Web.UI.WebControls.TextBox txtKeyword;
		protected System.Web.UI.WebControls.DropDownList ddlSearch;
		protected System.Web.UI.WebControls.Button btnSearch;
		protected System.Web.UI.WebControls.DataGrid dgList;
		protected System.Web.UI.WebControls.DropDownList ddlGroup;
		protected System.Web.UI.HtmlControls.HtmlInputHidden funcID;
		protected System.Web.UI.WebControls.LinkButton ChangeMemberStatus;
		protected System.Web.UI.WebControls.Label lblPager;
		protected System.Web.UI.WebControls.TextBox txtPage;
		protected System.Web.UI.WebControls.Button btnJump;
		protected System.Web.UI.HtmlControls.HtmlInputHidden controlID;
		protected System.Web.UI.WebControls.Button btnDelete;

		private void Page_Load(object sender, System.EventArgs e)
		{
			MeltaRo.Utility.AdminDB adminDB = new MeltaRo.Utility.AdminDB();
			//检查权限
			if(adminDB.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID).Power.IndexOf("MemberManage")<0)
			{
				Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
				Response.Write(WebUtils.Redirect("Main.aspx"));
				Response.End();
			}			
			
			// The group list is filled before Bind because Bind reads ddlGroup.SelectedItem, which
			// would be null on an empty list.
			if(!IsPostBack)
			{
				BindMemberGroup();
				Bind();
			}
		}

		/// <summary>
		/// Rebuilds the group filter, starting with "0" for all groups and then adding one item per
		/// group, with column 1 as the text and column 0 as the value.
		/// </summary>
		private void BindMemberGroup()
		{
			ddlGroup.Items.Clear();
			ListItem li0 = new ListItem("全部会员组","0");
			ddlGroup.Items.Add(li0);
			MeltaRo.Utility.MemberGroupDB mg = new MeltaRo.Utility.MemberGroupDB();
			SqlDataReader r = mg.GetMemberGroups();
			while(r.Read())
			{
				ListItem li = new ListItem(r[1].ToString(),r[0].ToString());
				ddlGroup.Items.Add(li);
			}
			r.Close();
		}
		private void Bind()
		{
			// Requeries on every call with the current keyword, search field and group; Rows.Count
			// is therefore the total across all pages.
			DataTable dtMember = memberDB.GetMembers(this.txtKeyword.Text.Trim(),this.ddlSearch.SelectedItem.Value,this.ddlGroup.SelectedItem.Value).Tables[0];
			this.dgList.DataSource = dtMember ;
			this.dgList.DataBind();
			SetPagerInfo("dgList" , dtMember.Rows.Count , dgList.CurrentPageIndex+1 , dgList.PageSize);
			for(int i=0;i<dgList.Items.Count;i++)
			{
				dgList.Items[i].Attributes.Add("onMouseOver","this.style.backgroundColor='#EDF6FF'");
				dgList.Items[i].Attributes.Add("onMouseOut","this.style.backgroundColor='#f3f3f3'");
			}
		}

		private void SetPagerInfo(string controlID, int total, int currentPage, int pagesize)
		{
			this.controlID.Value = controlID;
			// The page count rounds up: 45 members at a page size of 20 give 45 / 20 = 2 with a
			// remainder of 5, so 3 pages, while 0 members give 0 pages.
			int pageCount = total / pagesize;
			if( total % pagesize != 0)
				pageCount++;
			this.lblPager.Text = "会员总数：<font color=blue>" + total + "</font>个，一共<font color=blue>"  + pageCount + "</font>页，当前页：<font color=red>" + currentPage + "</font>";
		}	
		
		public void ChangeMemberStatus_Click(object sender, System.EventArgs e)
		{
			int memberID = int.Parse(funcID.Value);
			MeltaRo.Utility.MemberDetails memberDetails = memberDB.GetMemberDetails(memberID);
			// Status 1 becomes 0, and any other status, -1 included, becomes 1.
			memberDB.UpdateMemberStatus(memberID,memberDetails.Status==1?0:1);
			Bind();
		}
		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		///		设计器支持所需的方法 - 不要使用代码编辑器修改
		///		此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
			this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
			this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
			this.dgList.PageIndexChanged += new System.Web.UI.WebControls.DataGridPageChangedEventHandler(this.dgList_PageIndexChanged);
			this.dgList.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgList_DeleteCommand);
			this.btnJump.Click += new System.EventHandler(this.btnJump_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void btnSearch_Click(object sender, System.EventArgs e)
		{
			this.dgList.CurrentPageIndex = 0;
			Bind();
		}

		private void dgList_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			// DataKeys holds each row's member ID. ID 1 is refused; any other ID is marked deleted
			// with status -1.
			if(int.Parse(dgList.DataKeys[e.Item.ItemIndex].ToString())!=1)
			{
				memberDB.UpdateMemberStatus(int.Parse(dgList.DataKeys[e.Item.ItemIndex].ToString()),-1);
				Bind();
			}
			else
				Response.Write(WebUtils.ShowMsg("超级管理员不可以删除"));
		}

		private void btnJump_Click(object sender, System.EventArgs e)
		{
			// The entry is one-based, so subtracting 1 gives the grid's index. Parsing, setting
			// the index and rebinding all sit in the try, so a bad or out-of-range page number
			// shows a message and sends the browser back a page.
			DataGrid dg = (DataGrid)this.FindControl(this.controlID.Value.Trim());
			try
			{
				dg.CurrentPageIndex = int.Parse(txtPage.Text.Trim())-1;
				Bind();
			}
			catch
			{
				Response.Write(WebUtils.ShowMsg("请检查是否输入有误" ) );
				Response.Write( "<script language=javascript>history.back(1)</script>" ) ;				return;
			}
		}

		private void dgList_PageIndexChanged(object source, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
		{
			dgList.CurrentPageIndex = e.NewPageIndex;
			Bind();
		}

		private void btnDelete_Click(object sender, System.EventArgs e)
		{
			// Counts only the rows that were actually marked, so when nothing was ticked, or only
			// member 1 was, the message is shown instead of a rebind.
			int checkcounter = 0;
			for(int i=0;i<dgList.Items.Count;i++)
			{
				CheckBox cbx = (CheckBox)dgList.Items[i].FindControl("deleteCheckbox");
				if(cbx.Checked)
				{
					if(int.Parse(dgList.DataKeys[i].ToString())!=1)
					{
						checkcounter ++;
						memberDB.UpdateMemberStatus(int.Parse(dgList.DataKeys[i].ToString()),-1);						
					}
				}
			}

			if(checkcounter!=0)
			{
				Bind();		
			}
			else
				Response.Write(WebUtils.ShowMsg("请选择会员再进行删除操作"));
		}
	}
}
