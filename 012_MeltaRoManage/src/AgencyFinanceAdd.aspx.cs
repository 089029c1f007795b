/*
 * Works out agency members' commissions over a date range and records them as settled. On a first
 * GET with DateFrom and DateTo in the query string, it fills the date boxes and binds the
 * per-member grid. It also builds the summary HTML in info. Without those dates, only the start
 * date is defaulted, from the end of the last settled period. The search button just redirects
 * back with the dates, so the grid is always built on a fresh GET. Saving rechecks the range, then
 * for each row updates the member's finance and adds a settlement record.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Common;
using MeltaRo.Utility;


namespace MeltaRo.Manage
{
	/// <summary>
	/// AgencyFinanceAdd 的摘要说明。
	/// </summary>
	public class AgencyFinanceAdd : AdminBase
	{
		protected System.Web.UI.WebControls.TextBox txtFinance;
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.Label lbTitle;
		protected System.Web.UI.WebControls.TextBox txtDateFrom;
		protected System.Web.UI.WebControls.TextBox txtDateTo;
		protected System.Web.UI.WebControls.Button btnSearch;
		protected System.Web.UI.WebControls.DataGrid dgAgencyFinance;
		protected System.Web.UI.WebControls.Button btnSave;
		private MemberDB memberDB = new MemberDB();
		private AgencyFinanceDB agencyFinanceDB=new AgencyFinanceDB();
		private OrderDB orderDB=new OrderDB();
		public string storeNo="";
		public string dateFrom="";
		public string dateTo="";
		/// <summary>
		/// BindAgencyFinance fills memberCount and financeCount, so they hold real values only
		/// after it has run in the same request.
		/// </summary>
		public int memberCount=0;
		public decimal financeCount=0;
		public string info="";

		protected void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面

			if (!HaveAgent(Request.Url.ToString()))
				{
					// When HaveAgent rejects the current URL, an alert and a redirect script are
					// written and the rest of the load is skipped.
					string _url = "right.aspx";
					Response.Write(Utils.ShowMsg("未授权！"));
					Response.Write(Utils.Redirect(_url));
					return;
				}
			storeNo=Request.QueryString["StoreID"];

			if(!IsPostBack)
			{
				// Both dates must be present and non-empty. Otherwise the grid and save button
				// keep their declared visibility and only the start box is defaulted.
				if(Request.QueryString["DateFrom"]!=null && Request.QueryString["DateFrom"]!="" && Request.QueryString["DateTo"]!=null && Request.QueryString["DateTo"]!="")
				{
					txtDateFrom.Text=Request.QueryString["DateFrom"];
					txtDateTo.Text=Request.QueryString["DateTo"];				
				
					dgAgencyFinance.Visible=true;
					btnSave.Visible=true;
					// Must run before info is built, because it is what fills memberCount and
					// financeCount.
					BindAgencyFinance();
					info="<span style='height:20px;padding-top:5px;'>共有 <font color='blue'>"+memberCount.ToString()+"</font> 个经销商需要结算提成, 结算金额为 <font color='blue'>"+financeCount.ToString()+"</font> 元, 有 <font color='red'>"+GetNon_Payment().ToString()+"</font> 个未付款的订单</span>";
				}
				else
				{
					if(GetLastPeriodNum()=="")
					{
						// With no settled period yet, this takes the first day of the current
						// month and steps back one month, giving the first day of the previous
						// month.
						txtDateFrom.Text=DateTime.Parse(DateTime.Now.ToString("yyyy-MM-01")).AddMonths(-1).ToString("yyyy-MM-dd");
					}
					else
					{
						// Starts the day after the last settled end date, so a new range does not
						// overlap the one already settled.
						txtDateFrom.Text=DateTime.Parse(GetLastPeriodNum()).AddDays(1).ToString("yyyy-MM-dd");
					}
				}
			}
			else
			{
				// On postback, both boxes must parse as dates before any click handler runs.
				// Response.End stops the request after the alert and the redirect.
				try
				{
					Convert.ToDateTime(txtDateFrom.Text);
					Convert.ToDateTime(txtDateTo.Text);
				}
				catch
				{
					Response.Write(Utils.ShowMsg("日期格式输入有误！"));
					Response.Write(Utils.Redirect("AgencyFinanceAdd.aspx"));
					Response.End();
				}
			}
		}
		
		/// <summary>
		/// 获得最后一个结算提成月份的截止日期
		/// </summary>
		/// <returns></returns>
		private string GetLastPeriodNum()
		{
			// An empty string means nothing has been settled yet, which is what every caller here
			// tests for before parsing the value as a date.
			string _lastPeriodNum=agencyFinanceDB.GetLastPeriodNum();
			return _lastPeriodNum;
		}

		/// <summary>
		/// 获得未付款的订单数量
		/// </summary>
		/// <returns></returns>
		private int GetNon_Payment()
		{
			int _Non_Payment=0;
			dateFrom=txtDateFrom.Text;
			dateTo=txtDateTo.Text;
			// The time suffixes cover whole days: from 00:00:00 of the start day to 23:59:59 of
			// the end day.
			_Non_Payment=orderDB.GetNon_Payment(dateFrom+ " 00:00:00",dateTo+ " 23:59:59");
			return _Non_Payment;
		}

		/// <summary>
		/// 获得财务统计表
		/// </summary>
		/// <returns></returns>
		private DataTable GetAgencyFinance()
		{
			dateFrom=txtDateFrom.Text;
			dateTo=txtDateTo.Text;
			DataTable orderTable=new DataTable();
			DataTable orderTable2=new DataTable();
			DataTable orderTable3=new DataTable();

			// Makes the same range query three times, with third argument 3, 2 and 1, passing the
			// Agent application setting each time.
			orderTable=orderDB.GetAgencyOrdersTable(dateFrom+ " 00:00:00",dateTo+ " 23:59:59",3,System.Configuration.ConfigurationSettings.AppSettings["Agent"].ToString());
			orderTable2=orderDB.GetAgencyOrdersTable(dateFrom+ " 00:00:00",dateTo+ " 23:59:59",2,System.Configuration.ConfigurationSettings.AppSettings["Agent"].ToString());
			orderTable3=orderDB.GetAgencyOrdersTable(dateFrom+ " 00:00:00",dateTo+ " 23:59:59",1,System.Configuration.ConfigurationSettings.AppSettings["Agent"].ToString());
			// Clone copies only the schema. Rows are then appended in the order of the tables for
			// 1, 2 and 3, which is the order the grid shows.
			DataTable mergeTable=orderTable3.Clone();
			// One buffer is reused for every row. Rows.Add builds a new row from its values each
			// time, and CopyTo requires each source to have no more columns than the merged table.
			object[] orderObj = new object[mergeTable.Columns.Count];
			for (int i = 0; i < orderTable3.Rows.Count; i++) 
                {
                    orderTable3.Rows[i].ItemArray.CopyTo(orderObj, 0);
                    mergeTable.Rows.Add(orderObj);
                }
			for (int i = 0; i < orderTable2.Rows.Count; i++) 
			{
				orderTable2.Rows[i].ItemArray.CopyTo(orderObj, 0);
				mergeTable.Rows.Add(orderObj);
			}
			for (int i = 0; i < orderTable.Rows.Count; i++) 
			{
				orderTable.Rows[i].ItemArray.CopyTo(orderObj, 0);
				mergeTable.Rows.Add(orderObj);
			}

			return mergeTable;
		}

		
		/// <summary>
		/// 绑定DataGrid
		/// </summary>
		private void BindAgencyFinance()
		{
			
			DataTable dt=GetAgencyFinance();
			dgAgencyFinance.DataSource=dt;
			dgAgencyFinance.DataBind();
			// Reads dt.Rows by grid item index, so it expects one grid item per table row in the
			// same order.
			for(int i = 0;i<dgAgencyFinance.Items.Count;i++)
			{                
				dgAgencyFinance.Items[i].Attributes.Add("onMouseOver","style.backgroundColor='#EDF6FF'"); 
				dgAgencyFinance.Items[i].Attributes.Add("onMouseOut","style.backgroundColor='#ffffff'");
				financeCount+=decimal.Parse(dt.Rows[i]["finance"].ToString());
			}
			// The member count is simply the number of grid rows, one per member row returned.
			memberCount=dgAgencyFinance.Items.Count;
		}

		/// <summary>
		/// 得到会员名
		/// </summary>
		/// <param name="memberID"></param>
		/// <returns></returns>
		public string GetMemberName(int memberID)
		{
			// Uses the static MemberDB lookup, not the memberDB instance field.
			return MemberDB.GetMemberNameByMemberID(memberID);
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

		protected void btnSave_Click(object sender, System.EventArgs e)
		{
			dateFrom=txtDateFrom.Text.Trim();
			dateTo=txtDateTo.Text.Trim();

			if(dateFrom=="" || dateTo=="")
			{
				Response.Write(Utils.ShowMsg("日期填写错误"));
				Response.Write(Utils.Redirect("AgencyFinanceAdd.aspx?DateFrom="+dateFrom+"&dateTo="+dateTo));
				return;
			}
			// Compares against today's midnight, so an end date of today or later is rejected.
			// Only past days can be settled.
			if(DateTime.Parse(txtDateTo.Text)>=DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd")))
			{
				Response.Write(Utils.ShowMsg("只能结算当天以前的提成"));
				Response.Write(Utils.Redirect("AgencyFinanceAdd.aspx?DateFrom="+dateFrom+"&dateTo="+dateTo));
				return;
			}
			// If the last settled period ended on day N, the start date must be N+1 or later.
			if(GetLastPeriodNum()!="")
			{
				DateTime dt=DateTime.Parse(GetLastPeriodNum());
				if(DateTime.Parse(dateFrom)<=dt)
				{
					Response.Write(Utils.ShowMsg("请重新填写起始时间！此时间段内存在已经结算的提成"));
					Response.Write(Utils.Redirect("AgencyFinanceAdd.aspx?DateFrom="+dateFrom+"&dateTo="+dateTo));
					return;
				}
			}
			// Recomputes the rows from the database rather than reading the grid, so the amounts
			// saved match the range typed at save time.
			DataTable dt2=GetAgencyFinance();
			if(dt2.Rows.Count==0)
			{
				Response.Write(Utils.ShowMsg("无须结算"));
				Response.Write(Utils.Redirect("AgencyFinanceAdd.aspx?DateFrom="+dateFrom+"&dateTo="+dateTo));
			}
			int result=0;
			for(int i=0;i<dt2.Rows.Count;i++)
			{
				// memberID, finance and agentlevelrate are parsed from text. A null or non-numeric
				// value throws.
				int memberID=int.Parse(dt2.Rows[i]["memberID"].ToString());
				decimal finance=decimal.Parse(dt2.Rows[i]["finance"].ToString());
				// The stored rate is a fraction: a column value of 5 becomes 0.05.
				decimal agentLevelRate=decimal.Parse(dt2.Rows[i]["agentlevelrate"].ToString())/100;
				memberDB.UpdateMemberFinance(memberID,finance);
				// The period key is the end date as yyyyMMdd. The balance recorded is the member's
				// Finance read after UpdateMemberFinance has run for that row.
				result=agencyFinanceDB.AddAgencyFinance(DateTime.Parse(txtDateTo.Text).ToString("yyyyMMdd"),DateTime.Parse(txtDateFrom.Text.Trim()),DateTime.Parse(txtDateTo.Text.Trim()),memberID,finance,agentLevelRate,memberDB.GetMemberDetails(memberID).Finance,DateTime.Now,"结算提成");
			}

			// result holds only the return of the last AddAgencyFinance call. The success message
			// and the move to AgencyFinance.aspx depend on it.
			if (result>0)
			{
				Response.Write(Utils.ShowMsg("结算成功！"));
				Response.Write(Utils.Redirect("AgencyFinance.aspx"));
			}
		}

		protected void btnSearch_Click(object sender, System.EventArgs e)
		{
			dateFrom=txtDateFrom.Text;
			dateTo=txtDateTo.Text;
			// Only redirects, so the next request takes the GET branch of Page_Load that binds the
			// grid.
			Response.Write(Utils.Redirect("AgencyFinanceAdd.aspx?DateFrom="+dateFrom+"&DateTo="+dateTo));
		}
	}
}
