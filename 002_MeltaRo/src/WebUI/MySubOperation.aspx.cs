/*
 * Shows the orders placed under the signed-in member's agent account for a date range, together
 * with totals that the page markup calls for during data binding. Page_Load loads the system
 * config, checks the channel with WebUtils.Agent, and enforces sign-in according to the
 * OrderByMember setting. On the first request it sets the grid headers and fills the date boxes
 * from the query string or a default range. On every request it then checks the dates and rebinds
 * the grid. The search button redirects back to this page with the dates in the query string, so
 * the next first-time load restores them.
 */
using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Text;
using MeltaRo.Utility;
namespace MeltaRo.WebUI
{
	/// <summary>
	/// MySubOperation 的摘要说明。
	/// </summary>
	public class MySubOperation : System.Web.UI.Page
	{
		/// <summary>
		/// Replaced in Page_Load by the stored system config; its html value chooses the home page
		/// that anonymous users are sent to.
		/// </summary>
		public MeltaRo.Utility.ConfigDetails config=new ConfigDetails();
		public MeltaRo.Utility.MemberDetails user=new MemberDetails();
		/// <summary>
		/// Hold the last date texts used for a query; each bind or total call overwrites them from
		/// the text boxes.
		/// </summary>
		public string dateFrom="";
		public string dateTo="";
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
			//获取当前频道配置
			MeltaRo.Utility.ConfigDB configDB=new MeltaRo.Utility.ConfigDB();
			// Loaded before any redirect so that config.html is ready for the anonymous-user
			// branch.
			config=configDB.GetSystemConfig();

			// When WebUtils.Agent rejects the request URL, a redirect script to the shop's
			// Default.aspx is written and processing stops.
			if (!WebUtils.Agent(Request.Url.ToString()))
			{	
				//频道停用
				string url="/"+ConfigurationSettings.AppSettings["ShopFolder"]+"Default.aspx";
				Response.Write(WebUtils.Redirect(url));
				return;
			}
			// ToString() throws when the OrderByMember key is absent, and the catch then still
			// demands a signed-in user. Sign-in is therefore only optional when the key holds some
			// value other than "1".
			try
			{
				//检验用户是否已经有合法身份登录
				if(System.Configuration.ConfigurationSettings.AppSettings["OrderByMember"].ToString()=="1" && WebUtils.CurrentUser== null)
				{
					string url="Login.aspx?ReturnUrl=/"+ConfigurationSettings.AppSettings["ShopFolder"]+"MySubOperation.aspx";
					Response.Redirect(url);
					return;
				}
			}
			catch 
			{
				if(WebUtils.CurrentUser == null)  //取值为空时
				{
					string url="Login.aspx?ReturnUrl=/"+ConfigurationSettings.AppSettings["ShopFolder"]+"MySubOperation.aspx";
					Response.Redirect(url);
					return;
				}

			}
					
