/*
 * Runs an admin page for agent drawing records in two modes. When the query string has both type
 * and Action, Page_Load runs the matching command, writes a plain-text reply and ends the
 * response, so script callers get no rendered page. Otherwise, on a first load, BindAgentDrawing
 * fills the grid using filters read from the query string. btnSearch_Click and paging feed those
 * filters back by redirecting or rebinding.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using MeltaRo;
using MeltaRo.Utility;
using MeltaRo.Common;

namespace MeltaRo.Manage
{
    public class AgentDrawing : AdminBase
    {
        public string storeNo = "";
        /// <summary>
        /// Filled from the date boxes in btnSearch_Click just before they are written into the
        /// redirect URL.
        /// </summary>
        public string dateFrom = "";
        public string dateTo = "";
        public string info = "";
        private int type = -1;
        private int status = 2;
        private string keyWord = "";
        private int totalAgent = 0;
        private decimal totalFinance = 0;
        protected System.Web.UI.WebControls.Label lblTitleInfo;
        protected HtmlForm Form1;
        protected Label lblAction;
        protected TextBox txtDateFrom;
        protected TextBox txtDateTo;
        protected Button btnSearch;
        protected HtmlInputText txtStatus;
        protected DataGrid dgAgentDrawing;

        protected void Page_Load(object sender, EventArgs e)
        {
            // The Agent power check runs first, ahead of both the command branch and grid binding.
            CheckPower(CurrentAdmin.Powers.Agent);
            #region
            // This local string hides the int field of the same name; only whether it is non-empty
            // matters here.
            string type = Utils.ReqStrParams("type", "");
            string Action = Utils.ReqStrParams("Action", "");
            if (type.Length > 0 && Action.Length > 0)
            {
                switch (Action)
                {
                    case "DoAgentDrawing":
                        DoAgentDrawing();
                        break;
                    default:
                        break;
                }
                // Ending here stops the grid from binding, so the caller receives only what
                // DoAgentDrawing wrote; an unknown Action writes nothing.
                Response.End();
            }
            #endregion

            if (!IsPostBack)
            {
                BindAgentDrawing();
            }
        }

        //绑定
        public void BindAgentDrawing()
        {
            lblTitleInfo.Text = "提现处理";

            //判断查询条件是否合法
            DateTime? dateFromnull = null;
            DateTime? dateTonull = null;

            // The bt and et values are used only when both are present; otherwise both boxes fall
            // back to the default range.
            if (Utils.ReqStrParams("bt", "") != "" && Utils.ReqStrParams("et", "") != "")
            {
                txtDateFrom.Text = Utils.ReqStrParams("bt", "");
                txtDateTo.Text = Utils.ReqStrParams("et", "");
            }
            else
            {
                // The default range runs from the first day of the current month to today, both as
                // yyyy-MM-dd text.
                txtDateFrom.Text = DateTime.Now.ToString("yyyy-MM-01");
                // Reparsing with AddMonths(0) keeps the same day, so this only rewrites the text
                // in the same format.
                txtDateFrom.Text = DateTime.Parse(txtDateFrom.Text.ToString()).AddMonths(0).ToString("yyyy-MM-dd");
                txtDateTo.Text = DateTime.Now.ToString("yyyy-MM-dd");
            }
            try
            {
                // A bad date writes an alert but does not stop binding; that bound stays null and
                // is passed to the query as null.
                dateFromnull = Convert.ToDateTime(txtDateFrom.Text);
            }
            catch
            {
                Response.Write(Utils.ShowMsg("日期格式输入有误！"));
            }
            try
            {
                dateTonull = Convert.ToDateTime(txtDateTo.Text);
            }
            catch
            {
                Response.Write(Utils.ShowMsg("日期格式输入有误！"));
            }
            type = Utils.ReqIntParams("type", -1);
            keyWord = Utils.ReqStrParams("keyWord", "");
            status = Utils.ReqIntParams("status", 2);
            int totalCount = 1;
            string cacheKey = "";
            DataTable dt = AgentDrawingDB.GetAgentDrawing(type, keyWord, dateFromnull, dateTonull, status, ref totalCount, ref cacheKey);

            dgAgentDrawing.DataSource = dt;
            dgAgentDrawing.DataBind();
        }

        #region Web 窗体设计器生成的代码
        protected override void OnInit(EventArgs e)
        {
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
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

        protected void btnSave_Click(object sender, EventArgs e)
        {
            int result = 1;
            string info = string.Empty;
            // Checked boxes sharing the name chkItem arrive as one comma-joined string of their
            // values, or null when none is checked.
            string idItemCollection = Request.Form["chkItem"];
            AgentPayDB.AddAgentPay(idItemCollection, CurrentAdmin.AdminID, CurrentAdmin.RealName, ref result, ref info);
            // Both branches show the info text from AddAgentPay and then send the browser to
            // AgentPayAdd.aspx?action=Add.
            if (result.Equals(0))
            {
                Response.Write(Utils.ShowMsg(info));
                Response.Write(Utils.Redirect("AgentPayAdd.aspx?action=Add"));
            }
            else
            {
                Response.Write(Utils.ShowMsg(info));
                Response.Write(Utils.Redirect("AgentPayAdd.aspx?action=Add"));
            }
        }

        protected void dgAgentDrawing_PageIndexChanged(object source, DataGridPageChangedEventArgs e)
        {
            dgAgentDrawing.CurrentPageIndex = e.NewPageIndex;
            // Rebinding rereads the filters from the query string, so the new page keeps the
            // current search.
            BindAgentDrawing();
        }

        protected void btnSearch_Click(object sender, EventArgs e)
        {
            dateFrom = txtDateFrom.Text;
            dateTo = txtDateTo.Text;
            // Type, keyword and status come from the current URL rather than from form fields, so
            // they carry over into the new query string; only the dates come from the boxes.
            status = Utils.ReqIntParams("status", 2);
            type = Utils.ReqIntParams("type", -1);
            keyWord = Utils.ReqStrParams("keyWord", "");
            status = Utils.ReqIntParams("status", 2);
            Response.Redirect("AgentDrawing.aspx?bt=" + dateFrom + "&et=" + dateTo + "&type=" + type + "&keyword=" + keyWord + "&status=" + status + "");
        }
        #region 审核提现
        private void DoAgentDrawing()
        {
            int drawingID = Utils.ReqIntParams("drawingid", -1);
            int drawingType = Utils.ReqIntParams("status", -1);
            string ip = Utils.GetIP();
            int adminID = CurrentAdmin.AdminID;
            string adminName = CurrentAdmin.RealName;
            int result = 1;
            string info = string.Empty;
            AgentDrawingDB.DoAgentDrawing(drawingID, drawingType, ip, adminID, adminName, ref result, ref info);
            // The caller gets the bare text ok when result is 0 and the message from
            // DoAgentDrawing otherwise.
            Response.Write((result.Equals(0) ? "ok" : info));
        }
        #endregion
    }
}
