/*
 * Admin page for settling agent commissions and viewing past payments; the Action query value
 * picks the view on first load. View lists payment records filtered by issue and agent name, and
 * Add lists agents with unsettled commission in a date range. The search buttons redirect back
 * here with their filters in the query string, so each grid is bound from the URL rather than from
 * posted control values. In the Add view, the save button sends the checked agent IDs to
 * AgentPayDB.AddAgentPay, which reports an error count and message through ref parameters.
 * totalAgent and totalFinance are filled by the finance query and are read only to build the
 * summary text in info.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Common;
using MeltaRo.Utility;

namespace MeltaRo.Manage
{
	/// <summary>
	/// AgentPayAdd 的摘要说明。
	/// </summary>
	public class AgentPayAdd : MeltaRo.Manage.AdminBase
	{
		protected System.Web.UI.WebControls.Label lblTitleInfo;
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.Label lblAction;
		protected System.Web.UI.WebControls.TextBox txtDateFrom;
		protected System.Web.UI.WebControls.TextBox txtDateTo;
		protected System.Web.UI.WebControls.Button btnSearch;
		protected System.Web.UI.WebControls.DataGrid dgAgentFinance;
		protected System.Web.UI.WebControls.Button btnSave;
		protected System.Web.UI.WebControls.DropDownList ddlIssue;
		protected System.Web.UI.WebControls.TextBox txtAgentName;
		protected System.Web.UI.WebControls.Button Button1;
		protected System.Web.UI.WebControls.DataGrid dgAgentPay;
		protected System.Web.UI.WebControls.TextBox txtFinance;

		private int totalAgent;
		private decimal totalFinance;
        MemberDB memberDB = new MemberDB();
        private AgencyFinanceDB agencyFinanceDB = new AgencyFinanceDB();
        private OrderDB orderDB = new OrderDB();
		public string storeNo = "";
		public	string dateFrom = "";
		public	string dateTo = "";
		public	string info = "";

		protected void Page_Load(object sender, System.EventArgs e)
		{
            CheckPower(CurrentAdmin.Powers.Agent);//检查权限菜单
			// Grids are bound only on a first GET; postbacks rely on view state and the event
			// handlers below.
			if(!IsPostBack)
			{

				if(Request.QueryString["Action"]!=null)
				{
					string SType = Request.QueryString["Action"];
					switch (SType)
					{	
						case "View":
							lblAction.Text = "查看财务记录";
                            BindAgentPay();
							break;
						case "Add":
							lblAction.Text = "财务结算";
                            BindAgentFinance();
							break;
						case "Modify":
							lblAction.Text = "修改";
						// Modify only sets the label text and binds no grid.
						break;
						default:
							// Any other Action value shows an error label and binds nothing.
							lblAction.Text = "<font color=red>非法操作</font>";
						break;
					}
				}
			}
		}

		
		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			base.OnInit(e);
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
		}

		private void InitializeComponent()
		{
		}
		
		#endregion

		public void BindAgentFinance()
		{
			this.lblTitleInfo.Text = "结算提成";

            DateTime? begin = new DateTime?();
            DateTime? end = new DateTime?();
			// bt and et are used only when both are non-empty. Otherwise the range runs from the
			// first of the current month to today, e.g. on the 17th it covers the 1st to the 17th.
			if(Request.QueryString["bt"]!=null && Request.QueryString["et"]!=null && Request.QueryString["bt"]!="" && Request.QueryString["et"]!="" )
			{
				txtDateFrom.Text = Request.QueryString["bt"];
				txtDateTo.Text = Request.QueryString["et"];
			}
			else
			{
				txtDateFrom.Text = DateTime.Now.ToString("yyyy-MM-01");
				// AddMonths(0) leaves the date unchanged, so this line only reformats it as
				// yyyy-MM-dd.
				txtDateFrom.Text = DateTime.Parse(txtDateFrom.Text).AddMonths(0).ToString("yyyy-MM-dd");
				txtDateTo.Text = DateTime.Now.ToString("yyyy-MM-dd");
			}


			// A bad date writes an alert but does not stop the method. That bound stays null, and
			// the query below still runs with it.
			try
			{
                begin = Convert.ToDateTime(txtDateFrom.Text);
			}
			catch
			{
				Response.Write(Utils.ShowMsg("日期格式输入有误！"));
			}
			try
			{
                end = Convert.ToDateTime(txtDateTo.Text);
			}
			catch
			{
				Response.Write(Utils.ShowMsg("日期格式输入有误！"));
			}

			// totalAgent and totalFinance are set by reference here and then read into info.
			DataSet ds = AgentFinanceDB.GetAgentFinance(begin,end,ref totalAgent,ref totalFinance);

			dgAgentFinance.DataSource = ds.Tables[0];
			dgAgentFinance.DataBind();
			// The save button appears only when at least one agent has commission to settle.
			if(ds.Tables[0].Rows.Count>0)
			{
				dgAgentFinance.Visible = true;
				btnSave.Visible = true;
			}
			else
			{
				dgAgentFinance.Visible = false;
				btnSave.Visible = false;
			}
			
			info = "<span style='height:20px;padding-top:5px;'>共有 <font color='blue'>"+totalAgent +"</font> 个经销商需要结算提成, 结算金额为 <font color='blue'>"+totalFinance+"</font> 元";
			
		}

		public void BindAgentPay()
		{
			this.lblTitleInfo.Text = "查看财务记录";

            string issue = Utils.ReqStrParams("issue", "");//搜索条件
            string agentName = Utils.ReqStrParams("agentName", "");//搜索条件
			
			ddlIssue.SelectedValue =issue;
			txtAgentName.Text = agentName;

			DataSet ds = AgentPayDB.GetAgentPay(issue,agentName);
			dgAgentPay.DataSource = ds.Tables[0];
			dgAgentPay.DataBind();

			// The issue list is rebuilt on each bind. The "all issues" entry with an empty value
			// goes first, and AppendDataBoundItems keeps it when the issue values from the second
			// result table are bound after it.
			ddlIssue.Items.Clear();
			ddlIssue.AppendDataBoundItems = true;
			ListItem item = new ListItem("所有期数", "");
			ddlIssue.Items.Add(item);
			ddlIssue.DataSource = ds.Tables[1].DefaultView;
			ddlIssue.DataTextField = "Issue";
			ddlIssue.DataValueField = "Issue";
			ddlIssue.DataBind();
	
		}


		protected void btnSave_Click(object sender, System.EventArgs e)
		{
			int errorCount = 0;
			string errMessage = "";
			// Checkboxes sharing the name chkItem post their checked values as one comma-separated
			// string.
			string agentIDList = Request.Form["chkItem"];
			// errorCount and errMessage are filled by reference. Either way the message is shown
			// and the Add view is reloaded.
			MeltaRo.Utility.AgentPayDB.AddAgentPay(agentIDList,CurrentAdmin.AdminID,CurrentAdmin.RealName,ref errorCount,ref errMessage);
			if(errorCount.Equals(0))
			{
				
				Response.Write(Utils.ShowMsg(errMessage));
				Response.Write(Utils.Redirect("AgentPayAdd.aspx?action=Add"));
			}
			else
			{
				Response.Write(Utils.ShowMsg(errMessage));
				Response.Write(Utils.Redirect("AgentPayAdd.aspx?action=Add"));
			}			
		}

		protected void dgAgentFinance_PageIndexChanged(object source, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
		{
			dgAgentFinance.CurrentPageIndex = e.NewPageIndex;
			// Rebinding reads the same query-string range, so only the page shown changes.
			BindAgentFinance();
		}

		protected void dgAgentPay_PageIndexChanged(object source, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
		{
			dgAgentPay.CurrentPageIndex = e.NewPageIndex;
			BindAgentPay();
		}

		protected void btnSearch_Click(object sender, System.EventArgs e)
		{
			dateFrom = txtDateFrom.Text;
			dateTo = txtDateTo.Text;
			// These query keys differ in case from the ones Page_Load reads, but they still match
			// because ASP.NET query-string lookups ignore case.
			Response.Write(Utils.Redirect("AgentPayAdd.aspx?action=Add&bt="+ dateFrom +"&et="+dateTo));
		}

		protected void btnView_Click(object sender, System.EventArgs e)
		{
			string issue = ddlIssue.SelectedValue;
			string agentName = txtAgentName.Text.Trim();
			// Reloads the View action with the chosen filters, which BindAgentPay reads back
			// through Utils.ReqStrParams.
			Response.Write(Utils.Redirect("AgentPayAdd.aspx?action=View&issue="+issue+"&agentName="+agentName));			
		}
	}
}