			if(WebUtils.CurrentUser != null)
			{
				user=WebUtils.CurrentUser;
				// For a member named anonymous the target is default.aspx, or "index."+config.html
				// when html is set, so "htm" gives index.htm.
				if(WebUtils.CurrentUser.Name=="anonymous")
				{
					string myurl="default.aspx";
					if(config.html!="")myurl="index."+config.html;
					Response.Write(GetResourceString("MsgPleaseSignInFirst"));
					Response.Write(WebUtils.Redirect("/"+ConfigurationSettings.AppSettings["ShopFolder"]+myurl));
				}
			}
			if (!IsPostBack)
			{
				//绑定界面文字
				BindAttributes();

				//绑定订单列表
				try
				{
					// With OrderByMember "1" the grid binds unconditionally because sign-in was
					// enforced above; otherwise it binds only for a signed-in user.
					if(System.Configuration.ConfigurationSettings.AppSettings["OrderByMember"].ToString()=="1")
						BindAgentOrderList();
					else if(WebUtils.CurrentUser != null)
						BindAgentOrderList();
				}
				catch
				{
					BindAgentOrderList();
				}

				// Both dates must be present and non-empty; otherwise the default range is used.
				if (Request.QueryString["DateFrom"] != null&&Request.QueryString["DateFrom"]!="" && Request.QueryString["DateTo"] != null&&Request.QueryString["DateTo"]!="")
				{
					txtDateFrom.Text=Request.QueryString["DateFrom"];
					txtDateTo.Text=Request.QueryString["DateTo"];
				}
				else
				{
					// Formatting today as year-month-01 and parsing it back gives the first day of
					// the current month. AddMonths(0) leaves that value unchanged.
					txtDateFrom.Text=DateTime.Parse(DateTime.Now.ToString("yyyy-MM-01")).AddMonths(0).ToString("yyyy-MM-dd");
					txtDateTo.Text=DateTime.Now.ToString("yyyy-MM-dd");
				}
			}
			// Runs on postbacks too. Convert.ToDateTime throws on unparsable text, which moves
			// control to the catch. This rebind uses the date boxes after they have been filled.
			try
			{
				Convert.ToDateTime(txtDateFrom.Text);
				Convert.ToDateTime(txtDateTo.Text);

				//绑定订单列表
				if(WebUtils.CurrentUser != null)
					BindAgentOrderList();
			}
			catch
			{
				// Resets the range to the default, rebinds, and shows a message through
				// WebUtils.ShowMsg.
				txtDateFrom.Text=DateTime.Parse(DateTime.Now.ToString("yyyy-MM-01")).AddMonths(0).ToString("yyyy-MM-dd");
				txtDateTo.Text=DateTime.Now.ToString("yyyy-MM-dd");
				//绑定订单列表
				if(WebUtils.CurrentUser != null)
					BindAgentOrderList();
				Response.Write(WebUtils.ShowMsg("日期格式输入有误！"));
			}
		}
		//将界面文字绑定到WebForm中
		private void BindAttributes()
		{
			// The indices assume the grid markup defines at least seven columns in this order.
			dgOrderList.Columns[0].HeaderText=GetResourceString("OrderNo");
			dgOrderList.Columns[1].HeaderText=GetResourceString("OrderTime");
			dgOrderList.Columns[2].HeaderText=GetResourceString("TotalPrice");
			dgOrderList.Columns[3].HeaderText=GetResourceString("TotalPay");
			dgOrderList.Columns[4].HeaderText=GetResourceString("AgentNo");
			dgOrderList.Columns[5].HeaderText=GetResourceString("OrderStatus");
			dgOrderList.Columns[6].HeaderText=GetResourceString("Handle");
		}
		private void BindAgentOrderList()
		{
			MeltaRo.Utility.OrderDB order=new MeltaRo.Utility.OrderDB();
			dateFrom=txtDateFrom.Text;
			dateTo=txtDateTo.Text;
			// The times appended to the dates make the range cover both whole end days.
			DataTable table=order.GetSubAgentOrdersTable(WebUtils.CurrentUser.MemberID,dateFrom+" 00:00:00",dateTo+" 23:59:59");
			dgOrderList.DataSource=table;
			dgOrderList.DataBind();
		}
		//获取订单总额
		public string GetSubTotalMoney(string time)
		{
			// An empty time uses the text-box range, "PreMonth" the previous calendar month, and
			// "ThisMonth" the 1st of this month to today. Any other value returns "0".
			string sum="0";
			MeltaRo.Utility.OrderDB order=new MeltaRo.Utility.OrderDB();
			if(time=="")
			{
				dateFrom=txtDateFrom.Text;
				dateTo=txtDateTo.Text;
				sum=order.GetSubTotalMoney(WebUtils.CurrentUser.MemberID,dateFrom+" 00:00:00",dateTo+" 23:59:59");
			}
			if(time=="PreMonth")
			{
				// d1 steps back one month from the 1st of the current month. d2 steps back one day
				// from that same 1st, giving the last day of the previous month, whatever its
				// length.
				string d1=DateTime.Parse(DateTime.Now.ToString("yyyy-MM-01")).AddMonths(-1).ToString("yyyy-MM-dd");
				string d2=DateTime.Parse(DateTime.Now.ToString("yyyy-MM-01")).AddDays(-1).ToString("yyyy-MM-dd");
				sum=order.GetSubTotalMoney(WebUtils.CurrentUser.MemberID,d1+" 00:00:00",d2+" 23:59:59");
			}
			if(time=="ThisMonth")
			{
				string d1=DateTime.Parse(DateTime.Now.ToString("yyyy-MM-01")).AddMonths(0).ToString("yyyy-MM-dd");
				string d2=DateTime.Now.ToString("yyyy-MM-dd");
				sum=order.GetSubTotalMoney(WebUtils.CurrentUser.MemberID,d1+" 00:00:00",d2+" 23:59:59");
			}
			return sum;
		}
		//获取订单总和
		public string GetSubTotalOrdersSum(string time)
		{
			// Chooses its range the same way as GetSubTotalMoney, but asks OrderDB for the order
			// sum instead of the money total.
			string sum="0";
			MeltaRo.Utility.OrderDB order=new MeltaRo.Utility.OrderDB();
			if(time=="")
			{
				dateFrom=txtDateFrom.Text;
				dateTo=txtDateTo.Text;
				sum=order.GetSubTotalOrdersSum(WebUtils.CurrentUser.MemberID,dateFrom+" 00:00:00",dateTo+" 23:59:59");
			}
			if(time=="PreMonth")
			{
				string d1=DateTime.Parse(DateTime.Now.ToString("yyyy-MM-01")).AddMonths(-1).ToString("yyyy-MM-dd");
				string d2=DateTime.Parse(DateTime.Now.ToString("yyyy-MM-01")).AddDays(-1).ToString("yyyy-MM-dd");
				sum=order.GetSubTotalOrdersSum(WebUtils.CurrentUser.MemberID,d1+" 00:00:00",d2+" 23:59:59");
			}
			if(time=="ThisMonth")
			{
				string d1=DateTime.Parse(DateTime.Now.ToString("yyyy-MM-01")).AddMonths(0).ToString("yyyy-MM-dd");
				string d2=DateTime.Now.ToString("yyyy-MM-dd");
				sum=order.GetSubTotalOrdersSum(WebUtils.CurrentUser.MemberID,d1+" 00:00:00",d2+" 23:59:59");
			}
			return sum;
		}

