/*
 * Lists member groups and lets an administrator move members between two groups shown side by
 * side, or delete a group. Each group dropdown (ddl1, ddl2) drives the member list under it (lb1,
 * lb2). BindMemberGroup fills the dropdowns once, and Bind then reloads the grid and both lists
 * from the current dropdown choices. Every change writes to the database and then calls Bind, so
 * the page always redraws from stored data. Changes come from a transfer button, a dropdown change
 * or a grid delete.
 */
namespace MeltaRo.WebUI.Admin
{
	using System;
	using System.Data;
	using System.Data.SqlClient;
    using System.Drawing.Drawing2D;
    using System.Drawing.Text;
    using System.Web;
    using System.Web.SessionState;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using MeltaRo.Utility;

	/// <summary>
	///		MemberGroup 的摘要说明。
	/// </summary>
	public class MemberGroup : Page
    {
		//数据对象区

		#region 数据对象

		MeltaRo.Utility.MemberGroupDB		groupDB = new MeltaRo.Utility.MemberGroupDB();
		MeltaRo.Utility.MemberDB				memberDB = new MeltaRo.Utility.MemberDB();
		public MeltaRo.Utility.MemberGroupDetails	group = new MeltaRo.Utility.MemberGroupDetails();

		#endregion

		#region 表单控件

		/// <summary>
		/// Grid of all groups; its DataKeys hold the group IDs that the delete handler reads.
		/// </summary>
		protected System.Web.UI.WebControls.DataGrid dgList;
		/// <summary>
		/// lb1 with ddl1 form the left pair and lb2 with ddl2 the right pair; Button1 moves
		/// selected members left to right, Button2 right to left.
		/// </summary>
		protected System.Web.UI.WebControls.ListBox lb1, lb2;
		protected System.Web.UI.WebControls.Button Button1, Button2;
		protected System.Web.UI.WebControls.DropDownList ddl1, ddl2;

		#endregion
		
		// 事件处理程序

		#region Page_Load
		private void Page_Load(object sender, System.EventArgs e)
		{
			AdminDB admindb =  new AdminDB();
			// Access requires the admin's Power string to contain "MemberGroup". Otherwise an
			// alert and a client-side redirect are written, and Response.End stops the page before
			// any data is bound.
			if (admindb.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID).Power.IndexOf("MemberGroup") <0 )
			{
				Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
				Response.Write(WebUtils.Redirect("Main.aspx"));
				Response.End();
			} 
			if(! this.IsPostBack)
			{
				// BindMemberGroup must run before Bind, because Bind reads SelectedItem of both
				// dropdowns and would fail on empty lists.
				BindMemberGroup();
				Bind();
			}
		}
		#endregion

		#region BindMemberGroup
		private void BindMemberGroup()
		{
			ddl1.Items.Clear();
			ddl2.Items.Clear();
			// Value "0" stands for ordinary members with no group; it is always added first, so it
			// is the default selection on both sides.
			System.Web.UI.WebControls.ListItem li = new System.Web.UI.WebControls.ListItem("普通会员","0");
			ddl1.Items.Add(li);
			ddl2.Items.Add(li);
			MeltaRo.Utility.MemberGroupDB groupDB = new MeltaRo.Utility.MemberGroupDB();
			SqlDataReader reader = groupDB.GetMemberGroups();
			while(reader.Read())
			{
				// Column 0 of each row is used as the group ID (the value) and column 1 as its
				// name (the text).
				System.Web.UI.WebControls.ListItem li2 = new System.Web.UI.WebControls.ListItem(reader[1].ToString(),reader[0].ToString());
				ddl1.Items.Add(li2);
				ddl2.Items.Add(li2);
			}
            reader.Close();
		}
		#endregion

