/*
 * Shows an agent's orders within a chosen date range on an admin page, after checking the Agent
 * power. Page_Load takes the range from the query string on a first request, or falls back to the
 * current month. It then validates both dates and binds the grid through BindAchievements; if
 * anything in that step throws, it resets to the default range and shows a message. Every query
 * and total uses the agent number from GetAgentNoByMemberID, which prefers a MemberID query value
 * over the signed-in admin's ID. The public Get* helpers produce row text and summary totals for
 * the current range, the previous month or this month.
 */
namespace MeltaRo.Manage
{
	using System;
	using System.Data;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.Data.SqlClient;
	using MeltaRo.Utility;
	using MeltaRo.DBUtility;
	using MeltaRo.Common;

	/// <summary>
	///		Achievements 的摘要说明。
	/// </summary>
	public class Achievements : AdminBase
	{
		public MemberDetails user=new MemberDetails();
		protected System.Web.UI.WebControls.DataGrid dgOrderList;
		protected System.Web.UI.WebControls.TextBox txtDateFrom;
		protected System.Web.UI.WebControls.TextBox txtDateTo;		
		protected System.Web.UI.WebControls.Button btnSearch;
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.DataGrid dgCustomField;

		/// <summary>
		/// Hold the last date strings used. BindAchievements, the "" case of the totals and
		/// btnSearch_Click overwrite them from the text boxes.
		/// </summary>
		public string dateFrom="";
		public string dateTo="";

		protected void Page_Load(object sender, System.EventArgs e)
		{
			CheckPower(CurrentAdmin.Powers.Agent);

			if (!IsPostBack) 
			{	
				// Both DateFrom and DateTo must be present and non-empty; if only one is given,
				// both fall back to the current month.
				if(Request.QueryString["DateFrom"] != null && Request.QueryString["DateFrom"]!="" &&  Request.QueryString["DateTo"] != null && Request.QueryString["DateTo"]!="")
				{					
					txtDateFrom.Text = Request.QueryString["DateFrom"];
					txtDateTo.Text = Request.QueryString["DateTo"];
				}
				else
				{
					// Formats today as the first of its month and parses that back, so on the 17th
					// the range runs from the 1st to the 17th. AddMonths(0) leaves the date
					// unchanged.
					txtDateFrom.Text = DateTime.Parse(System.DateTime.Now.ToString("yyyy-MM-01")).AddMonths(0).ToString("yyyy-MM-dd");
					txtDateTo.Text = System.DateTime.Now.ToString("yyyy-MM-dd");
				}
			}

			// This runs on every request, postbacks included, so the grid follows the text boxes.
			// Any exception in the block, including one thrown by BindAchievements, lands in the
			// catch.
			try
			{
				Convert.ToDateTime(txtDateFrom.Text);
				Convert.ToDateTime(txtDateTo.Text);

				BindAchievements();

			}
			catch
			{
				txtDateFrom.Text = DateTime.Parse(System.DateTime.Now.ToString("yyyy-MM-01")).AddMonths(0).ToString("yyyy-MM-dd");
				txtDateTo.Text = System.DateTime.Now.ToString("yyyy-MM-dd");
				BindAchievements();
				Response.Write(Utils.ShowMsg("日期格式输入有误！"));
			}
		}

	
		private void BindAchievements()
		{
			OrderDB order = new OrderDB();
			dateFrom=txtDateFrom.Text;
			dateTo=txtDateTo.Text;
			// The time suffixes make the upper day inclusive: a To value of the 17th reaches
			// 23:59:59 on that day.
			DataTable OrderList = order.GetAgentOrdersTable(GetAgentNoByMemberID(),dateFrom+" 00:00:00",dateTo+" 23:59:59");

			dgOrderList.DataSource = OrderList;
			dgOrderList.DataBind();
		}


		public string GetAgentNoByMemberID()
		{
			AgentDB adb=new AgentDB();
			// A MemberID query value takes precedence over the current admin's ID; int.Parse
			// throws if that value is not an integer.
			if(Request.QueryString["MemberID"]!=null)
				return adb.GetAgentNoByMemberID(int.Parse(Request.QueryString["MemberID"]));
			else
				return adb.GetAgentNoByMemberID(CurrentAdmin.AdminID);
		
		}

		

		public string GetPaymentName(string paymentID)
		{
			PaymentDB pay = new PaymentDB();
			return pay.GetPaymentDetails(int.Parse(paymentID)).Name;
		}

