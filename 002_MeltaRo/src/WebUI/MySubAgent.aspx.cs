/*
 * Shows the signed-in member the agents below their own agent record, in a grid. Page_Load loads
 * the system config and checks the request URL with WebUtils.Agent, sending the visitor to the
 * shop home page if that check fails. It then requires a login when the OrderByMember setting is
 * "1" or cannot be read. On the first request it sets the grid headers and binds the sub-agent
 * table. The public helpers repeat the agent lookups for the current member.
 */
using System;
using System.Data;
using System.Configuration; 
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using MeltaRo.Page;
using MeltaRo.Utility; 
using System.Text;
using Discuz.Common;
using MeltaRo.DBUtility;


namespace MeltaRo.WebUI
{
	/// <summary>
	/// MySubAgent 的摘要说明。
	/// </summary>
	public class MySubAgent : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.DataGrid dgOrderList;
		protected System.Web.UI.WebControls.DropDownList ddlID;
		protected System.Web.UI.WebControls.TextBox txtContent;
		protected System.Web.UI.WebControls.Button btnSent;
		protected System.Web.UI.WebControls.LinkButton lbtnAgent;
		public ConfigDetails config=new ConfigDetails(); 
		public MemberDetails user=new MemberDetails();
	 
		private void Page_Load(object sender, System.EventArgs e)
		{
			ConfigDB configDB = new ConfigDB();
			config=configDB.GetSystemConfig();
				
			//代理不存在，返回上一层
			if(!WebUtils.Agent(Request.Url.ToString()))
			{
				// WebUtils.Redirect returns text that is written into the response, so this is not
				// a server-side redirect.
				string returnUrl="/"+System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"]+"Default.aspx";				
			    Response.Write(WebUtils.Redirect(returnUrl));				

			}
			else
			{
			try
			{
				 // If the setting is missing, ToString throws, and the catch applies the same
				 // login rule.
				 if(System.Configuration.ConfigurationSettings.AppSettings["OrderByMember"].ToString()=="1")
				  if(WebUtils.CurrentUser==null)
				  {
				 string str="Login.aspx?ReturnUrl=/"+System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"]+"MySubAgent.aspx";				
				 Response.Redirect(str);
				  return;
				  }

			}
			catch
			{
				if(WebUtils.CurrentUser==null)
				{
					string str="Login.aspx?ReturnUrl=/"+System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"]+"MySubAgent.aspx";				
					Response.Redirect(str);
					return;
				}
			}
				if(WebUtils.CurrentUser!=null)
				{
				user=WebUtils.CurrentUser;
				 if(WebUtils.CurrentUser.Name=="anonymous")
				{ 
					string gotoDefault="default.aspx"; 
					// A non-empty config.html changes the target, so "htm" gives "index.htm".
					if(config.html !="") gotoDefault="index."+config.html;
					// Nothing returns after these writes, so the rest of Page_Load still runs.
					Response.Write(GetResourceString("MsgPleaseSignInFirst"));
					Response.Write(WebUtils.Redirect("/"+System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"]+gotoDefault));
				}			   
				}
				if(!Page.IsPostBack)
				{
					BindAttributes();
					try
					{
						// When OrderByMember is not "1", the grid is bound only for a signed-in
						// user.
						if(System.Configuration.ConfigurationSettings.AppSettings["OrderByMember"].ToString()=="1")
							BindSubAgentList();
						else if(WebUtils.CurrentUser!=null)
							BindSubAgentList();
					}
					catch
					{
						BindSubAgentList();
					}	 
				}
			}

		}


		private void BindAttributes()
		{         
			// Header texts come from the language pack, and the grid must define at least five
			// columns.
			dgOrderList.Columns[0].HeaderText = GetResourceString("MemberAccount");
			dgOrderList.Columns[1].HeaderText = GetResourceString("AgentNo");
			dgOrderList.Columns[2].HeaderText = GetResourceString("DetailAddress");
			dgOrderList.Columns[3].HeaderText = GetResourceString("PhoneNumber");
			dgOrderList.Columns[4].HeaderText = GetResourceString("Handle");

		}

		//绑定下级代理列表
		private void BindSubAgentList()
		{
			AgentDB agdb=new AgentDB();
			// The member ID resolves to an AgentID, and that ID selects the sub-agent rows.
			string AgentID =agdb.GetAgentValues(WebUtils.CurrentUser.MemberID,"AgentID");
			DataTable orderTable=agdb.GetSubAgentTable(AgentID);
			dgOrderList.DataSource= orderTable;
			dgOrderList.DataBind();

		}
		//获得代理编号
		public string GetAgentNoByMemberID()
		{
			AgentDB agdb=new AgentDB();
			return agdb.GetAgentNoByMemberID(WebUtils.CurrentUser.MemberID);

		}
		public string GetTotalSubAgent()
		{
			// The starting "0" is always replaced by the value from AgentDB.
			string total="0";		
			AgentDB agdb=new AgentDB();
			string AgentID =agdb.GetAgentValues(WebUtils.CurrentUser.MemberID,"AgentID");
			total= agdb.GetTotalSubAgent(AgentID);
			return total;
		}
		
		//取得语言包
		public string GetResourceString(string str)
		{
			return WebUtils.GetString(str);
		} 	
		#region Web Form 设计器生成的代码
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
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion
	}
}
