/*
 * Shows agency finance records for one period number, optionally limited to the member given by
 * MemberID in the query string. Access is checked with HaveAgent on the request URL; without it
 * the page writes a message and a redirect script to right.aspx and binds nothing. The period list
 * is filled before the grid because BindAgencyFinance reads its selected value. Searching does not
 * rebind in place: it redirects back with PeriodNum, and MemberID when present, in the query
 * string, and the fresh load restores the selection from there.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;
using MeltaRo.Common;

namespace MeltaRo.Manage
{
	/// <summary>
	/// AgencyFinance 的摘要说明。
	/// </summary>
	public class AgencyFinance : AdminBase
	{
		protected System.Web.UI.WebControls.Label lblTitleInfo;
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.Label lblAction;
        protected System.Web.UI.WebControls.DropDownList ddlPeriodNum;
		protected System.Web.UI.WebControls.Button btnSearch;
		protected System.Web.UI.WebControls.DataGrid dgAgencyFinance;
        private AgencyFinanceDB agencyFinanceDB = new AgencyFinanceDB();


		protected void Page_Load(object sender, System.EventArgs e)
		{
			if (!this.HaveAgent(this.Request.Url.ToString()))
			{
				string strUrl="right.aspx";
				Response.Write(Utils.ShowMsg("未授权！"));
				Response.Write(Utils.Redirect(strUrl));
			}
			else
			{
				if (!IsPostBack)
				{
					this.BindPeriodNum();
					this.BindAgencyFinance();
				}
			}
		}
		
		private void BindAgencyFinance()
		{
            // With no MemberID in the query string, 0 is passed; with no periods, an empty period
            // string is passed.
            int memberId = 0;
			string periodnum ="";
            if (Request.QueryString["MemberID"] != null)
            {
                memberId = int.Parse(Request.QueryString["MemberID"]);
            }
			if(this.ddlPeriodNum.Items.Count!=0)
			{
				periodnum=this.ddlPeriodNum.SelectedValue;
			}
            DataTable dt =agencyFinanceDB.GetAgencyFinances(memberId,periodnum);
			dgAgencyFinance.DataSource =dt;
			dgAgencyFinance.DataBind();

			for(int i=0;i<this.dgAgencyFinance.Items.Count;i++)
			{
				dgAgencyFinance.Items[i].Attributes.Add("onMouseOver","this.style.backgroundColor='#EDF6FF'");
				dgAgencyFinance.Items[i].Attributes.Add("onMouseOut","this.style.backgroundColor='#ffffff'");
			}
			
		}

        /// <summary>
        /// 绑定期号
        /// </summary>
		private void BindPeriodNum()
		{
			// PeriodNum serves as both the shown text and the value; the reader is closed after
			// DataBind has consumed it.
			System.Data.SqlClient.SqlDataReader BankRead=agencyFinanceDB.GetAgencyPeriodNum();
			this.ddlPeriodNum.DataSource=BankRead;
			ddlPeriodNum.DataTextField = "PeriodNum";							
			ddlPeriodNum.DataValueField = "PeriodNum";							
			ddlPeriodNum.DataBind();
			BankRead.Close();
			if (Request.QueryString["PeriodNum"] != null)
			{
				// After binding, setting a period that is not in the list throws.
				this.ddlPeriodNum.SelectedValue=Request.QueryString["PeriodNum"];
			}
		}


        /// <summary>
        /// 获取会员用户名
        /// </summary>
        /// <param name="memberID">会员ID</param>
        /// <returns>会员用户名</returns>
		public string GetMemberName(int memberID)
		{
			// Delegates to the static MemberDB lookup; no instance of MemberDB is needed.
			return MemberDB.GetMemberNameByMemberID(memberID);
		}
			
		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			base.OnInit(e);
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			InitializeComponent();
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
			this.dgAgencyFinance.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgAgency_DeleteCommand);
		}
		#endregion

		protected void btnSearch_Click(object sender, System.EventArgs e)
		{
			if(Request.QueryString["MemberID"]!=null)
			{
				// The current MemberID is carried over unchanged, so the member filter survives
				// the search.
				Response.Write(Utils.Redirect("AgencyFinance.aspx?MemberID="+Request.QueryString["MemberID"]+"&PeriodNum="+ddlPeriodNum.SelectedValue));
			}
			else
			{
				Response.Write(Utils.Redirect("AgencyFinance.aspx?PeriodNum="+ddlPeriodNum.SelectedValue));
			}
		}

		protected void dgAgency_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			// Deletes by the row's data key, then rebinds with the same member and period filters.
			int ID =int.Parse(this.dgAgencyFinance.DataKeys[e.Item.ItemIndex].ToString());
			agencyFinanceDB.DeleteAgencyFinance(ID);
			BindAgencyFinance();
		}
	}
}
