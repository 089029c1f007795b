/*
 * Lists agency finance records filtered by the optional MemberID query value and by the period
 * chosen in ddlPeriodNum, after WebUtils.Agent approves the request URL. On first load the period
 * list is filled and preselected from the PeriodNum query value before the grid is bound.
 * Searching redirects with the chosen period, keeping MemberID when present, so the filter lives
 * in the URL. Deleting a row rebinds with the current selection.
 */
namespace MeltaRo.WebUI.Admin
{
	using System;
	using System.Data;
	using System.Data.SqlClient;
	using System.Web;
	using System.Web.Security;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;

	using MeltaRo.Utility;

	/// <summary>
	///下級チャネルのキャッシュの明細の管理のページです
	/// </summary>
	public class AgencyFinance : AdminBase
	{	

		private AgencyFinanceDB agencyFinanceDB = new AgencyFinanceDB();

		protected System.Web.UI.WebControls.DataGrid dgAgencyFinance;

		protected System.Web.UI.WebControls.Label lblAction;
		protected System.Web.UI.WebControls.DropDownList ddlPeriodNum;
		protected System.Web.UI.WebControls.Button btnSearch;

		private void Page_Load(object sender, System.EventArgs e)
		{
			if(!WebUtils.Agent(this.Request.Url.ToString()))
			{
				string UrlRedirect="right.aspx";
				Response.Write(WebUtils.ShowMsg("未授权！"));
				Response.Write(WebUtils.Redirect(UrlRedirect));
				Response.End();
			}
			else
			{
				if(!IsPostBack)
				{
					// Order matters: BindAgencyFinance reads ddlPeriodNum.SelectedValue, which
					// depends on the items and the query selection set here.
					BindPeriodNum();
					BindAgencyFinance();
				}
			}			
		}

		/// <summary>
		///下級チャネルのキャッシュの明細のリスト
		/// </summary>
		private void BindAgencyFinance()
		{
			// Without MemberID the query gets 0, and with no periods in the list it gets an empty
			// period string; both are passed on as they are.
			int MemberID=0;
			string PeriodNum="";
			if(Request.QueryString["MemberID"]!=null)
				MemberID=int.Parse(Request.QueryString["MemberID"]);
			// When items exist but none was preselected, SelectedValue is the first item's value.
			if(ddlPeriodNum.Items.Count!=0)
				PeriodNum=this.ddlPeriodNum.SelectedValue;

			DataTable dt=null;

			dt=agencyFinanceDB.GetAgencyFinances(MemberID,PeriodNum);

			this.dgAgencyFinance.DataSource=dt;
			this.dgAgencyFinance.DataBind();

			for(int i=0;i<dgAgencyFinance.Items.Count;i++)
			{
				dgAgencyFinance.Items[i].Attributes.Add("onMouseOver","this.style.backgroundColor='#EDF6FF'");
				dgAgencyFinance.Items[i].Attributes.Add("onMouseOut","this.style.backgroundColor='#f3f3f3'");
			}
		}

		private void BindPeriodNum()
		{
			// Each reader row supplies PeriodNum as both text and value, and the reader is closed
			// once DataBind has copied the items.
			SqlDataReader reader=agencyFinanceDB.GetAgencyPeriodNum();
			this.ddlPeriodNum.DataSource=reader;
			this.ddlPeriodNum.DataTextField="PeriodNum";
			this.ddlPeriodNum.DataValueField="PeriodNum";
			this.ddlPeriodNum.DataBind();
			reader.Close();

			// The value must match a listed period, or setting SelectedValue throws.
			if(Request.QueryString["PeriodNum"]!=null)
				this.ddlPeriodNum.SelectedValue=Request.QueryString["PeriodNum"];
		}

		public string GetMemberName(int memberID)
		{
			MemberDB mdb=new MemberDB();
			return mdb.GetMemberNameByMemberID(memberID);
		}

		public string GetResourceString(string str)
		{
			return WebUtils.GetString(str);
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
			this.dgAgencyFinance.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgAgency_DeleteCommand);
			this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void btnSearch_Click(object sender, System.EventArgs e)
		{
			if(Request.QueryString["MemberID"]!=null)
				Response.Write(WebUtils.Redirect("AgencyFinance.aspx?MemberID="+Request.QueryString["MemberID"]+"&PeriodNum="+this.ddlPeriodNum.SelectedValue));
			else
                Response.Write(WebUtils.Redirect("AgencyFinance.aspx?PeriodNum="+this.ddlPeriodNum.SelectedValue));
		}

		private void dgAgency_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			int id=int.Parse(this.dgAgencyFinance.DataKeys[e.Item.ItemIndex].ToString());
			agencyFinanceDB.DeleteAgencyFinance(id);
			// Rebinds using the period still selected in the dropdown.
			BindAgencyFinance();
		}
	} 
}
