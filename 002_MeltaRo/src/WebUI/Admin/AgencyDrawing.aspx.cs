/*
 * Shows the drawing records of the member whose ID is in the Manage query value, over a date
 * range, after WebUtils.Agent approves the request URL. Otherwise an unauthorised message and a
 * redirect to right.aspx are written and the response ends. The range comes from the DateFrom and
 * DateTo query values or defaults to the last seven days. Searching redirects with the range in
 * the query, so the first-load path binds it, and deleting a row rebinds the grid.
 */
namespace MeltaRo.WebUI.Admin
{
	using System;
	using System.Data;
	using System.Web;
	using System.Web.Security;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;

	using MeltaRo.Utility;

	/// <summary>
	///下級チャネルのキャッシュの明細の管理のページです
	/// </summary>
	public class AgencyDrawing : AdminBase
	{	

		private AgencyDrawingDB agencyDrawingDB = new AgencyDrawingDB();

		/// <summary>
		/// Hold the range last bound, copied from the text of the two date boxes.
		/// </summary>
		public string dateFrom="";
		public string dateTo="";

		protected System.Web.UI.WebControls.DataGrid dgAgencyDrawing;

		protected System.Web.UI.WebControls.Label lblAction;
		protected System.Web.UI.WebControls.TextBox txtDateFrom;
		protected System.Web.UI.WebControls.TextBox txtDateTo;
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
					if(Request.QueryString["DateFrom"]!=null&&Request.QueryString["DateFrom"]!=""&&Request.QueryString["DateTo"]!=null&&Request.QueryString["DateTo"]!="")
					{
						txtDateFrom.Text=Request.QueryString["DateFrom"];
						txtDateTo.Text=Request.QueryString["DateTo"];
						BindAgencyDrawing();
					}
					else
					{
						// Today at midnight minus six days, so the default range covers seven days
						// including today.
						txtDateFrom.Text=System.DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd")).AddDays(-6).ToString("yyyy-MM-dd");
						txtDateTo.Text=DateTime.Now.ToString("yyyy-MM-dd");
					}
				}
				else
				{
					try
					{
						// Only checks that both boxes parse as dates. A bad entry resets the
						// default range, shows a message and redirects to the page for the same
						// member.
						System.Convert.ToDateTime(this.txtDateFrom.Text);
						System.Convert.ToDateTime(this.txtDateTo.Text);
					}
					catch
					{
						this.txtDateFrom.Text=System.DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd")).AddDays(-6).ToString("yyyy-MM-dd");
						this.txtDateTo.Text=DateTime.Now.ToString("yyyy-MM-dd");
						Response.Write(WebUtils.ShowMsg("日期格式输入有误！"));
						Response.Write(WebUtils.Redirect("AgencyDrawing.aspx?Manage="+Request.QueryString["Manage"]));
					}
				}

				// This bind also runs after the query-date branch above, which has already bound
				// the grid with the same dates.
				if(!IsPostBack)
				{
					BindAgencyDrawing();
				}
			}			
		}
			
		/// <summary>
		///下級チャネルのキャッシュの明細のリスト
		/// </summary>
		private void BindAgencyDrawing()
		{
			// Manage must hold an integer member ID, or int.Parse throws.
			int MemberID=int.Parse(Request.QueryString["Manage"]);
			
			dateFrom=this.txtDateFrom.Text;
			dateTo=this.txtDateTo.Text;

			DataTable dt=null;
			
			// The appended times stretch the range over whole days, so a search from one day to
			// the same day covers 00:00:00 to 23:59:59.
			dt=agencyDrawingDB.GetAgencyDrawing(MemberID,dateFrom+" 00:00:00",dateTo+" 23:59:59");

			this.dgAgencyDrawing.DataSource=dt;
			this.dgAgencyDrawing.DataBind();

			for(int i=0;i<dgAgencyDrawing.Items.Count;i++)
			{
				dgAgencyDrawing.Items[i].Attributes.Add("onMouseOver","this.style.backgroundColor='#EDF6FF'");
				dgAgencyDrawing.Items[i].Attributes.Add("onMouseOut","this.style.backgroundColor='#f3f3f3'");
			}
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
			this.dgAgencyDrawing.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgAgency_DeleteCommand);
			this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		private void btnSearch_Click(object sender, System.EventArgs e)
		{
			dateFrom=this.txtDateFrom.Text;
			dateTo=this.txtDateTo.Text;

			// Manage is carried into the new URL so the reloaded page still shows the same member.
			Response.Write(WebUtils.Redirect("AgencyDrawing.aspx?Manage="+Request.QueryString["Manage"]+"&DateFrom="+dateFrom+"&DateTo="+dateTo));
		}

		private void dgAgency_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			int id=int.Parse(this.dgAgencyDrawing.DataKeys[e.Item.ItemIndex].ToString());
			agencyDrawingDB.DeleteAgencyDrawing(id);
			// Rebinds with the dates in the boxes once the row is removed.
			BindAgencyDrawing();
		}
	} 
}
