/*
 * Lists the members brought in by one agent on an admin page: after a power check, the first load
 * sets a heading from the MemberName query value, and every request rebinds the grid from AgentDB.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;

namespace MeltaRo.Manage
{
	/// <summary>
	///		AgentMember 的摘要说明。
	/// </summary>
	public class AgentMember : MeltaRo.Manage.AdminBase
	{
		protected HtmlForm Form1;
		protected Label lblAction;
		protected DataGrid dgList;

		protected void Page_Load(object sender, System.EventArgs e)
		{
			CheckPower(CurrentAdmin.Powers.Agent);
			if(!IsPostBack)
			{
				// Encoding keeps the query value displayed as text rather than markup.
				lblAction.Text = "[" + HttpUtility.HtmlEncode(Request.QueryString["MemberName"]) + "]发展的会员";
			}
			BindAgentMember();

		}
		protected void BindAgentMember()
		{
			// A missing or unreadable mid becomes 0.
			int agentId = MeltaRo.Common.Utils.ReqIntParams("mid", 0);
			int online = 0;
			int pageSize=1;
			string pageLink="";
			
			// The values returned by reference are not used.
			DataTable dtMember = AgentDB.GetAgentMember(agentId, "" , 0, 0, ref online, ref pageSize, ref pageLink);
			dgList.DataSource= dtMember.DefaultView ;
			dgList.DataBind();
		}
		protected void dgList_PageIndexChanged(object sender, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
		{
			// The index is set before rebinding so the grid shows the chosen page.
			dgList.CurrentPageIndex = e.NewPageIndex;
			BindAgentMember();
		}
	}
}
