/*
 * Shows member groups in a grid and lets an admin move members between two groups picked in ddl1
 * and ddl2. BindMemberGroup fills both dropdowns from one reader. Bind then lists the groups, plus
 * the members of each selected group in lb1 and lb2, so it must run after the dropdowns have
 * items. Moving members updates each one's group and expenditure, then calls Bind to refresh both
 * list boxes. Deleting a group removes its logo file, moves its members and deletes the row, and
 * group 0 is refused.
 */
namespace MeltaRo.Manage
{
	using System;
	using System.Data;
	using System.Data.SqlClient;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.IO;
	using MeltaRo.Common;
	using MeltaRo.Utility;

	public class MemberGroup : MeltaRo.Manage.AdminBase
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;

		private MemberGroupDB groupDB = new MemberGroupDB();
		private MemberDB memberDB = new MemberDB();
		public MemberGroupDetails group = new MemberGroupDetails();
		protected System.Web.UI.WebControls.DataGrid dgList;
		protected System.Web.UI.WebControls.DropDownList ddl1;
		protected System.Web.UI.WebControls.DropDownList ddl2;
		protected System.Web.UI.WebControls.ListBox lb1;
		protected System.Web.UI.WebControls.Button Button1;
		protected System.Web.UI.WebControls.Button Button2;
		protected System.Web.UI.WebControls.ListBox lb2;

		protected void Page_Load(object sender, System.EventArgs e)
		{
            // The power check runs on every request, postbacks included.
            base.CheckPower(CurrentAdmin.Powers.MemberGroup);
			if (!IsPostBack)
			{
				// Order matters: Bind reads ddl1.SelectedItem and ddl2.SelectedItem, which are
				// null until BindMemberGroup has added items.
				BindMemberGroup();
				Bind();
			}
		}

		private void BindMemberGroup()
		{
			ddl1.Items.Clear();
			ddl2.Items.Clear();
			MemberGroupDB db=new MemberGroupDB();
			SqlDataReader reader=db.GetMemberGroups();

			while(reader.Read())
			{
				// Reader column 1 becomes the display text and column 0 the value; the same
				// ListItem object is added to both dropdowns.
				ListItem li=new ListItem(reader[1].ToString(),reader[0].ToString());
				ddl1.Items.Add(li);
				ddl2.Items.Add(li);
			}

			reader.Close();
		}

		private void Bind()
		{
            SqlDataReader reader = groupDB.GetMemberGroups();
            // The grid binds straight to the open reader, which is closed only after DataBind has
            // consumed it.
            dgList.DataSource = reader;
            dgList.DataBind();
            reader.Close();


			// Hover colours are added after binding because dgList.Items is populated only by
			// DataBind.
			for(int i=0;i<dgList.Items.Count;i++)
			{
				dgList.Items[i].Attributes.Add("onMouseOver","this.style.backgroundColor='#EDF6FF'");
				dgList.Items[i].Attributes.Add("onMouseOut","this.style.backgroundColor='#ffffff'");
			}

			// Each list box shows the members of the group selected in its dropdown; in every row
			// column 1 is the text and column 0 the member ID.
			DataTable dt1=memberDB.GetMembersByGroupID(ddl1.SelectedItem.Value).Tables[0];
			DataTable dt2=memberDB.GetMembersByGroupID(ddl2.SelectedItem.Value).Tables[0];

			lb1.Items.Clear();
			ListItem li;
			if(dt1.Rows.Count!=0)
			{
				for(int i=0;i<dt1.Rows.Count;i++)
				{
					li=new ListItem(dt1.Rows[i][1].ToString(),dt1.Rows[i][0].ToString());
					lb1.Items.Add(li);
				}
			}

			lb2.Items.Clear();
			if(dt2.Rows.Count!=0)
			{
				for(int i=0;i<dt2.Rows.Count;i++)
				{
					li=new ListItem(dt2.Rows[i][1].ToString(),dt2.Rows[i][0].ToString());
					lb2.Items.Add(li);
				}
			}

		}

		/// <summary>
		/// Parses the group ID text and returns that group's member count as a string; non-numeric
		/// input makes int.Parse throw.
		/// </summary>
		public string GetNumber(string groupID)
		{
			return groupDB.GetMemberCount(int.Parse(groupID)).ToString();
		}


		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			base.OnInit(e);
			InitializeComponent();
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			this.dgList.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgList_DeleteCommand);

		}
		#endregion

		protected void Button1_Click(object sender, System.EventArgs e)
		{
			// Every selected member in lb1 is moved to the ddl2 group, and its expenditure is then
			// set to GetLeastAmount of that same group.
			foreach(ListItem li in lb1.Items)
			{
				if(li.Selected==true)
				{
					//修改分组
					memberDB.UpdateMemberGroupID(int.Parse(li.Value),Convert.ToInt32(ddl2.SelectedItem.Value));
					decimal amount=groupDB.GetLeastAmount(int.Parse(ddl2.SelectedItem.Value));
					memberDB.UpdateMemberByExpenditure(amount,int.Parse(li.Value));
				}
			}

			// Rebinding refreshes both list boxes so the moved members now appear under ddl2.
			Bind();
		}

		protected void Button2_Click(object sender, System.EventArgs e)
		{		
			// Mirror of Button1_Click: selected lb2 members go to the ddl1 group and take that
			// group's least amount.
			foreach(ListItem li in lb2.Items)
			{
				if(li.Selected==true)
				{
					//修改分组
					memberDB.UpdateMemberGroupID(int.Parse(li.Value),Convert.ToInt32(ddl1.SelectedItem.Value));
					decimal amount=groupDB.GetLeastAmount(int.Parse(ddl1.SelectedItem.Value));
					memberDB.UpdateMemberByExpenditure(amount,int.Parse(li.Value));
				}
			}

			Bind();
		}

		/// <summary>
		/// Changing either dropdown rebinds everything, which reloads the list box for the new
		/// selection.
		/// </summary>
		protected void ddl1_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			Bind();
		}

		protected void ddl2_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			Bind();
		}

		protected void dgList_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			// The group ID comes from the grid's DataKeys at the clicked row index.
			int groupID=int.Parse(dgList.DataKeys[e.Item.ItemIndex].ToString());

			//分组ID为 0 是系统初始分组，不能删除
			if(groupID==0)
			{
				Utils.ShowMsg2(this,"该会员组为系统默认会员组，不能删除！");
				return;
			}

			//删除该分组前先将会员分组转移到初始的分组中去
			string path=groupDB.GetMemberGroupDetails(groupID).Logo;
			// Null, blank and nopic.gif logo names are skipped, so only other files under
			// upload/MemberGroupLogo are deleted.
			if(path!=null && path.Trim()!="" && path!="nopic.gif")
			{
				File.Delete(Server.MapPath("../upload/MemberGroupLogo/"+path));
			}

			// This string overload runs before DeleteMemberGroup, and Bind afterwards refreshes
			// the grid and both list boxes.
			memberDB.UpdateMemberGroupID(groupID.ToString());
            groupDB.DeleteMemberGroup(groupID);
            Bind();
        }
    }
}
