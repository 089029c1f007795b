/*
 * Shows an agent's dashboard: the agent's orders within a date range, plus totals and member
 * counts. It runs only when WebUtils.Agent accepts the request URL; otherwise a redirect script to
 * Default.aspx is written. Login is required when the OrderByMember setting is "1" or cannot be
 * read. The agent number comes from the MemberID query value if present, else from the current
 * user. The date range lives in two text boxes. The search button redirects with DateFrom/DateTo
 * in the query string, which Page_Load copies back into the text boxes. The public helpers compute
 * totals over the text-box range, the previous month or the current month.
 */
namespace MeltaRo.WebUI
{
	using System;
	using System.Configuration;
	using System.Data;
	using System.Data.SqlClient;
	using MeltaRo.Utility;

	/// <summary>
	///		MyAgent 的摘要说明。
	/// </summary>
	public class MyAgent : System.Web.UI.Page
	{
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

		public MeltaRo.Utility.ConfigDetails config = new ConfigDetails();
		/// <summary>
		/// Replaced with WebUtils.CurrentUser whenever someone is signed in; otherwise it stays an
		/// empty MemberDetails.
		/// </summary>
		public MeltaRo.Utility.MemberDetails user  = new MemberDetails();

		private void Page_Load(object sender, System.EventArgs e)
		{		
			ConfigDB configDB = new ConfigDB();	
			this.config = configDB.GetSystemConfig();
			
			// The check uses the full request URL. The redirect is only a written script, so the
			// else branch is what keeps the rest of the page from running.
			if(!WebUtils.Agent(Request.Url.ToString()))
			{
				string path = "/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "Default.aspx";
				Response.Write(WebUtils.Redirect(path));
			}
			else
			{
				try
				{
					// If the setting is missing, ToString throws and the catch below applies the
					// same login rule. Anonymous access is therefore allowed only when the setting
					// exists and is not "1".
					if(System.Configuration.ConfigurationSettings.AppSettings["OrderByMember"].ToString() == "1")
					{
						if(WebUtils.CurrentUser == null)
						{
							string turl = "Login.aspx?ReturnUrl=/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] +"MyAgent.aspx";
							Response.Redirect(turl);
							return;
						}
					}
				}
				catch
				{
					if(WebUtils.CurrentUser == null)
					{
						string url = "Login.aspx?ReturnUrl=/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] +"MyAgent.aspx";
						Response.Redirect(url);
						return;
					}
				}

	
				if(WebUtils.CurrentUser != null )
				{
					user = WebUtils.CurrentUser;
				
					// A user named "anonymous" counts as not signed in and is sent to
					// index.<config.html> when that value is set, else to default.aspx.
					if(WebUtils.CurrentUser.Name == "anonymous" )
					{
						string jumpUrl = "default.aspx";
						if(config.html !="")
							jumpUrl = "index." + config.html;
						Response.Write(GetResourceString("MsgPleaseSignInFirst"));
						Response.Write(WebUtils.Redirect("/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + jumpUrl));
					}
				}

				if(!IsPostBack)
				{
					BindAttributes();
					try
					{
						if(System.Configuration.ConfigurationSettings.AppSettings["OrderByMember"].ToString() == "1")
						{
							BindAgentOrderList();
						}
						else if(WebUtils.CurrentUser != null) 
							BindAgentOrderList();
					}
					catch
					{
						BindAgentOrderList();
					}

					// Dates from the query string, put there by btnSearch_Click, take priority.
					// Otherwise the range runs from the first of the current month to today:
					// formatting with "yyyy-MM-01" and parsing back gives the 1st, and
					// AddMonths(0) leaves it unchanged.
					if(Request.QueryString["DateFrom"] != null && Request.QueryString["DateFrom"] != "" && Request.QueryString["DateTo"] != null && Request.QueryString["DateTo"] != "")
					{
						txtDateFrom.Text = Request.QueryString["DateFrom"];
						txtDateTo.Text = Request.QueryString["DateTo"];
					}
					else
					{
						txtDateFrom.Text = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-01")).AddMonths(0).ToString("yyyy-MM-dd");
						txtDateTo.Text = DateTime.Now.ToString("yyyy-MM-dd");
					}
				}
				// This runs on every request. Both text-box dates must parse before the grid is
				// bound with them; on failure the range resets to the current month, the grid is
				// bound again and an alert is shown.
				try
				{
					Convert.ToDateTime(txtDateFrom.Text);
					Convert.ToDateTime(txtDateTo.Text);
					BindAgentOrderList();
				}
				catch
				{
					txtDateFrom.Text = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-01")).AddMonths(0).ToString("yyyy-MM-dd");
					txtDateTo.Text = DateTime.Now.ToString("yyyy-MM-dd");
					BindAgentOrderList();
					Response.Write(WebUtils.ShowMsg("日期格式输入有误！"));
				}
			}
		}

		// 绑定菜单项
		private void BindAttributes()
		{
			// Header texts are set by column index, so the grid must have at least six columns in
			// this order.
			dgOrderList.Columns[0].HeaderText = GetResourceString("OrderNo");
			dgOrderList.Columns[1].HeaderText = GetResourceString("OrderTime");
			dgOrderList.Columns[2].HeaderText = GetResourceString("TotalPrice");
			dgOrderList.Columns[3].HeaderText = GetResourceString("TotalPay");
			dgOrderList.Columns[4].HeaderText = GetResourceString("OrderStatus");
			dgOrderList.Columns[5].HeaderText = GetResourceString("Handle");
		}

		
		//绑定会员订单列表
		private void BindAgentOrderList()
		{		
			OrderDB orderDB = new OrderDB();
			// The public dateFrom/dateTo fields are refreshed here. Adding 00:00:00 and 23:59:59
			// makes both end days count in full.
			dateFrom=txtDateFrom.Text;
			dateTo=txtDateTo.Text;
			DataTable dt = orderDB.GetAgentOrdersTable(GetAgentNoByMemberID(),dateFrom + " 00:00:00",dateTo + " 23:59:59");

			this.dgOrderList.DataSource = dt;
			this.dgOrderList.DataBind();
		}
		
		public string GetTotalMoney(string time)
		{
			// time "" uses the text-box range, "PreMonth" the whole previous calendar month and
			// "ThisMonth" the 1st to today. Any other value returns "0" without a query. For a day
			// in March, PreMonth runs from 1 February (the 1st minus one month) to the last day of
			// February (the 1st minus one day).
			string totalMoney = "0";
			OrderDB orderDB = new OrderDB();
			if(time=="")
			{
				dateFrom=txtDateFrom.Text;
				dateTo=txtDateTo.Text;
				totalMoney = orderDB.GetTotalMoney(GetAgentNoByMemberID(),dateFrom + " 00:00:00",dateTo + " 23:59:59");
			}

			if(time=="PreMonth")
			{
				string sellDate = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-01")).AddMonths(-1).ToString("yyyy-MM-dd");
				string sellDate2 = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-01")).AddDays(-1).ToString("yyyy-MM-dd");
				totalMoney = orderDB.GetTotalMoney(GetAgentNoByMemberID(),sellDate + " 00:00:00",sellDate2 + " 23:59:59");
			}

			if(time=="ThisMonth")
			{
				string sellDate = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-01")).AddMonths(0).ToString("yyyy-MM-dd");
				string sellDate2 = DateTime.Now.ToString("yyyy-MM-dd");
				totalMoney = orderDB.GetTotalMoney(GetAgentNoByMemberID(),sellDate + " 00:00:00",sellDate2 + " 23:59:59");
			}

			return totalMoney;
		}

		public string GetTotalOrdersSum(string time)
		{
			// Takes the same three time values and ranges as GetTotalMoney, but queries the order
			// total instead.
			string totalPrice="0";
			OrderDB orderDB = new OrderDB();

			if(time=="")
			{
				dateFrom=txtDateFrom.Text;
				dateTo=txtDateTo.Text;
				totalPrice = orderDB.GetTotalOrdersSum(GetAgentNoByMemberID(),dateFrom + " 00:00:00",dateTo + " 23:59:59");
			}

			if(time=="PreMonth")
			{
				string sellDate = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-01")).AddMonths(-1).ToString("yyyy-MM-dd");
				string sellDate2 = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-01")).AddDays(-1).ToString("yyyy-MM-dd");
				totalPrice = orderDB.GetTotalOrdersSum(GetAgentNoByMemberID(),sellDate + " 00:00:00",sellDate2 + " 23:59:59");
			}
			
			if(time=="ThisMonth")
			{
				string sellDate = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-01")).AddMonths(0).ToString("yyyy-MM-dd");
				string sellDate2 = DateTime.Now.ToString("yyyy-MM-dd");
				totalPrice = orderDB.GetTotalOrdersSum(GetAgentNoByMemberID(),sellDate + " 00:00:00",sellDate2 + " 23:59:59");
			}
			
			return totalPrice;
		}

		public string GetTotalMemberSum()
		{
			string memberNumber = "0";
			MemberDB memberDB = new MemberDB();

			// Counts the members linked to the resolved agent number.
			memberNumber = memberDB.GetTotalMemberSum(GetAgentNoByMemberID());

			return memberNumber;
		}

		public string GetAgentNoByMemberID()
		{
			AgentDB agentDB = new AgentDB();
			// A MemberID in the query string overrides the current user; int.Parse throws if it is
			// not numeric.
			if(Request.QueryString["MemberID"] != null)
			{
				return agentDB.GetAgentNoByMemberID(int.Parse(Request.QueryString["MemberID"]));
			}
			else
			{
				return agentDB.GetAgentNoByMemberID(WebUtils.CurrentUser.MemberID);
			}
		}

		private string GetAgentUrl()
		{
			AgentDB agentDB = new AgentDB();
			if(Request.QueryString["MemberID"] != null)
			{
				// Reads the agent's "Url" value, using the same MemberID precedence as
				// GetAgentNoByMemberID.
				return agentDB.GetAgentValues(int.Parse(Request.QueryString["MemberID"]),"Url");			
			}
			else
			{
				return agentDB.GetAgentValues(WebUtils.CurrentUser.MemberID,"Url");			
			}
		}
		public string GetMyAgentLink()
		{
			string jumpUrl = GetAgentUrl();
			// With agent number N and URL U this gives host + "Jump.aspx?code=N&url=U"; the &url
			// part is left out when the URL is empty.
			return WebUtils.GetHost() + "Jump.aspx?code="+GetAgentNoByMemberID() + (jumpUrl != ""? "&url=" + jumpUrl:"");
		}
	

		#region 封装获取资源文件
		public string GetResourceString(string str)
		{
			return WebUtils.GetString(str);
		}
		#endregion

		#region 绑定框架边框修饰类
		public string GetFrameCss(string cssMember,string defaultCss)
		{
			// A blank or whitespace-only member CSS falls back to the default class.
			return (cssMember.Trim() == ""?defaultCss:cssMember);
		}
		#endregion

		#region 绑定框架标题内置图片
		public string GetTitlePic(string picMember, string title)
		{
			// A blank picture gives a span with the title text; otherwise it gives an img tag with
			// the title as alt text.
			return (picMember.Trim() == "" ? "<span class=tt>" + title + "</span>":"<img src="+ picMember +" border=0 alt="+ title+ ">");
		}
		#endregion
		
		#region 获取配送方式名称
		public string GetShippingName(string shippingID)
		{
			ShippingDB shippingDB = new ShippingDB();
			return shippingDB.GetShippingDetails(int.Parse(shippingID)).Name;
		}
		#endregion

		#region 获取支付方式名称
		public string GetPaymentName(string paymentID)
		{
			PaymentDB paymentDB = new PaymentDB();
			return paymentDB.GetPaymentDetails(int.Parse(paymentID)).Name;
		}
		#endregion

		#region 计算出余款
		public string GetPay(string total,string advance)
		{
			// The remaining amount is total minus advance with two decimals: "100" and "30.5" give
			// "69.50". Parsing and formatting follow the current culture.
			return String.Format("{0:f}",decimal.Parse(total) - decimal.Parse(advance));
		}
		#endregion

		#region 获取订单流程状态
		public string GetStatus(string orderID)
		{
			OrderDB orderDB = new OrderDB();
			OrderDetails orderDetails = orderDB.GetOrderDetails(int.Parse(orderID));
			string status = "";
			// The four bracketed flags are appended in order: confirmed, paid, shipped, finished.
			// Paid and shipped count when their status is above zero.
			status += (orderDetails.IsConfirmed == true? "[" + GetResourceString("OrderConfirmed") + "]":"[" + GetResourceString("OrderNotConfirmed") + "]"); 
			status += (orderDetails.PayStatus > 0 ? "[" + GetResourceString("OrderPayed") + "]":"[" + GetResourceString("OrderNotPayed") + "]");
			status += (orderDetails.ShippingStatus > 0 ? "[" + GetResourceString("OrderShipped") + "]":"[" + GetResourceString("OrderNotShipped") + "]");
			status += (orderDetails.IsFinished == true? "[" + GetResourceString("OrderFinished") + "]":"[" + GetResourceString("OrderNotFinished") + "]");
			// A cancelled order shows only the cancelled flag, replacing the four flags built
			// above.
			if(orderDetails.IsCancelled == true) 
				status = "[" + GetResourceString("OrderCancelled") + "]";
			return status;
		}
		#endregion

		#region 获取反馈信息
		public string GetFeedback()
		{			
			try
			{
				string table = "<table>";
				OrderReviewDB orderReviewDB = new OrderReviewDB();
				SqlDataReader sqlDataReader = orderReviewDB.GetOrderReviewsReply(WebUtils.CurrentUser.MemberID);
				while(sqlDataReader.Read())
				{
					// Reader column 1 is the order number used in the link, and column 3 is the
					// HTML-encoded reply text.
					table += "<tr><td>○<a href='OrderFeedback.aspx?OrderID=" + sqlDataReader[1] +"'>"+ Server.HtmlEncode(sqlDataReader[3].ToString()) + " (" + GetResourceString("OrderNo") +":"+ sqlDataReader[1]+")</a></td></tr>";
				}
				sqlDataReader.Close();
				table += "<tr><td align=right><a href='OrderFeedback.aspx'>"+GetResourceString("More")+"</a></td></tr></table>";
				return table;
			}
			catch
			{
				// Any exception, including no signed-in user, yields an empty string instead of a
				// table.
				return "";
			}
		}
		#endregion

		#region 商品图片处理
		public string GetItemPic(string picMember, string title)
		{
			// Items without a picture get the default images/items.gif.
			return (picMember.Trim() == "" ? "<img src=images/items.gif border=0>":"<img src="+ picMember +" border=0 alt="+ title+ ">");
		}
		#endregion

		private void btnSearch_Click(object sender, System.EventArgs e)
		{
			string strMID = "";
			if(Request.QueryString["MemberID"] != null)
			{
				// Passes MemberID along so the redirected page still shows the same agent.
				strMID="&MemberID=" +Request.QueryString["MemberID"].ToString();
			}
			dateFrom=txtDateFrom.Text;
			dateTo=txtDateTo.Text;
			
			// The redirect puts the dates into the query string; the next request copies them into
			// the text boxes in Page_Load.
			Response.Write(
				WebUtils.Redirect(
				"/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "MyAgent.aspx?DateFrom="+dateFrom+"&DateTo="+dateTo + strMID )
				);
		}
		protected System.Web.UI.WebControls.DataGrid dgOrderList;
		protected System.Web.UI.WebControls.DropDownList ddlID;
		protected System.Web.UI.WebControls.TextBox txtContent;
		protected System.Web.UI.WebControls.Button btnSent;
		protected System.Web.UI.WebControls.LinkButton lbtnAgent;
		protected System.Web.UI.WebControls.TextBox txtDateFrom;
		protected System.Web.UI.WebControls.TextBox txtDateTo;
		protected System.Web.UI.WebControls.Button btnSearch;
		/// <summary>
		/// Rewritten from the text boxes whenever the order list or a range total is computed.
		/// </summary>
		public string dateFrom = "";
		public string dateTo = "";

	}
}
