/*
 * Admin page for member groups, open only to admins whose Power string contains "MemberGroup". It
 * lists groups in a grid and moves members between the two groups chosen in ddl1 and ddl2, shown
 * in lb1 and lb2. Every action ends by calling Bind, which reloads the grid and both list boxes
 * from the database. Deleting a group reassigns its members before removing the group row.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;

namespace MeltaRo.WebUI.Admin
{
	/// <summary>
	/// MemberG 的摘要说明。
	/// </summary>
	public class MemberGroup : AdminBase
	{
		protected System.Web.UI.WebControls.DataGrid dgList;
		protected System.Web.UI.WebControls.ListBox lb1;
		protected System.Web.UI.WebControls.ListBox lb2;
		protected System.Web.UI.WebControls.Button Button1;
		protected System.Web.UI.WebControls.Button Button2;
		protected System.Web.UI.WebControls.DropDownList ddl1;
		protected System.Web.UI.WebControls.DropDownList ddl2;

		private MemberGroupDB groupDB = new MemberGroupDB();
		private MemberDB memberDB = new MemberDB();

		public MemberGroupDetails group = new MemberGroupDetails();

		private void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面
			AdminDB db = new AdminDB();
			if(db.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID).Power.IndexOf("MemberGroup")<0)
			{
				Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
				Response.Write(WebUtils.Redirect("Main.aspx"));
				Response.End();
			}
			if(!IsPostBack)
			{
				BindMemberGroup();
				Bind();
			}
		}

		private void BindMemberGroup()
		{
			this.ddl1.Items.Clear();
			this.ddl2.Items.Clear();
			// Value "0" is the ordinary-member entry shared by both dropdowns, matching the
			// default group used on the member form.
			ListItem lia = new ListItem("普通会员","0");
			this.ddl1.Items.Add(lia);
			this.ddl2.Items.Add(lia);
			MemberGroupDB db = new MemberGroupDB();
			SqlDataReader reader = db.GetMemberGroups();
			while(reader.Read())
			{
				ListItem li = new ListItem(reader[1].ToString(),reader[0].ToString());
                this.ddl1.Items.Add(li);
				this.ddl2.Items.Add(li);
			}
			reader.Close();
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
			this.dgList.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgList_DeleteCommand);
			this.ddl1.SelectedIndexChanged+= new System.EventHandler(this.ddl1_SelectedIndexChanged);
			this.ddl2.SelectedIndexChanged+= new System.EventHandler(this.ddl2_SelectedIndexChanged);
			this.Button1.Click+= new System.EventHandler(this.Button1_Click);
			this.Button2.Click+= new System.EventHandler(this.Button2_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
		
		/// <summary>
		/// Rebuilds the grid and both list boxes. It runs after every move, dropdown change and
		/// delete, so the page always shows the current database state.
		/// </summary>
		private void Bind()
		{
			//绑定会员组管理

			System.Data.SqlClient.SqlDataReader reader = groupDB.GetMemberGroups();
			// The reader is bound directly and closed after DataBind, once the grid has copied its
			// rows.
			dgList.DataSource = reader;
			dgList.DataBind();
			reader.Close();

			for(int i=0; i<dgList.Items.Count; i++)
			{
				// Client-side hover handlers highlight a row and restore its background on
				// mouse-out.
				dgList.Items[i].Attributes.Add("onMouseOver","this.style.backgroundColor='#EDF6FF'");
				dgList.Items[i].Attributes.Add("onMouseOut","this.style.backgroundColor='#f3f3f3'");
			}
			
			//调动会员组管理
			DataTable dt1 = memberDB.GetMembersByGroupID(ddl1.SelectedItem.Value).Tables[0];
			DataTable dt2 = memberDB.GetMembersByGroupID(ddl2.SelectedItem.Value).Tables[0];
			
			lb1.Items.Clear();
			if (dt1.Rows.Count!=0)
			{
				for (int i=0;i<dt1.Rows.Count ;i++ )
				{
					System.Web.UI.WebControls.ListItem li = new System.Web.UI.WebControls.ListItem(dt1.Rows[i][1].ToString(),dt1.Rows[i][0].ToString());
					lb1.Items.Add(li);
				}
			}
			lb2.Items.Clear();
			if (dt2.Rows.Count!=0)
			{
				for (int i=0;i<dt2.Rows.Count ;i++ )
				{
					System.Web.UI.WebControls.ListItem li = new System.Web.UI.WebControls.ListItem(dt2.Rows[i][1].ToString(),dt2.Rows[i][0].ToString());
					lb2.Items.Add(li);
				}
			}
		}

		/// <summary>
		/// Returns the member count for a group ID passed as text; int.Parse throws if the text is
		/// not an integer.
		/// </summary>
		public string GetNumber(string groupID)
		{
			return groupDB.GetMemberCount(int.Parse(groupID)).ToString();
		}

		/// <summary>
		/// Moves each selected member in lb1 into the group chosen in ddl2; Button2_Click does the
		/// reverse, from lb2 into ddl1's group.
		/// </summary>
		private void Button1_Click(object sender, System.EventArgs e)
		{
			foreach(System.Web.UI.WebControls.ListItem li in lb1.Items)
			{
				if(li.Selected)
					memberDB.UpdateMemberGroupID(int.Parse(li.Value),ddl2.SelectedItem.Value);
			}
			Bind();
		}

		private void Button2_Click(object sender, System.EventArgs e)
		{
			foreach(System.Web.UI.WebControls.ListItem li in lb2.Items)
			{
				if(li.Selected)
					memberDB.UpdateMemberGroupID(int.Parse(li.Value),ddl1.SelectedItem.Value);
			}
			Bind();
		}

		/// <summary>
		/// Changing either dropdown rebinds, so its list box shows the newly chosen group's
		/// members.
		/// </summary>
		private void ddl1_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			Bind();
		}

		private void ddl2_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			Bind();
		}

		/// <summary>
		/// The row's data key is the group ID. Members are updated through the one-argument
		/// UpdateMemberGroupID before DeleteMemberGroup removes the group.
		/// </summary>
		private void dgList_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			memberDB.UpdateMemberGroupID(dgList.DataKeys[e.Item.ItemIndex].ToString());
			groupDB.DeleteMemberGroup(int.Parse(dgList.DataKeys[e.Item.ItemIndex].ToString()));
			Bind();
		}	
	}
}
