/*
 * Admin page for agent records: it lists top-level agents or the sub-agents of one, adds and edits
 * agents, deletes them, and exports a date-ranged summary as an Excel download. Access needs both
 * the WebUtils.Agent gate and an admin Power string that contains "Agent". An AgentID in the query
 * string switches the form to edit mode: the record is loaded into agentDetails and the fields,
 * and the account and agent number are locked. The parent drop-down's first item, value "0", means
 * top-level; on save, its selected index picks agent type 1 or 2. Page_Load must load agentDetails
 * before BindParentAgent, which reads the parent from it.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
namespace MeltaRo.WebUI.Admin
{
	/// <summary>
	/// Agent 的摘要说明。
	/// </summary>
	public class Agent : AdminBase
	{
		protected System.Web.UI.WebControls.Label lblAction;
		protected System.Web.UI.WebControls.DataGrid dgAgent;
		protected System.Web.UI.WebControls.Button btnSave;
		protected System.Web.UI.WebControls.TextBox txtMemberAccount;
		protected System.Web.UI.WebControls.Button btnCancel;
		protected System.Web.UI.WebControls.DropDownList ddlParentAgent;
		protected System.Web.UI.WebControls.TextBox txtAgentNo;
		protected System.Web.UI.WebControls.TextBox txtAddress;
		protected System.Web.UI.WebControls.TextBox txtPhoneNo;
		protected System.Web.UI.WebControls.TextBox txtEmail;
		protected System.Web.UI.WebControls.TextBox txtQQ;
		protected System.Web.UI.WebControls.TextBox txtMSN;
		protected System.Web.UI.WebControls.TextBox txtRemark;
		protected System.Web.UI.WebControls.TextBox txtKeyword;
		protected System.Web.UI.WebControls.TextBox txtDateFrom;
		protected System.Web.UI.WebControls.TextBox txtDateTo;
		protected System.Web.UI.WebControls.DropDownList ddlSearch;
		protected System.Web.UI.WebControls.Button btnSearch;
		protected System.Web.UI.WebControls.Button btnExcel;
		protected System.Web.UI.WebControls.TextBox txtUrl;

		/// <summary>
		/// This field is only filled when AgentID is in the query string; otherwise ParentAgent
		/// comes from a fresh AgentDetails.
		/// </summary>
		public MeltaRo.Utility.AgentDetails agentDetails=new MeltaRo.Utility.AgentDetails();

		private void Page_Load(object sender, System.EventArgs e)
		{
			//在此处放置用户代码以初始化页面
			MeltaRo.Utility.AdminDB adminDB=new MeltaRo.Utility.AdminDB();
			
			if(!WebUtils.Agent(Request.Url.ToString()))
			{
				string url="right.aspx";
				Response.Write(WebUtils.ShowMsg("未授权！"));
				Response.Write(WebUtils.Redirect(url));
				Response.End();
			}
			else
			{
				// Power is matched as a substring, so any power text containing "Agent" passes;
				// Response.End stops the request when the check fails.
				if(adminDB.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID).Power.IndexOf("Agent")<0)
				{
					Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
					Response.Write(WebUtils.Redirect("Main.aspx"));
					Response.End();
				}
		
				if(!IsPostBack)
				{
					if(Request.QueryString["Action"]!=null)
					{
						// The Action value only sets the heading, except "Manage", which also
						// binds the grid. With an AgentID, the heading switches to sub-agent
						// management.
						switch (Request.QueryString["Action"].Trim())
						{
							case "Manage":
								lblAction.Text="代理负责人管理";
								BindAgent();
								if(Request.QueryString["AgentID"]!=null)
									lblAction.Text="代销员管理";
								break;
							case "Add":
								lblAction.Text="代理添加";
								break;
							case "Modify":
								lblAction.Text="修改";
								break;
							default:
								lblAction.Text="<font color=red>非法操作</font>";
								break;
						}
						
					}
		
					// Edit mode. int.Parse throws if AgentID is not numeric. The account and agent
					// number are disabled because UpdateAgent never changes the account.
					if(Request.QueryString["AgentID"]!=null)
					{
						txtMemberAccount.Enabled=false;
						txtAgentNo.Enabled=false;
						MeltaRo.Utility.AgentDB agentDB=new MeltaRo.Utility.AgentDB();
						agentDetails=agentDB.GetAgentDetails(int.Parse(Request.QueryString["AgentID"].ToString()));
						txtMemberAccount.Text=agentDetails.MemberName;
						txtAgentNo.Text=agentDetails.AgentNo;
						txtAddress.Text=agentDetails.Address;
						txtPhoneNo.Text=agentDetails.PhoneNumber;
						txtEmail.Text=agentDetails.Email;
						txtQQ.Text=agentDetails.QQ;
						txtMSN.Text=agentDetails.MSN;
						txtRemark.Text=agentDetails.Remark;
						txtUrl.Text=agentDetails.Url;
					}
					// This runs after the edit-mode load so that the stored parent can be
					// preselected.
					BindParentAgent();
				}
			}
		}

		/// <summary>
		/// GetTopAgent receives the edited AgentID, or -1 when adding. Item "0" is always first, so
		/// in add mode with no match it stays selected and the new agent becomes top-level.
		/// </summary>
		private void BindParentAgent()
		{
			ddlParentAgent.Items.Clear();
			MeltaRo.Utility.AgentDB agentDB=new MeltaRo.Utility.AgentDB();
			int AgentID=-1;
			if(Request.QueryString["AgentID"]!=null)
				AgentID=int.Parse(Request.QueryString["AgentID"].ToString());
			DataTable dt=agentDB.GetTopAgent(AgentID);
			ListItem topListItem=new ListItem("作为代理负责人","0");
			ddlParentAgent.Items.Add(topListItem);
			for(int i=0;i<dt.Rows.Count;i++) 
			{
				ListItem li=new ListItem(dt.Rows[i]["MemberName"].ToString(),dt.Rows[i]["AgentID"].ToString());
				ddlParentAgent.Items.Add(li);
				if(Request.QueryString["AgentID"]!=null && dt.Rows[i]["AgentID"].ToString()==agentDetails.ParentAgent.ToString())
					li.Selected=true;
			}
			// Only the rows are cleared; the list items already hold copies of the strings.
			dt.Clear();
		}

		/// <summary>
		/// With AgentID it lists that agent's sub-agents and hides grid column index 10; otherwise
		/// it lists all top-level agents. Both use the keyword box and the ddlSearch value as
		/// filters.
		/// </summary>
		private void BindAgent()
		{
			MeltaRo.Utility.AgentDB agentDB=new MeltaRo.Utility.AgentDB();

			DataTable dt=new DataTable();
			if(Request.QueryString["AgentID"]!=null)
			{
				dt=agentDB.GetSubAgentTable(Request.QueryString["AgentID"].ToString(),txtKeyword.Text.Trim(),ddlSearch.SelectedItem.Value);
				dgAgent.Columns[10].Visible=false;
			}
			else 
				dt=agentDB.GetAllTopAgent(txtKeyword.Text.Trim(),ddlSearch.SelectedItem.Value);
			this.dgAgent.DataSource=dt;
			this.dgAgent.DataBind();
		}

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{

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
			this.btnExcel.Click += new System.EventHandler(this.btnExcel_Click);
			this.dgAgent.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgAgent_DeleteCommand);
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("Agent.aspx?Action=Manage");
		}

		/// <summary>
		/// Paging restarts at 0 so a narrower filter cannot leave the grid on a page past its end.
		/// </summary>
		private void btnSearch_Click(object sender, System.EventArgs e)
		{
			dgAgent.CurrentPageIndex=0;
			BindAgent();
		}

		/// <summary>
		/// Any exception from GetExcelAgent is reported as a bad date format, and no file is sent.
		/// </summary>
		private void btnExcel_Click(object sender, System.EventArgs e)
		{
			string dateFrom=txtDateFrom.Text.Trim();
			string dateTo=txtDateTo.Text.Trim();
			MeltaRo.Utility.AgentDB agentDB=new MeltaRo.Utility.AgentDB();
			DataTable dt=new DataTable();
			try
			{
				dt=agentDB.GetExcelAgent(dateFrom,dateTo);
			}
			catch
			{
				WebUtils.ShowMsg2(this,"日期格式输入有误!");
				return;
			}

			// The download name has the form Agent(from~to), URL-encoded in CreateExcel.
			string file="Agent("+dateFrom+"~"+dateTo+")";
			CreateExcel(dt,file);
			dt.Clear();
		}

		/// <summary>
		/// Streams tab-separated text under an Excel content type in GB2312, so the page itself is
		/// never rendered.
		/// </summary>
		public void CreateExcel(DataTable dt,string FileName)  
		{  
			System.Web.HttpResponse rsp=this.Page.Response;  
			rsp.ContentEncoding=System.Text.Encoding.GetEncoding("GB2312");  
			rsp.ContentType= "application/ms-excel";  
			rsp.AddHeader("Content-Disposition","attachment; filename="+HttpUtility.UrlEncode(FileName,System.Text.Encoding.UTF8)+".xls");  
			// Disabling view state stops hidden state fields from being added to the file.
			this.EnableViewState=false;  

			string str="";  
			string tempStr="";  
			int x=0;

			DataRow[] drs;
			// An empty filter returns every row.
			drs= dt.Select("");
			// Five header labels are written; the data loop starts at column 1, so column 0 is
			// never exported.
			str+="帐号\t身份\t订单总数\t已付款订单总额\t发展会员人数\t";	
			str+="\n";
			rsp.Write(str);  

			foreach(DataRow dr in drs)
			{
				x=1;
				while(x<dt.Columns.Count)
				{
					// Column Count-4 holds the role code: 1 and 2 become the two role labels, and
					// other values pass through unchanged. With six columns, columns 1 to 5 are
					// written and column 2 is the role, matching the second header label.
					if(x!=dt.Columns.Count-4)
						tempStr=tempStr+dr[x]+"\t";
					else
					{
						tempStr+=((dr[x].ToString()=="1")?"代理负责人":(dr[x].ToString()=="2")?"代销员":dr[x].ToString())+"\t";
					}
					x = x + 1;
				}
				tempStr+="\n";

				rsp.Write(tempStr);
				tempStr="";
			}

			// Ending the response here keeps the page markup out of the download.
			rsp.End();
		}

		private void btnSave_Click(object sender, System.EventArgs e)
		{
			// Member, agent number, address and phone are required; only an exactly empty string
			// is rejected.
			if(txtMemberAccount.Text=="")
				WebUtils.ShowMsg2(this,"会员名必须填写");
			else if(txtAgentNo.Text=="")
				WebUtils.ShowMsg2(this,"代理号必须填写");
			else if(txtAddress.Text=="")
				WebUtils.ShowMsg2(this,"地址必须填写");
			else if(txtPhoneNo.Text=="")
				WebUtils.ShowMsg2(this,"电话号码必须填写");
			else
			{
				MeltaRo.Utility.MemberDB memberDB=new MeltaRo.Utility.MemberDB();
				MeltaRo.Utility.AgentDB agentDB=new MeltaRo.Utility.AgentDB();
				// Add mode. Three checks must pass in order: the member exists (ID above 0), the
				// member is not already an agent, and the agent number is unused.
				if(Request.QueryString["AgentID"]==null)
				{
					int MemberID=memberDB.GetMemberIDByName(txtMemberAccount.Text.Trim());
					if(MemberID>0)
					{
						if(agentDB.GetMemberByName(txtMemberAccount.Text.Trim())==0)
						{
							//判断编号是否已经被使用
							if(agentDB.GetAgentNoCount(txtAgentNo.Text.Trim())==0)
							{
								// The parent ID comes from the drop-down value, and the type is 1
								// for the top-level item and 2 otherwise.
								int x=agentDB.AddAgent(MemberID,txtMemberAccount.Text.Trim(),txtAgentNo.Text.Trim(),int.Parse(ddlParentAgent.SelectedValue),(ddlParentAgent.SelectedIndex==0?1:2),txtAddress.Text.Trim(),txtPhoneNo.Text.Trim(),txtEmail.Text.Trim(),txtQQ.Text.Trim(),txtMSN.Text.Trim(),txtRemark.Text.Trim(),1,txtUrl.Text.Trim());
								if(x>0) 
								{
									// For a sub-agent whose member Code is empty, the agent number
									// is stored as the member's Code.
									if(memberDB.GetMemberValues(MemberID,"Code")=="" && ddlParentAgent.SelectedIndex!=0)
										memberDB.UpdateMemberCode(MemberID,txtAgentNo.Text.Trim());
									Response.Write(WebUtils.ShowMsg("添加成功"));
									Response.Write(WebUtils.Redirect("Agent.aspx?Action=Manage"));
								}
							}
							else
								WebUtils.ShowMsg2(this,"此代理号已被使用,请重新输入");
						}
						else
							WebUtils.ShowMsg2(this,"此会员已经是代理");
					}
					else
						WebUtils.ShowMsg2(this,"不存在此用户，请重新输入");
				}
				else
				{
					// Edit mode refuses the agent itself as its own parent.
					if(ddlParentAgent.SelectedValue.ToString()==Request.QueryString["AgentID"].ToString())
						WebUtils.ShowMsg2(this,"不能选择类别自身作为父级代理负责人，请重新选择");
					else
					{
						int x=agentDB.UpdateAgent(int.Parse(Request.QueryString["AgentID"].ToString()),txtAgentNo.Text.Trim(),int.Parse(ddlParentAgent.SelectedValue),(ddlParentAgent.SelectedIndex==0?1:2),txtAddress.Text.Trim(),txtPhoneNo.Text.Trim(),txtEmail.Text.Trim(),txtQQ.Text.Trim(),txtMSN.Text.Trim(),txtRemark.Text.Trim(),txtUrl.Text.Trim());
						if(x>0)
						{
							Response.Write(WebUtils.ShowMsg("修改成功"));
							Response.Write(WebUtils.Redirect("Agent.aspx?Action=Manage"));
						}
					}
				}
			}
		}

		/// <summary>
		/// The agent ID comes from the grid's DataKeys by row index. An agent with subordinates
		/// cannot be deleted; otherwise it is removed and the grid rebinds with the current
		/// filters.
		/// </summary>
		private void dgAgent_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			int AgentID=int.Parse(dgAgent.DataKeys[e.Item.ItemIndex].ToString());
			MeltaRo.Utility.AgentDB agentDB=new MeltaRo.Utility.AgentDB();
			if(agentDB.IsExistSubordinate(AgentID))
			{
				Response.Write(WebUtils.ShowMsg("请先删除此代理负责人的下级代销员"));
				Response.Write(WebUtils.Redirect("Agent.aspx?Action=Manage"));
			}
			else
			{
				agentDB.DeleteAgent(AgentID);
				BindAgent();
			}
		}

		/// <summary>
		/// "0" is the parent value the drop-down uses for top-level, shown here as having no
		/// superior.
		/// </summary>
		public string GetParentMemberName(string parentAgent)
		{
			MeltaRo.Utility.AgentDB agentDB=new MeltaRo.Utility.AgentDB();
			if(parentAgent=="0")
				return "无上级";
			else
				return agentDB.GetParentMemberName(parentAgent);
		}

		public string GetResourceString(string str)
		{
			return WebUtils.GetString(str);
		}
	}
}
