/*
 * Admin page listing members, open only to users whose power string contains MemberManage. Bind
 * reloads the grid from the keyword, search-field and group filters on every search, page change,
 * status change and delete. SetPagerInfo records the grid's control ID in a hidden field, which
 * btnJump_Click later uses to find the grid. Deleting a member calls UpdateMemberStatus with -1,
 * and member 1 is always skipped.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;


using MeltaRo.Utility;

namespace MeltaRo.WebUI.Admin
{
	/// <summary>
	/// Member 的摘要说明。
	/// </summary>
	public class Member : AdminBase
	{
		protected System.Web.UI.WebControls.TextBox txtKeyword;
		protected System.Web.UI.WebControls.DropDownList ddlSearch;

		protected System.Web.UI.WebControls.Button btnSearch;
		protected System.Web.UI.WebControls.DataGrid dgList;
		protected System.Web.UI.WebControls.DropDownList ddlGroup;
		/// <summary>
		/// Hidden field whose value ChangeMemberStatus_Click parses as the target member ID.
		/// </summary>
		protected System.Web.UI.HtmlControls.HtmlInputHidden funcID;
		protected System.Web.UI.WebControls.LinkButton ChangeMemberStatus;
		protected System.Web.UI.WebControls.Label lblPager;
		protected System.Web.UI.WebControls.TextBox txtPage;
		protected System.Web.UI.WebControls.Button btnJump;
		protected System.Web.UI.HtmlControls.HtmlInputHidden controlID;
		protected System.Web.UI.WebControls.Button btnDelete;

		MemberDB memberDB=new MemberDB();
		#region Page_Load
		private void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面
			AdminDB adminDB=new AdminDB();
			if(adminDB.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID).Power.IndexOf("MemberManage")<0)
			{
				Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
				Response.Write(WebUtils.Redirect("Main.aspx"));
				Response.End();
			}

			if(this.IsPostBack==false)
			{
				// The group list must be filled before Bind, because Bind reads
				// ddlGroup.SelectedItem.
				BindMemberGroup();
				Bind();
			}
		}
		#endregion

        #region 绑定会员组（BindMemberGroup）
         private void BindMemberGroup()
		{
			ddlGroup.Items.Clear();
			// The value "0" is passed to GetMembers when all groups are chosen.
			ListItem item = new ListItem( "全部会员组", "0");
			ddlGroup.Items.Add(item);

			MemberGroupDB memberGroupDB = new MemberGroupDB();
			SqlDataReader read = memberGroupDB.GetMemberGroups();
			while(read.Read())
			{
				// Column 1 becomes the display text and column 0 the item value.
				ListItem item2 = new ListItem(read[1].ToString(), read[0].ToString() );
				ddlGroup.Items.Add(item2);
			}
			read.Close();
		}
        #endregion

        #region 绑定会员信息（Bind）

		private void Bind()
		{
			
			// dt holds every matching row, and the DataGrid shows only the current page of it. The
			// total passed to SetPagerInfo is therefore the full match count.
			DataTable dt = memberDB.GetMembers(txtKeyword.Text.Trim(),ddlSearch.SelectedItem.Value, ddlGroup.SelectedItem.Value ).Tables[0];
			dgList.DataSource = dt;
			dgList.DataBind();
			SetPagerInfo("dgList", dt.Rows.Count, dgList.CurrentPageIndex+1, dgList.PageSize );
			
			for(int i =0; i < dgList.Items.Count; i ++)
			{
				dgList.Items[i].Attributes.Add("onMouseOver","style.backgroundColor='#EDF6FF'" );
				dgList.Items[i].Attributes.Add("onMouseOut","style.backgroundColor='#f3f3f3'"  );
			}

		}
		#endregion

        #region 设置分页标签（SetPagerInfo）
        private void SetPagerInfo(string controlID, int total, int currentPage, int pagesize)
		{
			this.controlID.Value = controlID;
			// Rounds up. For example, 45 rows with a page size of 20 gives 45 / 20 = 2, the
			// remainder 5 adds one, so 3 pages.
			int totalpage = total / pagesize;
			if(total % pagesize !=0) totalpage ++;
			this.lblPager.Text = "会员总数：<font color=blue>" + total + "</font>个，一共<font color=blue>" + totalpage  
				+ "</font>页，当前页：<font color=red>" + currentPage + "</font>";
		}
        #endregion


        #region 改变会员状态
		public void ChangeMemberStatus_Click(object sender, System.EventArgs e)
		{
			int memberID = int.Parse(this.funcID.Value );
			MemberDetails memberDetails = memberDB.GetMemberDetails(memberID);
			// Status 1 becomes 0, and any other status, including 0 or -1, becomes 1.
			memberDB.UpdateMemberStatus(memberID, memberDetails.Status == 1?0:1);
            Bind();
		}
        #endregion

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
			this.dgList.PageIndexChanged += new System.Web.UI.WebControls.DataGridPageChangedEventHandler(this.dgList_PageIndexChanged);
			this.dgList.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgList_DeleteCommand);
			this.btnJump.Click += new System.EventHandler(this.btnJump_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

        #region btnSearch_Click
        private void btnSearch_Click(object sender, System.EventArgs e)
		{
			dgList.CurrentPageIndex = 0;
			Bind();
		}
		#endregion

        #region dgList_DeleteCommand
        private void dgList_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			int memberID = int.Parse(dgList.DataKeys[e.Item.ItemIndex].ToString());
			// Member 1 can never be deleted through this handler.
			if(memberID!=1)
			{
				memberDB.UpdateMemberStatus(int.Parse(dgList.DataKeys[e.Item.ItemIndex].ToString()),-1);
				Bind();
			}
			else
			{
				Response.Write(WebUtils.ShowMsg("超级管理员不可以删除"));
			}

		}
        #endregion

        #region 页码跳转（btnJump_Click）
        private void btnJump_Click(object sender, System.EventArgs e)
		{
			// The ID comes from the hidden field that SetPagerInfo filled.
			DataGrid dg = (DataGrid)this.FindControl(controlID.Value.Trim());
			try
			{
				// The user types a 1-based page number, while the grid's index is 0-based. Any
				// exception while parsing or rebinding falls into the catch block.
				dg.CurrentPageIndex = int.Parse(txtPage.Text.Trim())-1;
				Bind();
			}
			catch
			{
				Response.Write(WebUtils.ShowMsg("请检查是否输入有误"));
				Response.Write("<script language=javascript>history.back(1)</script>");
			}
		}
        #endregion

        #region dgList_PageIndexChanged
        private void dgList_PageIndexChanged(object source, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
		{
			dgList.CurrentPageIndex = e.NewPageIndex;
			Bind();
		}
		#endregion

        #region btnDelete_Click
        private void btnDelete_Click(object sender, System.EventArgs e)
		{
			int i=0;
			for(int j = 0; j< dgList.Items.Count; j ++)
			{
				System.Web.UI.WebControls.CheckBox listCheckBox = (System.Web.UI.WebControls.CheckBox)dgList.Items[j].FindControl("deleteCheckbox");
				// DataKeys[j] lines up with Items[j] on the current page. Member 1 is skipped even
				// when ticked.
				if(listCheckBox.Checked && int.Parse(dgList.DataKeys[j].ToString())!=1)
				{
					i++;
					memberDB.UpdateMemberStatus(int.Parse(dgList.DataKeys[j].ToString()), -1);
				}
			}

			// Rebinds only if at least one member was updated; otherwise it asks the user to
			// select members.
			if(i!=0)
				Bind();
			else
				Response.Write(WebUtils.ShowMsg("请选择会员再进行删除操作"));
		}
		#endregion

	}
}
