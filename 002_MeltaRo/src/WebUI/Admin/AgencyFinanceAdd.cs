/*
 * Admin page that settles agent commissions over a date range: it lists what each agent is owed,
 * then credits members and records the settlement. Search never binds directly; it redirects back
 * with DateFrom and DateTo in the query string, and the first-load branch of Page_Load does the
 * binding and builds the summary. Without those dates the start box is pre-filled from the last
 * settled period. Save re-reads the rows from the text boxes, checks the range against today and
 * the last period, and then writes one member update and one settlement record per row.
 * GetAgencyFinance and GetNon_Payment both copy the text boxes into the dateFrom and dateTo fields
 * before querying.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
namespace MeltaRo.WebUI.Admin
{
	/// <summary>
	/// AgencyFinanceAdd 的摘要说明。
	/// </summary>
	public class AgencyFinanceAdd : AdminBase
	{
		/// <summary>
		/// Data-access helpers shared by every handler on the page.
		/// </summary>
		MeltaRo.Utility.MemberDB memberDB=new MeltaRo.Utility.MemberDB();
		MeltaRo.Utility.AgencyFinanceDB agencyFinanceDB=new MeltaRo.Utility.AgencyFinanceDB();
		MeltaRo.Utility.OrderDB orderDB=new MeltaRo.Utility.OrderDB();
		public string storeNo="";
		public string dateFrom="";
		public string dateTo="";
		/// <summary>
		/// memberCount and financeCount are only filled by BindAgencyFinance, so they read zero
		/// until a bind has run in the same request.
		/// </summary>
		public int memberCount=0;
		public decimal financeCount=0;
		/// <summary>
		/// Summary markup built in Page_Load; it stays empty unless both query-string dates were
		/// present.
		/// </summary>
		public string info="";
		protected System.Web.UI.WebControls.Label lbTitle;
		protected System.Web.UI.WebControls.TextBox txtFinance;
		protected System.Web.UI.WebControls.TextBox txtDateFrom;
		protected System.Web.UI.WebControls.TextBox txtDateTo;
		protected System.Web.UI.WebControls.Button btnSave;
		protected System.Web.UI.WebControls.Button btnSearch;
		protected System.Web.UI.WebControls.DataGrid dgAgencyFinance;

		private void Page_Load(object sender, System.EventArgs e)
		{
			// The WebUtils.Agent gate runs on every request; on failure a message and a redirect
			// script are written, and Response.End stops the page so no handler runs.
			if(!WebUtils.Agent(Request.Url.ToString()))
			{
				string url="right.aspx";
				Response.Write(WebUtils.ShowMsg("未授权！"));
				Response.Write(WebUtils.Redirect(url));
				Response.End();
			}
			else
			{
				storeNo=Request.QueryString["StoreID"];
		
				if(!IsPostBack)
				{

					// Both dates must be present and non-empty before the grid and the Save button
					// are shown and bound.
					if(Request.QueryString["DateFrom"]!=null && Request.QueryString["DateFrom"]!="" && Request.QueryString["DateTo"]!=null && Request.QueryString["DateTo"]!="")
					{
						txtDateFrom.Text=Request.QueryString["DateFrom"];
						txtDateTo.Text=Request.QueryString["DateTo"];
						dgAgencyFinance.Visible=true;
						btnSave.Visible=true;
						BindAgencyFinance();
						// This must follow BindAgencyFinance, because the counts it prints are set
						// during binding; GetNon_Payment reads the text boxes that were just
						// filled from the query string.
						info="<span style='height:20px;padding-top:5px;'>共有 <font color='blue'>"+memberCount+"</font> 个代理需要结算提成, 结算金额为 <font color='blue'>"+financeCount+"</font> 元, 有 <font color='red'>"+GetNon_Payment()+"</font> 个未付款的订单</span>";
					}
					else
					{
						// With no settled period, the start is the first day of the previous
						// month: a day in March formats to the first of March, and AddMonths(-1)
						// gives the first of February. Otherwise the start is the day after the
						// last period.
						if(GetLastPeriodNum()=="")
							txtDateFrom.Text=DateTime.Parse(DateTime.Now.ToString("yyyy-MM-01")).AddMonths(-1).ToString("yyyy-MM-dd");
						else
							txtDateFrom.Text=DateTime.Parse(GetLastPeriodNum()).AddDays(1).ToString("yyyy-MM-dd");
					}
				}
				else
				{
					// Load runs before the click handlers, so bad dates are caught here. The catch
					// resets the start date, shows the error and calls Response.End, which keeps
					// Save and Search from running on unparsable input.
					try
					{
						Convert.ToDateTime(txtDateFrom.Text);
						Convert.ToDateTime(txtDateTo.Text);
					}
					catch
					{
						if(GetLastPeriodNum()=="")
							txtDateFrom.Text=DateTime.Parse(DateTime.Now.ToString("yyyy-MM-01")).AddMonths(-1).ToString("yyyy-MM-dd");
						else
							txtDateFrom.Text=DateTime.Parse(GetLastPeriodNum()).AddDays(1).ToString("yyyy-MM-dd");
	
						Response.Write(WebUtils.ShowMsg("日期格式输入有误！"));
						Response.Write(WebUtils.Redirect("AgencyFinanceAdd.aspx"));
						Response.End();
					}
				}
			}
		}

		/// <summary>
		/// Each call is a fresh query, so callers that test and then parse hit the database twice.
		/// </summary>
		private string GetLastPeriodNum()
		{
			string str=agencyFinanceDB.GetLastPeriodNum();
			return str;
		}

		/// <summary>
		/// The end bound is widened to 23:59:59 so orders placed on the last day are counted.
		/// </summary>
		private int GetNon_Payment()
		{
			int c=0;

			dateFrom=txtDateFrom.Text;
			dateTo=txtDateTo.Text;

			c=orderDB.GetNon_Payment(dateFrom+" 00:00:00",dateTo+" 23:59:59");

			return c;
		}

		/// <summary>
		/// The type 2 rows are copied first, then the type 1 rows, into a clone of the type 2
		/// schema. Values are copied by position, so both queries must return the same column
		/// order. The obj buffer is reused because Rows.Add copies its values into a new row.
		/// </summary>
		private DataTable GetAgencyFinance()
		{
			dateFrom=txtDateFrom.Text;
			dateTo=txtDateTo.Text;

			DataTable dt=orderDB.GetAgencyOrdersTable(dateFrom+" 00:00:00",dateTo+" 23:59:59",1);
			DataTable dt2=orderDB.GetAgencyOrdersTable(dateFrom+" 00:00:00",dateTo+" 23:59:59",2);
			DataTable newdt = dt2.Clone();
			object[] obj = new object[newdt.Columns.Count];
			for(int i=0;i<dt2.Rows.Count;i++)
			{
				dt2.Rows[i].ItemArray.CopyTo(obj,0);
				newdt.Rows.Add(obj);
			}

			for(int i=0;i<dt.Rows.Count;i++)
			{
				dt.Rows[i].ItemArray.CopyTo(obj,0);
				newdt.Rows.Add(obj);
			}

			return newdt;
		}

		private void BindAgencyFinance()
		{
			DataTable dt=GetAgencyFinance();
			this.dgAgencyFinance.DataSource=dt;
			this.dgAgencyFinance.DataBind();
			// dt.Rows[i] is indexed by grid item, which relies on one item per row in the same
			// order; column 1 holds the amount that is summed into financeCount.
			for(int i=0;i<dgAgencyFinance.Items.Count;i++)
			{
				dgAgencyFinance.Items[i].Attributes.Add("onMouseOver","this.style.backgroundColor='#EDF6FF'"); 
				dgAgencyFinance.Items[i].Attributes.Add("onMouseOut","this.style.backgroundColor='#f3f3f3'");
				financeCount+=decimal.Parse(dt.Rows[i][1].ToString());
			}

			memberCount=dgAgencyFinance.Items.Count;
		}

		public string GetMemberName(int memberID)
		{
			return memberDB.GetMemberNameByMemberID(memberID);
		}

		public string GetResourceString(string str)
		{
			return WebUtils.GetString(str);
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
			this.Load += new System.EventHandler(this.Page_Load);
			this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
			this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
		}
		#endregion

		/// <summary>
		/// Settles the range shown in the text boxes by recomputing it from the database rather
		/// than trusting the bound grid.
		/// </summary>
		private void btnSave_Click(object sender, System.EventArgs e)
		{
			dateFrom=txtDateFrom.Text;
			dateTo=txtDateTo.Text;

			// Today is taken at midnight, so an end date equal to today fails the check; only
			// ranges ending yesterday or earlier pass.
			if(DateTime.Parse(txtDateTo.Text)>=DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd")))
			{
				Response.Write(WebUtils.ShowMsg("只能结算当天以前的提成"));
				Response.Write(WebUtils.Redirect("AgencyFinanceAdd.aspx?DateFrom="+dateFrom+"&dateTo="+dateTo));
				return;
			}

			// The start must be strictly after the last settled period so that no day is settled
			// twice.
			if(GetLastPeriodNum()!="")
			{
				System.DateTime dt=System.DateTime.Parse(GetLastPeriodNum());
				if(System.DateTime.Parse(dateFrom)<=dt)
				{
					Response.Write(WebUtils.ShowMsg("请重新填写起始时间！此时间段内存在已经结算的提成"));
					Response.Write(WebUtils.Redirect("AgencyFinanceAdd.aspx?DateFrom="+dateFrom+"&dateTo="+dateTo));
					return;
				}
			}


			DataTable dt1=GetAgencyFinance();
			if(dt1.Rows.Count==0)
			{
				Response.Write(WebUtils.ShowMsg("无须结算"));
				Response.Write(WebUtils.Redirect("AgencyFinanceAdd.aspx?DateFrom="+dateFrom+"&dateTo="+dateTo));
				return;
			}
			else
			{
				// x keeps only the result of the last AddAgencyFinance call, so the success
				// message depends on the final row.
				int x=0;
				for(int i=0;i<dt1.Rows.Count;i++)
				{
					// Column 0 is the member ID and column 1 is the commission amount, the same
					// layout BindAgencyFinance sums.
					int memberID=int.Parse(dt1.Rows[i][0].ToString());
					decimal finance=decimal.Parse(dt1.Rows[i][1].ToString());

					// The member is credited first, so the Finance value read for the record is
					// the balance after this credit. The period key is the end date in yyyyMMdd
					// form.
					memberDB.UpdateMemberFinance(memberID,finance);
					x=agencyFinanceDB.AddAgencyFinance(DateTime.Parse(txtDateTo.Text).ToString("yyyyMMdd"),memberID,finance,memberDB.GetMemberDetails(memberID).Finance,DateTime.Now,"结算提成");
				}

				if(x>0)
				{
					Response.Write(WebUtils.ShowMsg("结算成功！"));
					Response.Write(WebUtils.Redirect("AgencyFinance.aspx"));
				}
			}
		}

		/// <summary>
		/// Search only redirects, so the listing is always produced by the query-string branch of
		/// Page_Load on the next GET.
		/// </summary>
		private void btnSearch_Click(object sender, System.EventArgs e)
		{
			dateFrom=txtDateFrom.Text;
			dateTo=txtDateTo.Text;

			Response.Write(WebUtils.Redirect("AgencyFinanceAdd.aspx?DateFrom="+dateFrom+"&DateTo="+dateTo));
		}
	}
}
