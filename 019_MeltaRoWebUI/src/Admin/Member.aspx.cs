/*
 * Lists members in a paged DataGrid. The list can be filtered by keyword, search field and member
 * group, and the page offers a status toggle, single and bulk soft delete, and a jump to a typed
 * page number. Access needs the MemberManage power. Every action ends by calling Bind, which
 * queries the members again with the current filter controls and refreshes the pager label.
 * Deleting sets a member's status to -1 instead of removing the row, and the member whose key is 1
 * is always skipped.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using MeltaRo.Utility;

namespace MeltaRo.WebUI.Admin
{
	public class Member : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.TextBox txtKeyword;
		protected System.Web.UI.WebControls.DropDownList ddlSearch;
		protected System.Web.UI.WebControls.Button btnSearch;
		protected System.Web.UI.WebControls.DataGrid dgList;
		MemberDB memberDB = new MemberDB();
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
			// This is a substring test on the current user's power string. Response.End stops the
			// page for users without the power.
			if(new AdminDB().GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID).Power.IndexOf("MemberManage")<0)
			{
				Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
				Response.Write(WebUtils.Redirect("Main.aspx"));
				Response.End();
			}

			if (!IsPostBack)
			{
				BindMemberGroup();
				Bind();
			}
		}

		/// <summary>
		/// The first item, "0", stands for all groups. Every other item uses column 1 of the reader
		/// as its text and column 0 as its value. The reader is closed after the loop.
		/// </summary>
		private void BindMemberGroup()
		{
			ddlGroup.Items.Clear();
			ListItem list =new ListItem("全部会员组", "0");
			ddlGroup.Items.Add(list);

			MemberGroupDB memberGroupDB = new MemberGroupDB();
			SqlDataReader odr = memberGroupDB.GetMemberGroups();
			while (odr.Read())
			{
				ListItem lt =new ListItem(odr[1].ToString(), odr[0].ToString());
				ddlGroup.Items.Add(lt);
			}
			odr.Close();
		}

		/// <summary>
		/// Filters come straight from the search box, the search-field list and the group list, so
		/// paging and delete actions keep the filter currently on screen. The pager counts all
		/// returned rows, while the grid shows only its current page.
		/// </summary>
		private void Bind()
		{
			DataTable members = memberDB.GetMembers(txtKeyword.Text.Trim(),ddlSearch.SelectedItem.Value,ddlGroup.SelectedItem.Value).Tables[0];
			dgList.DataSource = members;
			dgList.DataBind();

			SetPagerInfo("dgList", members.Rows.Count, dgList.CurrentPageIndex+1, dgList.PageSize);

			for (int i=0; i<dgList.Items.Count; i++)
			{
				dgList.Items[i].Attributes.Add("onMouseOver", "this.style.backgroundColor='#EDF6FF'");
				dgList.Items[i].Attributes.Add("onMouseOut", "this.style.backgroundColor='#f3f3f3'");
			}
		}

		/// <summary>
		/// Stores the grid's ID in the hidden controlID field so that btnJump_Click can find the
		/// grid again. The page count is rounded up: 45 rows with a page size of 20 gives 45/20 =
		/// 2, and the remainder of 5 adds a third page.
		/// </summary>
		private void SetPagerInfo(string controlID, int total, int currentPage, int pagesize)
		{
			this.controlID.Value=controlID;
			int pages = total/pagesize;
			if(total%pagesize!=0){
				pages++;
			}
			lblPager.Text="会员总数："+"<font color=blue>"+total+"</font>"+"个，"+"一共"+"<font color=blue>"+pages+"</font>"+"页，"+"当前页："+"<font color=red>"+currentPage+"</font>";
		}

		/// <summary>
		/// funcID is a hidden field that must hold the member ID before this postback. A status of
		/// 1 becomes 0, and any other status, including -1, becomes 1.
		/// </summary>
		public void ChangeMemberStatus_Click(object sender, System.EventArgs e)
		{
			int memberID = int.Parse(funcID.Value);
			MemberDetails member = memberDB.GetMemberDetails(memberID);
			int status = member.Status==1?(0):(1);
			memberDB.UpdateMemberStatus(memberID.ToString(),status);
			Bind();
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
			this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
			this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
			this.dgList.PageIndexChanged += new DataGridPageChangedEventHandler(this.dgList_PageIndexChanged);
			this.dgList.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgList_DeleteCommand);
			this.btnJump.Click += new System.EventHandler(this.btnJump_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		//Search
		private void btnSearch_Click(object sender, System.EventArgs e)
		{
			// Goes back to the first page, because the old page index may not exist in the new
			// filtered result.
			dgList.CurrentPageIndex=0;
			Bind();
		}
		private void dgList_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			// The DataKey of the clicked row is the member ID. ID 1 is refused, and any other
			// member is soft-deleted by setting status -1.
			if (int.Parse(dgList.DataKeys[e.Item.ItemIndex].ToString())!=1){
				memberDB.UpdateMemberStatus(dgList.DataKeys[e.Item.ItemIndex].ToString(),-1);
				Bind();
			}
			else{
				Response.Write(WebUtils.ShowMsg("超级管理员不可以删除"));
			}
		}

		#region 分页处理

		/// <summary>
		/// The typed page number starts at 1, so 1 is subtracted for the grid. A non-numeric entry,
		/// or any exception thrown while binding, goes to the catch, which shows an error and sends
		/// the browser back.
		/// </summary>
		private void btnJump_Click(object sender, System.EventArgs e)
		{
			DataGrid dgList2 = (DataGrid)this.FindControl(controlID.Value.Trim());
			try
			{
				dgList2.CurrentPageIndex = int.Parse(txtPage.Text.Trim())-1;
				Bind();
			}
			catch 
			{
				Response.Write(WebUtils.ShowMsg("请检查是否输入有误"));
				Response.Write ("<script language=javascript>history.back(1)</script>");
			}
		}

		#endregion

		private void dgList_PageIndexChanged(object source, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
		{
			dgList.CurrentPageIndex=e.NewPageIndex;
			Bind();
		}

		/// <summary>
		/// Only rows on the current grid page are examined, through each row's "deleteCheckbox"
		/// template control. Ticked rows other than member 1 get status -1. If nothing was deleted,
		/// including when only member 1 was ticked, a message is shown instead of refreshing the
		/// list.
		/// </summary>
		private void btnDelete_Click(object sender, System.EventArgs e)
		{
			int deletedCount=0;
			for (int i=0; i<dgList.Items.Count; i++)
			{
				CheckBox delete=(CheckBox)dgList.Items[i].FindControl("deleteCheckbox");
				if(delete.Checked&&int.Parse(dgList.DataKeys[i].ToString())!=1){
					deletedCount++;
					memberDB.UpdateMemberStatus(dgList.DataKeys[i].ToString(),-1);
				}
			}

			if(deletedCount!=0){
				Bind();
			}
			else{
				Response.Write(WebUtils.ShowMsg("请选择会员再进行删除操作"));
			}
		}
	}
}
