/*
 * Admin page for settling promoter commissions, behind the Agent permission check. Action=View
 * lists past payments filtered by "issue" and "agentName"; Action=Add lists the commissions owed
 * between "bt" and "et" and builds a summary in info. The search buttons do not bind anything
 * themselves: they redirect with the filters in the query string, and the GET path then binds.
 * Save sends the checked chkItem agent IDs to AgentPayDB and returns to the Add view.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using MeltaRo.Common;
using MeltaRo.Utility;

namespace MeltaRo.Manage
{
	/// <summary>
	/// AgentPay 的摘要说明。
	/// </summary>
	public class AgentPay : AdminBase
	{
		#region 初始化对象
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

		/// <summary>
		/// Filled by reference from GetAgentFinance and used only in the info summary.
		/// </summary>
		private int totalAgent;
		private decimal totalFinance;
		#endregion

		#region 页面加载事件
		protected void Page_Load(object sender, System.EventArgs e)
		{
            //验证权限
			CheckPower(CurrentAdmin.Powers.Agent);
            
            if (!IsPostBack)
			{
				if(Request.QueryString["Action"]!=null)
				{
					switch(Request.QueryString["Action"])
					{
						case "View":
							lblAction.Text="查看财务记录";
							BindAgentPay();
							break;
						case "Add":
							lblAction.Text="财务结算";
							BindAgentFinance();
							break;
						case "Modify":
							lblAction.Text="修改";
							break;
						default:
							lblAction.Text="<font color=red>非法操作</font>";
							break;
					}
				}				
			}
		}
		#endregion
        /// <summary>
        /// Set only in btnSearch_Click, just before the redirect.
        /// </summary>
        public string dateFrom = "";
        public string dateTo = "";
        public void BindAgentFinance()
        {
            lblTitleInfo.Text = "结算提成";
            DateTime? d1 = null;
            DateTime? d2 = null;
            //初始化日期查较范围
            if (Utils.ReqStrParams("bt", "") != "" && Utils.ReqStrParams("et", "") != "")
            {
                this.txtDateFrom.Text = Utils.ReqStrParams("bt", "");
                this.txtDateTo.Text = Utils.ReqStrParams("et", "");
            }
            else
            {
                // The default range runs from day 01 of the current month to today; AddMonths(0)
                // leaves the date unchanged, so the next line only reparses and reformats it.
                this.txtDateFrom.Text = DateTime.Now.ToString("yyyy-MM-01");
                this.txtDateFrom.Text = DateTime.Parse(this.txtDateFrom.Text).AddMonths(0).ToString("yyyy-MM-dd");
                this.txtDateTo.Text = DateTime.Now.ToString("yyyy-MM-dd");
            }

            // A bad date writes a message and leaves that bound null; GetAgentFinance is still
            // called with it.
            try
            {
                d1 = Convert.ToDateTime(this.txtDateFrom.Text);
            }
            catch
            {
                Response.Write(Utils.ShowMsg("日期格式输入有误！"));
            }
            try
            {
                d2 = Convert.ToDateTime(this.txtDateTo.Text);
            }
            catch
            {
                Response.Write(Utils.ShowMsg("日期格式输入有误！"));
            }

            DataSet ds = AgentFinanceDB.GetAgentFinance(d1, d2, ref totalAgent, ref totalFinance);

            this.dgAgentFinance.DataSource = ds.Tables[0];
            this.dgAgentFinance.DataBind();
            // The grid and the save button are hidden when nothing needs settling.
            if (ds.Tables[0].Rows.Count > 0)
            {
                this.dgAgentFinance.Visible = true;
                this.btnSave.Visible = true;
            }
            else
            {
                this.dgAgentFinance.Visible = false;
                this.btnSave.Visible = false;
            }

            // The counts come from the totals GetAgentFinance returned by reference.
            info = "<span style='height:20px;padding-top:5px;'>共有 <font color='blue'>"
                + totalAgent + "</font> 个经销商需要结算提成, 结算金额为 <font color='blue'>"
                + totalFinance + "</font> 元";
        }
        public string info = "";

        public void BindAgentPay()
        {
            lblTitleInfo.Text = "查看财务记录";
            string issue = Utils.ReqStrParams("issue", "");
            string agentName = Utils.ReqStrParams("agentName", "");
            this.ddlIssue.SelectedValue = issue;
            this.txtAgentName.Text = agentName;

            // Table 0 holds the payment rows and table 1 holds the Issue values for the dropdown.
            DataSet ds = AgentPayDB.GetAgentPay(issue, agentName);
            this.dgAgentPay.DataSource = ds.Tables[0];
            this.dgAgentPay.DataBind();

            ddlIssue.Items.Clear();
            // With AppendDataBoundItems set, the "all issues" item with an empty value stays first
            // when DataBind adds the issues.
            ddlIssue.AppendDataBoundItems = true;
            ListItem li = new ListItem("所有期数", "");
            ddlIssue.Items.Add(li);
            ddlIssue.DataSource = ds.Tables[1].DefaultView;
            ddlIssue.DataTextField = "Issue";
            ddlIssue.DataValueField = "Issue";
            ddlIssue.DataBind();
            
        }

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			base.OnInit(e);
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    

		}
		#endregion

        protected void btnSave_Click(object sender, EventArgs e)
        {
            int status = 1;
            string retMsg = "";
            // Checkboxes that share the name chkItem post their values joined by commas; when none
            // is checked the value is null.
            string agentIDs = Request.Form["chkItem"];

            // Status starts at 1, but both outcomes show retMsg and redirect to the Add view.
            AgentPayDB.AddAgentPay(agentIDs, CurrentAdmin.AdminID, CurrentAdmin.RealName, ref status, ref retMsg);
            if (status.Equals(0))
            {
                Response.Write(Utils.ShowMsg(retMsg));
                Response.Write(Utils.Redirect("AgentPay.aspx?action=Add"));
            }
            else
            {
                Response.Write(Utils.ShowMsg(retMsg));
                Response.Write(Utils.Redirect("AgentPay.aspx?action=Add"));
            }
        }
        /// <summary>
        /// Rebinding on a postback reads bt and et from the query string again, so the paging keeps
        /// the current range.
        /// </summary>
        protected void dgAgentFinance_PageIndexChanged(object source, DataGridPageChangedEventArgs e)
        {
            this.dgAgentFinance.CurrentPageIndex = e.NewPageIndex;
            this.BindAgentFinance();
        }
        protected void dgAgentPay_PageIndexChanged(object source, DataGridPageChangedEventArgs e)
        {
            this.dgAgentPay.CurrentPageIndex = e.NewPageIndex;
            this.BindAgentPay();
        }

        /// <summary>
        /// The dates go into the redirect URL as typed, without escaping.
        /// </summary>
        protected void btnSearch_Click(object sender, EventArgs e)
        {
            dateFrom = this.txtDateFrom.Text;
            dateTo = this.txtDateTo.Text;
            Response.Write(Utils.Redirect("AgentPay.aspx?action=Add&bt=" + dateFrom + "&et=" + dateTo));
        }

        protected void btnView_Click(object sender, EventArgs e)
        {
            string issue = this.ddlIssue.SelectedValue;
            string agentName = this.txtAgentName.Text.Trim();
            Response.Write(Utils.Redirect("AgentPay.aspx?action=View&issue=" + issue + "&agentName=" + agentName));
        }
	}
}
