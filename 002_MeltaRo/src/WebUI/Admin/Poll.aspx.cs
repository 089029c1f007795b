/*
 * Lists polls in an admin grid and deletes them on command. Before any of this runs, the current
 * member's admin Power string must contain "Poll"; otherwise the member gets a message and a
 * redirect script, and the response ends. Bind reads the polls through a data reader, binds and
 * closes it, then adds hover colours to each row. The delete handler takes the poll ID from the
 * grid's DataKeys and rebinds so the list reflects the removal.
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
	/// Poll 的摘要说明。
	/// </summary>
	public class Poll : AdminBase
	{
		MeltaRo.Utility.PollDB pollDB=new PollDB();
	
		private void Page_Load(object sender, System.EventArgs e)
		{
			AdminDB dbad=new AdminDB();
			// This is a substring test, so any Power text that contains "Poll" anywhere passes.
			if (dbad.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID).Power.IndexOf("Poll")<0)
			{
				Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
				Response.Write(WebUtils.Redirect("Main.aspx"));
				Response.End();
			}
			if (!IsPostBack)
			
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
			this.dgList.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgList_DeleteCommand);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		
		private void Bind()
		{
		 	System.Data.SqlClient.SqlDataReader dr=pollDB.GetPolls();
			dgList.DataSource=dr;
			dgList.DataBind();
		    // After DataBind the grid has built its items from the reader, so it can be closed
		    // before the rows are touched.
		    dr.Close();
			for (int i=0;i<dgList.Items.Count;i++)
			{
				dgList.Items[i].Attributes.Add("onMouseOver","this.style.backgroundColor='#EDF6FF'");
				dgList.Items[i].Attributes.Add("onMouseOut","this.style.backgroundColor='#f3f3f3'");
			}
		}



		protected System.Web.UI.WebControls.DataGrid dgList;

		private void dgList_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
		   // The clicked row's ItemIndex selects its key from DataKeys; a key that is not numeric
		   // makes int.Parse throw.
		   pollDB.DeletePoll(int.Parse(dgList.DataKeys[e.Item.ItemIndex].ToString()));
		   Bind();
		}
	}
}