		#region Bind
		private void Bind()
		{
			SqlDataReader reader = groupDB.GetMemberGroups();
			// The reader is closed only after DataBind has read all of it.
			dgList.DataSource = reader;
			dgList.DataBind();
			reader.Close();

			// Adds hover highlighting to each data row and restores the row colour on mouse out.
			for(int i=0;i<dgList.Items.Count;i++){
				dgList.Items[i].Attributes.Add("onMouseOver","this.style.backgroundColor='#EDF6FF'");
				dgList.Items[i].Attributes.Add("onMouseOut","this.style.backgroundColor='#f3f3f3'");
			}

			// Members are fetched by the ID of each selected group; in every row, column 0 is the
			// member ID and column 1 the displayed name.
			DataTable dt1 = memberDB.GetMembersByGroupID(ddl1.SelectedItem.Value).Tables[0];
			DataTable dt2 = memberDB.GetMembersByGroupID(ddl2.SelectedItem.Value).Tables[0];
			lb1.Items.Clear();
			if(dt1.Rows.Count!=0)
			{
				for(int i=0;i<dt1.Rows.Count;i++)
				{
					System.Web.UI.WebControls.ListItem lii = new System.Web.UI.WebControls.ListItem(dt1.Rows[i][1].ToString(),dt1.Rows[i][0].ToString());
					lb1.Items.Add(lii);
				}
			}
			lb2.Items.Clear();
			if(dt2.Rows.Count!=0)
			{
				for(int i=0;i<dt2.Rows.Count;i++)
				{
					System.Web.UI.WebControls.ListItem lii2 = new System.Web.UI.WebControls.ListItem(dt2.Rows[i][1].ToString(),dt2.Rows[i][0].ToString());
					lb2.Items.Add(lii2);
				}
			}
		}
		#endregion

		#region GetNumber
		public string GetNumber(string groupID)
		{
			// groupID must be numeric, or int.Parse throws a FormatException.
			return groupDB.GetMemberCount(int.Parse(groupID)).ToString();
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
			this.dgList.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgList_DeleteCommand);
			this.ddl1.SelectedIndexChanged += new System.EventHandler(this.ddl1_SelectedIndexChanged);
			this.ddl2.SelectedIndexChanged += new System.EventHandler(this.ddl2_SelectedIndexChanged);
			this.Button1.Click += new System.EventHandler(this.Button1_Click);
			this.Button2.Click += new System.EventHandler(this.Button2_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		#region Button1_Click
		private void Button1_Click(object sender, System.EventArgs e)
		{
			foreach(System.Web.UI.WebControls.ListItem li in lb1.Items)
			{
				if(li.Selected)
				{
					// Each selected member on the left is reassigned to the group chosen on the
					// right. For example, two members picked under "0" move into the right-hand
					// group, and Bind then shows them in lb2.
					memberDB.UpdateMemberGroupID(int.Parse(li.Value),int.Parse(ddl2.SelectedItem.Value));
				}
			}
			Bind();
		}
		#endregion

		#region Button2_Click
		private void Button2_Click(object sender, System.EventArgs e)
		{
			foreach(System.Web.UI.WebControls.ListItem li in lb2.Items)
			{
				if(li.Selected)
				{
					// Mirror of Button1_Click: selected members on the right move into the group
					// chosen on the left.
					memberDB.UpdateMemberGroupID(int.Parse(li.Value),int.Parse(ddl1.SelectedItem.Value));
				}
			}
			Bind();
		}
		#endregion

		#region ddl1_SelectedIndexChanged
		private void ddl1_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Rebinding reloads the member list under the dropdown whose selection changed.
			Bind();
		}
		#endregion

		#region ddl2_SelectedIndexChanged
		private void ddl2_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			Bind();
		}
		#endregion

		#region dgList_DeleteCommand
		private void dgList_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			// The members are updated with the group's key before the group row itself is deleted;
			// Bind then redraws the grid and both lists.
			memberDB.UpdateMemberGroupID(dgList.DataKeys[e.Item.ItemIndex].ToString());
			groupDB.DeleteMemberGroup(int.Parse(dgList.DataKeys[e.Item.ItemIndex].ToString()));
			Bind();
		}

		#endregion
	}
}
