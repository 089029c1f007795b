/*
 * Agent sales report page. It first checks that the signed-in admin holds Agent power, then fixes
 * a date range from the query string or the current month. It binds that agent's orders in the
 * range to the grid, taking the agent from the MemberID query parameter or, without it, the
 * current user. Public string helpers format per-row values and compute totals for the chosen
 * range, the previous month or this month. The grid's edit commands update an agent discount row
 * and rebind.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using MeltaRo.Utility;

namespace MeltaRo.WebUI.Admin
{
	/// <summary>
	/// Achievements 的摘要说明。
	/// </summary>
	public class Achievements : AdminBase
	{
		protected System.Web.UI.WebControls.DataGrid dgOrderList;
		protected System.Web.UI.WebControls.TextBox txtDateFrom;
		protected System.Web.UI.WebControls.TextBox txtDateTo;
		protected System.Web.UI.WebControls.Button btnSearch;

		public MemberDetails user = new MemberDetails();
		/// <summary>
		/// BindAchievements and the empty-time branches of the total helpers set these from the
		/// text boxes. The PreMonth and ThisMonth branches use locals of the same names and leave
		/// these fields unchanged.
		/// </summary>
		public string dateFrom = "";
		public string dateTo = "";

		private void Page_Load(object sender, System.EventArgs e)
		{
			//验证权限
			AdminDB admin = new AdminDB();
			// Power is matched as a substring, so any power string containing "Agent" passes.
			// Otherwise a message and a redirect script are written, and Response.End stops the
			// request before any binding.
			if (admin.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID).Power.IndexOf("Agent") < 0)
			{
				Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
				Response.Write(WebUtils.Redirect("Main.aspx"));
				Response.End();
			}

			// Both dates must be present and non-empty in the query string. Otherwise the range
			// defaults to the first of the current month through today.
			if (!Page.IsPostBack)
				if (Request.QueryString["DateFrom"] != null && Request.QueryString["DateFrom"] != "" && Request.QueryString["DateTo"] != null && Request.QueryString["DateTo"] != "")
				{
					this.txtDateFrom.Text = Request.QueryString["DateFrom"];
					this.txtDateTo.Text = Request.QueryString["DateTo"];
				}
				else
				{
                    // Formatting now as yyyy-MM-01 and parsing it back gives the first of the
                    // current month: on the 15th of any month this yields the 1st of that month.
                    // AddMonths(0) leaves it as is.
                    this.txtDateFrom.Text = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-01")).AddMonths(0).ToString("yyyy-MM-dd");
					this.txtDateTo.Text = DateTime.Now.ToString("yyyy-MM-dd");
				}
			// Convert.ToDateTime only checks that both texts parse, and its results are discarded.
			// Any exception, including one from BindAchievements, lands in the catch, which resets
			// the range to the current month, binds again and shows a date-format message.
			if (!Page.IsPostBack)
			try
			{
				Convert.ToDateTime(this.txtDateFrom.Text);
				Convert.ToDateTime(this.txtDateTo.Text);
				BindAchievements();
			}
			catch
			{
				this.txtDateFrom.Text = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-01")).AddMonths(0).ToString("yyyy-MM-dd");
				this.txtDateTo.Text = DateTime.Now.ToString("yyyy-MM-dd");
				BindAchievements();
				WebUtils.ShowMsg2(this,"日期格式输入有误！");
			}
		}

		private void BindAchievements()
		{
			OrderDB myOrder = new OrderDB();
			dateFrom = this.txtDateFrom.Text;
			dateTo = this.txtDateTo.Text;
			// Appending 00:00:00 and 23:59:59 covers whole days, so equal from and to dates still
			// return that day's orders.
			DataTable dt = myOrder.GetAgentOrdersTable(this.GetAgentNoByMemberID(), dateFrom + " 00:00:00", dateTo + " 23:59:59");
			this.dgOrderList.DataSource = dt;
			this.dgOrderList.DataBind();
		}

		public string GetAgentNoByMemberID()
		{
			AgentDB agent = new AgentDB();
            // A MemberID query parameter selects another member's agent, and it must parse as an
            // integer. Every total helper goes through this, so the totals report on the same
            // agent as the grid.
            if (Request.QueryString["MemberID"] != null) return agent.GetAgentNoByMemberID(int.Parse(Request.QueryString["MemberID"]));
            else return agent.GetAgentNoByMemberID(WebUtils.CurrentUser.MemberID);
		}

		public string GetPaymentName(string paymentID)
		{
			PaymentDB payment = new PaymentDB();
			return payment.GetPaymentDetails(int.Parse(paymentID)).Name;
		}

		/// <summary>
		/// Returns total minus advance with two decimals, e.g. "120.5" and "20" give "100.50".
		/// </summary>
		public string GetPay(string total, string advance)
		{
			return String.Format("{0:f}", decimal.Parse(total) - decimal.Parse(advance));
		}

		public string GetStatus(string orderID)
		{
			OrderDB order = new OrderDB();
			OrderDetails orderDetails = order.GetOrderDetails(int.Parse(orderID));
			string status = "";
			// Four bracketed labels are appended in order: confirmed, paid, shipped, finished. A
			// positive PayStatus or ShippingStatus counts as done.
			status += orderDetails.IsConfirmed == true ? "[" + GetResourceString("OrderConfirmed") + "]" : "[" + GetResourceString("OrderNotConfirmed") + "]";
			status += orderDetails.PayStatus > 0 ? "[" + GetResourceString("OrderPayed") + "]" : "[" + GetResourceString("OrderNotPayed") + "]";
			status += orderDetails.ShippingStatus > 0 ? "[" + GetResourceString("OrderShipped") + "]" : "[" + GetResourceString("OrderNotShipped") + "]";
			status += orderDetails.IsFinished == true ? "[" + GetResourceString("OrderFinished") + "]" : "[" + GetResourceString("OrderNotFinished") + "]";
			// A cancelled order replaces all four labels with the single cancelled label.
			if (orderDetails.IsCancelled == true)
				status =  "[" + GetResourceString("OrderCancelled") + "]";
			return status;
		}

		public string GetResourceString(string str)
		{
			return WebUtils.GetString(str);
		}

		public string GetTotalOrdersSum(string time)
		{
			string str = "0";
			OrderDB order = new OrderDB();
			// An empty time uses the text box range and also copies it into the dateFrom and
			// dateTo fields. Any value other than "", "PreMonth" or "ThisMonth" returns "0".
			if (time == "")
			{
				dateFrom = this.txtDateFrom.Text;
				dateTo = this.txtDateTo.Text;
				str = order.GetTotalOrdersSum(this.GetAgentNoByMemberID(),dateFrom + " 00:00:00", dateTo + " 23:59:59");
			}
			if (time == "PreMonth")
			{
                // Worked example: during March, the 1st of the current month minus one month gives
                // the 1st of February, and minus one day gives the last day of February.
                string dateFrom = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-01")).AddMonths(-1).ToString("yyyy-MM-dd");
				string dateTo = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-01")).AddDays(-1).ToString("yyyy-MM-dd");
				str = order.GetTotalOrdersSum(this.GetAgentNoByMemberID(),dateFrom + " 00:00:00", dateTo + " 23:59:59");
			}
			if (time == "ThisMonth")
			{
                string dateFrom = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-01")).AddMonths(0).ToString("yyyy-MM-dd");
                string dateTo = DateTime.Now.ToString("yyyy-MM-dd");                
                str = order.GetTotalOrdersSum( this.GetAgentNoByMemberID(), dateFrom + " 00:00:00", dateTo + " 23:59:59");
			}
			return str;
		}

		/// <summary>
		/// Same period rules as GetTotalOrdersSum, applied to GetTotalMoney.
		/// </summary>
		public string GetTotalMoney(string time)
		{
			string str = "0";
			OrderDB order = new OrderDB();
			if (time == "")
			{
				dateFrom = this.txtDateFrom.Text;
				dateTo = this.txtDateTo.Text;
				str = order.GetTotalMoney(this.GetAgentNoByMemberID(),dateFrom + " 00:00:00", dateTo + " 23:59:59");
			}
			if (time == "PreMonth")
			{
                string dateFrom = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-01")).AddMonths(-1).ToString("yyyy-MM-dd");
                string dateTo = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-01")).AddDays(-1).ToString("yyyy-MM-dd");
				str = order.GetTotalMoney(this.GetAgentNoByMemberID(),dateFrom + " 00:00:00", dateTo + " 23:59:59");
			}
			if (time == "ThisMonth")
			{
                string dateFrom = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-01")).AddMonths(0).ToString("yyyy-MM-dd");
                string dateTo = DateTime.Now.ToString("yyyy-MM-dd");
				str = order.GetTotalMoney(this.GetAgentNoByMemberID(), dateFrom + " 00:00:00", dateTo + " 23:59:59");
			}
			return str;
		}

		public string GetTotalMemberSum()
		{
			string str = "0";
			MemberDB mem = new MemberDB();
            str = mem.GetTotalMemberSum(GetAgentNoByMemberID());
			return str;
		}

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
			// InitializeComponent subscribes this page's Page_Load before base.OnInit subscribes
			// AdminBase's, so the permission check and binding run before the base handler loads
			// config.
			base.OnInit(e);
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
			this.dgOrderList.CancelCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgOrderList_CancelCommand);
			this.dgOrderList.EditCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgOrderList_EditCommand);
			this.dgOrderList.UpdateCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgOrderList_UpdateCommand);
			Load += new System.EventHandler(this.Page_Load);
			this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);

		}
		#endregion

        private void dgOrderList_EditCommand(object source, DataGridCommandEventArgs e)
        {
            // The grid needs a rebind before it renders the clicked row in edit mode.
            this.dgOrderList.EditItemIndex = e.Item.ItemIndex;
            BindAchievements();
        }

        private void dgOrderList_UpdateCommand(object source, DataGridCommandEventArgs e)
        {
            TextBox txtAgentDis = (TextBox)this.dgOrderList.Items[e.Item.ItemIndex].FindControl("AgentDis");
            TextBox txtAgentLower = (TextBox)this.dgOrderList.Items[e.Item.ItemIndex].FindControl("AgentLower");
            try
            {
                int agentDis = int.Parse(txtAgentDis.Text.Trim());
                int agentLower = int.Parse(txtAgentLower.Text.Trim());
                // The row's DataKeys value is used as the agent discount ID, and both text boxes
                // must hold integers. Any parse or update failure leaves the row in edit mode and
                // shows an input error.
                int agentDiscountID = int.Parse(this.dgOrderList.DataKeys[e.Item.ItemIndex].ToString());
                AgentDiscountDB agentDiscount = new AgentDiscountDB();
                agentDiscount.UpdateAgentDiscount(agentDiscountID, agentDis, agentLower);
                this.dgOrderList.EditItemIndex = -1;
                BindAchievements();
            }
            catch
            {
                WebUtils.ShowMsg2(this, "输入有误！");
            }
        }

        private void dgOrderList_CancelCommand(object source, DataGridCommandEventArgs e)
        {
            // An EditItemIndex of -1 means no row is edited; the rebind redraws the grid without
            // edit controls.
            this.dgOrderList.EditItemIndex = -1;
            BindAchievements();
        }

		private void btnSearch_Click(object sender, System.EventArgs e)
		{
            string MemberID = "";
            // MemberID is carried into the redirect so the reloaded page reports on the same
            // agent.
            if (Request.QueryString["MemberID"] != null) MemberID = "&MemberID=" + Request.QueryString["MemberID"].ToString();
			dateFrom = this.txtDateFrom.Text;
			dateTo = this.txtDateTo.Text;
			// Search reloads through a GET with DateFrom and DateTo, so the non-postback branch of
			// Page_Load validates the dates and binds.
			Response.Write(WebUtils.Redirect("Achievements.aspx?DateFrom=" + dateFrom + "&DateTo=" + dateTo + MemberID));
            
		}
	}
}
