/*
 * Admin list of polls: after the "Poll" power check, the first GET binds all polls into the grid,
 * and the grid's delete command removes one poll by its data key and then rebinds.
 */
using System;
using System.Data.SqlClient;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;

namespace MeltaRo.WebUI.Admin
{
	/// <summary>
	///		Poll 的摘要说明。
	/// </summary>
	public class Poll : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.DataGrid dgList;

		/// <summary>
		/// Shared by Bind and the delete handler within one request.
		/// </summary>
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
	
			if(!IsPostBack)
			{
				Bind();
			}
		}

		private void Bind()
		{
			SqlDataReader oDr=pollDB.GetPolls();
			dgList.DataSource=oDr;
			dgList.DataBind();
			oDr.Close();
		
			// Rows exist only after DataBind, so the hover colour handlers are added afterwards;
			// the reader is closed once the grid has read it.
			for(int i = 0; i < dgList.Items.Count; i++)
			{
				dgList.Items[i].Attributes.Add("onMouseOver", "this.style.backgroundColor='#EDF6FF'");
				dgList.Items[i].Attributes.Add("onMouseOut", "this.style.backgroundColor='#f3f3f3'");
			}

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

		private void dgList_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			pollDB.DeletePoll( int.Parse(dgList.DataKeys[e.Item.ItemIndex].ToString()) );
			Bind();
		}
	}
}