		/// <summary>
		/// Subtracts advance from total and formats the result with two decimals: total "100.5" and
		/// advance "20" give "80.50".
		/// </summary>
		public string GetPay(string total,string advance)
		{
			return string.Format("{0:f}", decimal.Parse(total) - decimal.Parse(advance));
		}

		public string GetStatus(string orderID)
		{
			OrderDB orders = new OrderDB();
			OrderDetails od = orders.GetOrderDetails(int.Parse(orderID));
			string status="["+orders.GetStatusString(od.OrderID, od.PayType, od.PaymentType, od.Status)+"]";
			return status;
		}

		/// <summary>
		/// The time argument picks the range. "" uses the text boxes, and "PreMonth" and
		/// "ThisMonth" compute calendar ranges. Any other value returns "0" without querying.
		/// </summary>
		public string GetTotalOrdersSum(string time)
		{
			string total="0";
			OrderDB orders = new OrderDB();
			if(time=="")
			{
				dateFrom=txtDateFrom.Text;
				dateTo=txtDateTo.Text;
				total=orders.GetTotalOrdersSum(GetAgentNoByMemberID(),dateFrom+" 00:00:00",dateTo+" 23:59:59");

			}
			if(time=="PreMonth")
			{
				string DateFrom=DateTime.Parse(System.DateTime.Now.ToString("yyyy-MM-01")).AddMonths(-1).ToString("yyyy-MM-dd");
				// One day before the first of this month is the last day of last month, so the
				// range covers the whole previous month whatever its length.
				string DateTo=DateTime.Parse(System.DateTime.Now.ToString("yyyy-MM-01")).AddDays(-1).ToString("yyyy-MM-dd");
				total=orders.GetTotalOrdersSum(GetAgentNoByMemberID(),DateFrom+" 00:00:00",DateTo+" 23:59:59");
			}
			if(time=="ThisMonth")
			{
				string DateFrom=DateTime.Parse(System.DateTime.Now.ToString("yyyy-MM-01")).AddMonths(0).ToString("yyyy-MM-dd");
				string DateTo=System.DateTime.Now.ToString("yyyy-MM-dd");
				total=orders.GetTotalOrdersSum(GetAgentNoByMemberID(),DateFrom+" 00:00:00",DateTo+" 23:59:59");
			}

			return total;

		}


		/// <summary>
		/// Uses the same range selection as GetTotalOrdersSum, but asks OrderDB for the money total
		/// instead of the order count.
		/// </summary>
		public string GetTotalMoney(string time)
		{
			string total="0";
			OrderDB orders = new OrderDB();
			if(time=="")
			{
				dateFrom=txtDateFrom.Text;
				dateTo=txtDateTo.Text;
				total=orders.GetTotalMoney(GetAgentNoByMemberID(),dateFrom+" 00:00:00",dateTo+" 23:59:59");
			}
			if(time=="PreMonth")
			{
				string DateFrom=DateTime.Parse(System.DateTime.Now.ToString("yyyy-MM-01")).AddMonths(-1).ToString("yyyy-MM-dd");
				string DateTo=DateTime.Parse(System.DateTime.Now.ToString("yyyy-MM-01")).AddDays(-1).ToString("yyyy-MM-dd");
				total=orders.GetTotalMoney(GetAgentNoByMemberID(),DateFrom+" 00:00:00",DateTo+" 23:59:59");
			}
			if(time=="ThisMonth")
			{
				string DateFrom=DateTime.Parse(System.DateTime.Now.ToString("yyyy-MM-01")).AddMonths(0).ToString("yyyy-MM-dd");
				string DateTo=System.DateTime.Now.ToString("yyyy-MM-dd");
				total=orders.GetTotalMoney(GetAgentNoByMemberID(),DateFrom+" 00:00:00",DateTo+" 23:59:59");
			}

			return total;

		}
		public string GetTotalMemberSum()
		{
			string total="0";
			MemberDB members = new MemberDB();
		
			total=members.GetTotalMemberSum(GetAgentNoByMemberID());
			return total;

		}
		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			base.OnInit(e);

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

		protected void btnSearch_Click(object sender, System.EventArgs e)
		{
			string Parame="";
			if(Request.QueryString["MemberID"] != null)
			{
				Parame="&MemberID="+Request.QueryString["MemberID"].ToString();	
			}
			dateFrom = txtDateFrom.Text;
			dateTo = txtDateTo.Text;
			// Puts the range and any MemberID into the query string. The next request then takes
			// the non-postback branch of Page_Load and reads them back.
			Response.Write(Utils.Redirect("Achievements.aspx?DateFrom="+dateFrom+"&DateTo="+dateTo+Parame));
		}
	}
}
