/*
 * Shows an admin the orders and totals of one sub-agent, chosen by the MemberID query value, over
 * a date range. Each request first checks that the current admin's Power string contains "Agent";
 * if it does not, the page writes an alert and a redirect to Main.aspx and stops. On first load
 * the range comes from the DateFrom/DateTo query values, or else runs from the 1st of this month
 * to today. The search button does not filter in place: it redirects back to this page with the
 * dates in the query string. The dateFrom/dateTo fields are shared state, overwritten from the
 * text boxes by the binding and total methods.
 */
using System;
using System.Configuration;
using System.Data;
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
	/// SubAchievements 的摘要说明。
	/// </summary>
	public class SubAchievements : AdminBase
	{
		protected System.Web.UI.WebControls.DataGrid dgOrderList;
		protected System.Web.UI.WebControls.DropDownList ddlID;
		protected System.Web.UI.WebControls.TextBox txtContent;
		protected System.Web.UI.WebControls.Button btnSent;
		protected System.Web.UI.WebControls.LinkButton lbtnAgent;
		protected System.Web.UI.WebControls.TextBox txtDateFrom;
		protected System.Web.UI.WebControls.TextBox txtDateTo;
		protected System.Web.UI.WebControls.Button btnSearch;
	
		private void Page_Load(object sender, System.EventArgs e)
		{
			//在此处放置用户代码以初始化页面
	 
			AdminDB ali=new AdminDB();
			AdminDetails ad=ali.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID);
			// IndexOf matches "Agent" anywhere in Power; Response.End stops the rest of Page_Load
			// from running.
			if (ad.Power.IndexOf("Agent")<0)
			{
				Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
				Response.Write(WebUtils.Redirect("Main.aspx"));
				Response.End();
			}
			if(!IsPostBack)
			{
				try
				{
					// If the OrderByMember key is missing, ToString on null throws, and the catch
					// binds anyway. So the grid is skipped here only when the setting is not "1"
					// and there is no current user.
					if (ConfigurationSettings.AppSettings["OrderByMember"].ToString()=="1")
						BindAgentOrderList();
					else
					{
						if (WebUtils.CurrentUser!=null)
							BindAgentOrderList();
					}
				}
				catch
				{BindAgentOrderList();}
				//设置查询日期
				if (Request.QueryString["DateFrom"]!=null && Request.QueryString["DateFrom"] !="" && Request.QueryString["DateTo"]!=null && Request.QueryString["DateTo"] !="")
				{
					// Both query values must be present and non-empty; otherwise both boxes fall
					// back to the current month range.
					txtDateFrom.Text=Request.QueryString["DateFrom"];
					txtDateTo.Text = Request.QueryString["DateTo"];
				}
				else
				{
			        //设置日期范围为本月初
					txtDateFrom.Text = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-01")).AddMonths(0).ToString("yyyy-MM-dd");
					// For example, on the 17th of a month the boxes read the 1st through the 17th
					// of that month.
					txtDateTo.Text = DateTime.Now.ToString("yyyy-MM-dd");
				}
			}
			// This runs on every request. If either box fails to parse as a date, both boxes are
			// reset to the month range, the grid is rebound, and an alert is written.
			try
			{
				Convert.ToDateTime(txtDateFrom.Text);
				Convert.ToDateTime(txtDateTo.Text);
				BindAgentOrderList();
			}
			catch
			{
				//设置日期范围为本月初
				txtDateFrom.Text = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-01")).AddMonths(0).ToString("yyyy-MM-dd");
				txtDateTo.Text = DateTime.Now.ToString("yyyy-MM-dd");
				BindAgentOrderList();
				Response.Write(WebUtils.ShowMsg("日期格式输入有误！"));
			}
		}
		public MemberDetails user=new MemberDetails();
		private void BindAgentOrderList()
		{
		    // Binds nothing when MemberID is absent, so the grid stays empty.
		    OrderDB od=new OrderDB();
			//定义查询日期条件
			dateFrom = txtDateFrom.Text;
			dateTo = txtDateTo.Text;
			if (Request.QueryString["MemberID"]!=null)
			{
				// Query string keys are case-insensitive, so "memberID" reads the same value as
				// "MemberID". The appended times make both end days inclusive. int.Parse throws on
				// a non-numeric id.
				DataTable dt = od.GetSubAgentOrdersTable(int.Parse(Request.QueryString["memberID"].ToString()),dateFrom+" 00:00:00",dateTo+" 23:59:59");
				dgOrderList.DataSource = dt;
				dgOrderList.DataBind();
			}
		}
		public String dateFrom="";
		public String dateTo="";
		/// <summary>
		/// The time argument picks the range. "" uses the text boxes, "PreMonth" uses the previous
		/// calendar month, and "ThisMonth" runs from the 1st to today. Any other value returns "0"
		/// without a query.
		/// </summary>
		public string GetSubTotalMoney(string time)
		{
            String TotalMoney = "0";
            OrderDB odb = new OrderDB();
			if (time =="")
			{
				//定义查询日期条件
				dateFrom = txtDateFrom.Text;
				dateTo = txtDateTo.Text;
                TotalMoney = odb.GetSubTotalMoney(int.Parse(Request.QueryString["memberID"].ToString()), dateFrom + " 00:00:00", dateTo + " 23:59:59");
			}
			if (time=="PreMonth")
			{
				//定义查询日期条件
				string monthFrom = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-01")).AddMonths(-1).ToString("yyyy-MM-dd");
				// Going back one day from the 1st of this month gives the last day of the previous
				// month. In a month after a 30-day month, the range is the 1st through the 30th.
				string monthTo = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-01")).AddDays(-1).ToString("yyyy-MM-dd");
				TotalMoney = odb.GetSubTotalMoney(int.Parse(Request.QueryString["memberID"].ToString()),monthFrom+" 00:00:00",monthTo+" 23:59:59");
			}
			if (time=="ThisMonth")
			{
				//设置
				string monthFrom = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-01")).AddMonths(0).ToString("yyyy-MM-dd");
				string monthTo = DateTime.Now.ToString("yyyy-MM-dd");
				TotalMoney = odb.GetSubTotalMoney(int.Parse(Request.QueryString["memberID"].ToString()),monthFrom+" 00:00:00",monthTo+" 23:59:59");
			}
			return TotalMoney;
		}
        /// <summary>
        /// Picks its range by the same rules as GetSubTotalMoney, but calls GetSubTotalOrdersSum;
        /// TotalMoney here just holds that result.
        /// </summary>
        public string GetSubTotalOrdersSum(string time)
        {
            String TotalMoney = "0";
            OrderDB odb = new OrderDB();
            if (time == "")
            {
                //定义查询日期条件
                dateFrom = txtDateFrom.Text;
                dateTo = txtDateTo.Text;
                TotalMoney = odb.GetSubTotalOrdersSum(int.Parse(Request.QueryString["memberID"].ToString()), dateFrom + " 00:00:00", dateTo + " 23:59:59");
            }
            if (time == "PreMonth")
            {
                //定义查询日期条件
                string monthFrom = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-01")).AddMonths(-1).ToString("yyyy-MM-dd");
                string monthTo = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-01")).AddDays(-1).ToString("yyyy-MM-dd");
                TotalMoney = odb.GetSubTotalOrdersSum(int.Parse(Request.QueryString["memberID"].ToString()), monthFrom + " 00:00:00", monthTo + " 23:59:59");
            }
            if (time == "ThisMonth")
            {
                //设置
                string monthFrom = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-01")).AddMonths(0).ToString("yyyy-MM-dd");
                string monthTo = DateTime.Now.ToString("yyyy-MM-dd");
                TotalMoney = odb.GetSubTotalOrdersSum(int.Parse(Request.QueryString["memberID"].ToString()), monthFrom + " 00:00:00", monthTo + " 23:59:59");
            }
            return TotalMoney;
        }
		//通过所选会员获得其推荐码
		public string GetAgentNoByMemberID()
		{
			AgentDB ab=new AgentDB();
			// Without a MemberID in the query, this falls back to the logged-in member's own code.
			if (Request.QueryString["MemberID"]!=null)
				return ab.GetAgentNoByMemberID(int.Parse(Request.QueryString["MemberID"].ToString()));
			else
				return ab.GetAgentNoByMemberID(WebUtils.CurrentUser.MemberID);
		}
		public string GetResourceString(string str)
		{
			return WebUtils.GetString(str);
		}
		
		public string GetFrameCss(string cssMember,string defaultCss)
		{
			// A whitespace-only value counts as empty.
			if (cssMember.Trim()=="")
				return defaultCss;
			return cssMember;
		}
		public string GetTitlePic(string picMember,string title)
		{
			if (picMember.Trim()!="")
			{
				// Emits an image tag when a picture path is set; otherwise it emits the title as
				// text in a span of class tt.
				return "<img src="+picMember+" border=0 alt="+title+">";
			}
			else
			{
				return "<span class=tt"+">"+title+"</span>";
			}
		}
		
		public string GetShippingName(string shippingID)
		{
			ShippingDB sdb=new ShippingDB();
			return sdb.GetShippingDetails(int.Parse(shippingID)).Name;
		}
		public string GetPaymentName(string paymentID)
		{
			PaymentDB pdb=new PaymentDB();
			return pdb.GetPaymentDetails(int.Parse(paymentID)).Name;
		}
		
		public string GetPay(string total,string advance)
		{
			// Subtracts advance from total. The "f" format uses the culture's default decimal
			// digits, so "100.5" and "20" give "80.50" where that default is two.
			return string.Format("{0:f}",decimal.Parse(total) - decimal.Parse(advance));
		}
		public string GetStatus(string orderID)
		{
			OrderDB odb=new OrderDB();
			OrderDetails od=odb.GetOrderDetails(int.Parse(orderID));
			string str="";
			// Joins four bracketed flags in order: confirmed, paid, shipped, finished. PayStatus
			// or ShippingStatus above zero counts as done.
			str+=od.IsConfirmed?"["+GetResourceString("OrderConfirmed")+"]":"["+GetResourceString("OrderNotConfirmed")+"]";
			str+=od.PayStatus>0?"["+GetResourceString("OrderPayed")+"]":"["+GetResourceString("OrderNotPayed")+"]";
			str+=od.ShippingStatus>0?"["+GetResourceString("OrderShipped")+"]":"["+GetResourceString("OrderNotShipped")+"]";
			str+=od.IsFinished?"["+GetResourceString("OrderFinished")+"]":"["+GetResourceString("OrderNotFinished")+"]";
			// A cancelled order replaces all four flags with the single cancelled tag.
			if (od.IsCancelled)
				str="["+GetResourceString("OrderCancelled")+"]";
			return str;
		}
		
		
		public string GetItemPic(string picMember,string title)
		{
			if (picMember.Trim()!="")
			{
				return "<img src="+picMember+" border=0 alt="+title+">";
			}
			else
			{
				// With no picture it uses the fixed images/items.gif.
				return "<img src=images/items.gif border=0>";
			}
		}
		//查询
		private void btnSearch_Click(object sender, System.EventArgs e)
		{
			string url="";
		    if (Request.QueryString["MemberID"]!=null)
              url="&MemberID="+Request.QueryString["MemberID"].ToString();
			//定义查询日期条件
			dateFrom = txtDateFrom.Text;
			dateTo = txtDateTo.Text;
			// Page_Load reads these query values only on a non-postback load, so the redirect is
			// what applies the new dates.
			Response.Write(WebUtils.Redirect("SubAchievements.aspx?DateFrom="+dateFrom+"&DateTo="+dateTo+url));
		}
		//获得下级所有代理（不包括自己，一级下级）
		public string GetTotalSubAgent()
		{
			String TotalSubAgent = "0";
			AgentDB ali=new AgentDB();
			// Resolves the member's AgentID first, then counts by that id.
			TotalSubAgent = ali.GetTotalSubAgent(ali.GetAgentValues(int.Parse(Request.QueryString["MemberID"].ToString()),"AgentID"));
			return TotalSubAgent;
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
			this.Load += new System.EventHandler(this.Page_Load);
			this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
		}
		#endregion
	}
}
