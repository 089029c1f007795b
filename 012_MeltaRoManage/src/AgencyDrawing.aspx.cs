/*
 * Lists the drawing records that AgencyDrawingDB returns for the agency id in the "Manage" query
 * value, within a date range, and lets a row be deleted. Page_Load first checks HaveAgent against
 * the request URL. On first load it reads DateFrom/DateTo from the query string, or fills a
 * default seven-day range. A search does not bind directly; it redirects to the same page with the
 * range in the URL, so every filtered list comes from the first-load path. A delete removes one
 * record by its grid key and rebinds using the current text boxes.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Security;
using System.Data.SqlClient;
using System.Data;

using MeltaRo.DBUtility;
using MeltaRo.Common;
using MeltaRo.Logger;
using MeltaRo.Utility;


namespace MeltaRo.Manage
{
	/// <summary>
	/// 代理商返点记录查询
	/// </summary>
	public class AgencyDrawing : AdminBase
	{
		#region 相关定义
		//日期格式
     
		public string dateFrom = "";
		/// <summary>
		/// Hold the last range read from the text boxes; BindAgencyDrawing and btnSearch_Click both
		/// set them before use.
		/// </summary>
		public string dateTo = "";
		AgencyDrawingDB agencyDrawingDB = new AgencyDrawingDB();

		#endregion
		protected System.Web.UI.WebControls.Label lblTitleInfo;
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.Label lblAction;
	
	protected System.Web.UI.WebControls.TextBox txtDateFrom;
		protected System.Web.UI.WebControls.TextBox txtDateTo;
		protected System.Web.UI.WebControls.Button btnSearch;
	
		protected System.Web.UI.WebControls.DataGrid dgAgencyDrawing;

		#region Page_Load
		protected void Page_Load(object sender, EventArgs e)
		{

            // The full URL, query string included, goes to HaveAgent; on refusal the page writes
            // an alert and a redirect to right.aspx and returns before any binding.
            if (!HaveAgent(Request.Url.ToString()))
            {
                string gourl = "right.aspx";
                Response.Write(Utils.ShowMsg("未授权！"));
                Response.Write(Utils.Redirect(gourl));
                return;
            }
     



			if(!IsPostBack)
			{
              

                // Both bounds must be present and non-empty; if only one is given, the default
                // range is used instead.
                if (Request.QueryString["DateFrom"] != null && Request.QueryString["DateFrom"] !="" && Request.QueryString["DateTo"] != null && Request.QueryString["DateTo"] != "")
                {
                    txtDateFrom.Text = Request.QueryString["DateFrom"].ToString();
                    txtDateTo.Text = Request.QueryString["DateTo"].ToString();
                    BindAgencyDrawing();

                }
                else
                {

                    // Formatting to "yyyy-MM-dd" and parsing back drops the time of day, then
                    // AddDays(-6) gives seven days including today; if today is the 10th, the
                    // range is the 4th to the 10th.
                    txtDateFrom.Text = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd")).AddDays(-6).ToString("yyyy-MM-dd");
                    txtDateTo.Text = DateTime.Now.ToString("yyyy-MM-dd");
                }
			}
			else
			{
                try
                {
                    // The parsed values are discarded; only a thrown exception matters, so text
                    // that will not parse is caught here before a postback handler uses it.
                    Convert.ToDateTime(txtDateFrom.Text);
                    Convert.ToDateTime(txtDateTo.Text);
                }
                catch
                {
                    // Bad input resets the boxes to the default range and redirects back, keeping
                    // only the Manage value from the query string.
                    txtDateFrom.Text = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd")).AddDays(-6).ToString("yyyy-MM-dd");
                    txtDateTo.Text = DateTime.Now.ToString("yyyy-MM-dd");
                    Response.Write(Utils.ShowMsg("日期格式输入有误！"));
                    Response.Write(Utils.Redirect("AgencyDrawing.aspx?Manage=" + HttpUtility.UrlEncode(Request.QueryString["Manage"]) + ""));
                }



			}

            if (!IsPostBack)
            {
                BindAgencyDrawing();
            }

		}
        #endregion

        #region BindAgencyDrawing
        private void BindAgencyDrawing()
        {

            // Manage must be an integer in the query string; int.Parse throws if it is missing or
            // not numeric.
            int Manage = int.Parse(this.Request.QueryString["Manage"]);

            dateFrom = txtDateFrom.Text;
            dateTo = txtDateTo.Text;
            // The time suffixes widen the day strings to whole days, from the first second of
            // dateFrom to the last second of dateTo.
            DataTable dt = agencyDrawingDB.GetAgencyDrawing(Manage, dateFrom + " 00:00:00", dateTo + " 23:59:59");

            dgAgencyDrawing.DataSource = dt;
            dgAgencyDrawing.DataBind();

            // Rows exist only after DataBind, so the hover colour attributes are added to each
            // item afterwards.
            for (int i = 0; i < dgAgencyDrawing.Items.Count; i++)
            {
                dgAgencyDrawing.Items[i].Attributes.Add("onMouseOver", "this.style.backgroundColor='#EDF6FF'");
                dgAgencyDrawing.Items[i].Attributes.Add("onMouseOut", "this.style.backgroundColor='#ffffff'");
            }
        }

		#endregion
     

		#region Web 窗体设计器生成的代码
		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);
			InitializeComponent();
		}

		
		private void InitializeComponent()
		{    
			this.dgAgencyDrawing.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgAgency_DeleteCommand);
		}
		#endregion

		#region 查询此代理所有会员信息
		/// <summary>
		/// 功能：检索会员信息
		/// 创建日期：2008-12-25
		/// 修改日期：2008-12-25
		/// </summary>
		/// <returns></returns>
		public string GetMemberName(int memberID)
		{
			return MemberDB.GetMemberNameByMemberID(memberID);
		}
		#endregion

	

		#region btnSearch_Click
		protected void btnSearch_Click(object sender, System.EventArgs e)
		{

			dateFrom = txtDateFrom.Text;
			dateTo = txtDateTo.Text;

			// The dates and Manage are URL-encoded so they survive the round trip and are read
			// back by Page_Load's query-string branch.
			Response.Write(Utils.Redirect("AgencyDrawing.aspx?Manage=" + HttpUtility.UrlEncode(this.Request.QueryString["Manage"]) + "&DateFrom=" + HttpUtility.UrlEncode(dateFrom) + "&DateTo=" + HttpUtility.UrlEncode(dateTo) + ""));

		}
		#endregion

	

		protected void dgAgency_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			// The clicked row's ItemIndex selects its entry in DataKeys, which is parsed as the
			// record id; the rebind then shows the list without that record.
			int id = int.Parse(this.dgAgencyDrawing.DataKeys[e.Item.ItemIndex].ToString());
			agencyDrawingDB.DeleteAgencyDrawing(id);
			BindAgencyDrawing();
		}

	
		
	}
}