		//根据用户ID取代理点编号
		public string GetAgentNoByMemberID()
		{
			MeltaRo.Utility.AgentDB agent=new MeltaRo.Utility.AgentDB();
			// A MemberID in the query string takes precedence over the current user; int.Parse
			// throws on non-numeric text.
			if(Request.QueryString["MemberID"] != null)
				return agent.GetAgentNoByMemberID(int.Parse(Request.QueryString["MemberID"].ToString()));
			else
				return agent.GetAgentNoByMemberID(WebUtils.CurrentUser.MemberID);
		}
		//////数据操作////////

		//返回资源文件的相应值
		public string GetResourceString(string str)
		{
			// All interface text goes through WebUtils.GetString, so keys must exist in its
			// resources.
			return WebUtils.GetString(str);
		}



		//获取选定的界面框的CSS
		public string GetFrameCss(string cssMember,string defaultCss)
		{
			// A blank or whitespace-only cssMember falls back to defaultCss; a null value throws
			// inside Trim.
			return (cssMember.Trim()=="")?defaultCss:cssMember;
		}

		//获取选定的标题前图片
		public string GetTitlePic(string picMember,string title)
		{
			// picMember and title are concatenated into the HTML exactly as given.
			return (picMember.Trim()!="")?"<img src="+picMember+" border=0 alt="+title+">":"<span class=tt>"+title+"</span>";
		}

		//获取配送方式名称
		public string GetShippingName(string shippingID)
		{
			MeltaRo.Utility.ShippingDB shipping=new MeltaRo.Utility.ShippingDB();
			// Int32.Parse throws on a non-numeric ID; only the Name of the shipping record is
			// returned.
			return shipping.GetShippingDetails(Int32.Parse(shippingID)).Name;
		}

		//获取支付方式名称
		public string GetPaymentName(string paymentID)
		{
			MeltaRo.Utility.PaymentDB payment=new MeltaRo.Utility.PaymentDB();
			return payment.GetPaymentDetails(Int32.Parse(paymentID)).Name;
		}

		//获取待付款
		public string GetPay(string total,string advance)
		{
			// Amount still to pay is total minus advance with format "f", so "100" and "30.5" give
			// "69.50" under a culture that uses a dot.
			return string.Format("{0:f}",decimal.Parse(total)-decimal.Parse(advance));
		}

		//获取订单状态
		public string GetStatus(string orderID)
		{
			MeltaRo.Utility.OrderDB order=new MeltaRo.Utility.OrderDB();
			// Performs one OrderDB lookup per call, and so one per grid row when used in a
			// template.
			MeltaRo.Utility.OrderDetails ord=order.GetOrderDetails(Int32.Parse(orderID));
			string status="";
			status+=(ord.IsConfirmed)?"["+GetResourceString("OrderConfirmed")+"]":"["+GetResourceString("OrderNotConfirmed")+"]";
			status+=(ord.PayStatus>0)?"["+GetResourceString("OrderPayed")+"]":"["+GetResourceString("OrderNotPayed")+"]";
			status+=(ord.ShippingStatus>0)?"["+GetResourceString("OrderShipped")+"]":"["+GetResourceString("OrderNotShipped")+"]";
			status+=(ord.IsFinished)?"["+GetResourceString("OrderFinished")+"]":"["+GetResourceString("OrderNotFinished")+"]";
			// A cancelled order replaces the four combined flags with the cancelled label alone.
			if(ord.IsCancelled)status="["+GetResourceString("OrderCancelled")+"]";

			return status;
		}

		//获取商品图片
		public string GetItemPic(string picMember,string title)
		{
			// Falls back to images/items.gif when no picture is set.
			return (picMember.Trim()!="")?"<img src="+picMember+" border=0 alt="+title+">":"<img src=images/items.gif border=0>";
		}
		#region   查询
		/// <summary>
		/// Redirects instead of binding directly so the dates travel in the URL. Any MemberID is
		/// carried over URL-encoded.
		/// </summary>
		private void btnSearch_Click(object sender, System.EventArgs e)
		{
			string MemberID="";
			if(Request.QueryString["MemberID"] != null)
				MemberID="&MemberID="+HttpUtility.UrlEncode(Request.QueryString["MemberID"].ToString());
			dateFrom=txtDateFrom.Text;
			dateTo=txtDateTo.Text;
			Response.Write(WebUtils.Redirect("/"+ConfigurationSettings.AppSettings["ShopFolder"]+"MySubOperation.aspx?DateFrom="+HttpUtility.UrlEncode(dateFrom)+"&DateTo="+HttpUtility.UrlEncode(dateTo)+MemberID));
		}
		#endregion
		#region Web 窗体设计器生成的代码

		/// <summary>
		/// InitializeComponent attaches the Load and search handlers before base.OnInit runs.
		/// </summary>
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
			this.Load += new EventHandler(this.Page_Load);
			this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);

		}
		#endregion
	}
}
