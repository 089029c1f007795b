/*
 * Lists, filters and exports member cards for an admin, and answers AJAX calls on the same URL.
 * Page_Load checks the viewing power first and caches the delete and export powers in fields. On a
 * GET with type=ajax it dispatches on Action to GetList, BindPeriod or ChangeStatus, then ends the
 * response so no page markup follows. Normal loads render the page, whose markup can use BindAgent
 * and BindPeriod for option lists. The two export buttons post back and stream card rows as
 * tab-separated text through CreateExcel.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;
using MeltaRo.Common;
using MeltaRo.DBUtility;
using System.Text;

namespace MeltaRo.Manage
{
	/// <summary>
	/// CardNo 会员卡管理页。
	/// </summary>
	public class CardNo : AdminBase
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.Button btnExport;
        protected System.Web.UI.WebControls.Button btnExportAll;

        CardDB cardDB = new CardDB();

        /// <summary>
        /// Set in Page_Load before any dispatch, so ChangeStatus sees the admin's real delete
        /// power; if left false, ChangeStatus would always answer -1.
        /// </summary>
        protected bool CanDeleteMemberCard = false;
        protected bool CanExportMemberCard = false;

        protected void Page_Load(object sender, System.EventArgs e)
        {
            //判断有无权限浏览本页 
            CheckPower(CurrentAdmin.Powers.MemberCard);
            CanDeleteMemberCard = CurrentAdmin.Powers.MemberCardDelete;
            CanExportMemberCard = CurrentAdmin.Powers.ExportMemberCard;
            if (!CanExportMemberCard)
            {
                btnExport.Visible = false;
                btnExportAll.Visible = false;
            }

            if (!IsPostBack)
            {
                // AJAX calls are recognised only on non-postback requests carrying type=ajax. An
                // unknown or missing Action writes nothing but still ends the response.
                if (Request.QueryString["type"] == "ajax")
                {
                    switch (Request.QueryString["Action"])
                    {
                        case "GetList":
                            GetList();
                            break;
                        case "GetPeriod":
                            // Query-string keys are matched case-insensitively, so this reads the
                            // same key GetList reads as AgentMemberID. A missing or non-numeric
                            // value makes int.Parse throw.
                            Response.Write(BindPeriod(int.Parse(Request.QueryString["AgentmemberID"])));
                            break;
                        case "ChangeStatus": 
                            ChangeStatus();
                            break;
                        default:
                            break;
                    }
                    //这句是必须要加入的
                    Response.End();
                }
            }
        }
		
		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			base.OnInit(e);
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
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
        /// <summary>
        /// Builds the agent drop-down's option HTML, starting with a placeholder whose value is 0,
        /// the same value GetList and btnExportAll use when no agent is given. Names are
        /// HTML-encoded and IDs are written as read. The reader is closed once all rows are
        /// consumed.
        /// </summary>
        public string BindAgent()
        {
            string options = "<option value='0'>选择代理员</option>";
            AgentDB agentdb = new AgentDB();
            SqlDataReader reader = agentdb.GetAgents();
            while (reader.Read())
            {                
                options+="<option value='" + reader["MemberID"] + "'>" + HttpUtility.HtmlEncode(Convert.ToString(reader["MemberName"])) + "</option>";
            }
            reader.Close();
            return options;
        }

        /// <summary>
        /// Builds period options for one agent, starting with a placeholder whose value is empty,
        /// matching the empty period GetList defaults to.
        /// </summary>
        public string BindPeriod(int agentMemberID)
        {
            string options = "<option value=''>选择期号</option>";
            SqlDataReader reader = cardDB.GetPeriod(agentMemberID);
            while (reader.Read())
            {
                options += "<option value='" + reader["Period"] + "'>" + reader["Period"] + "</option>";
            }
            reader.Close();
            return options;
        }
        /// <summary>
        /// Reads filter, sort and paging values from the query string, keeping the defaults below
        /// for absent keys. It then asks cardDB for one page plus a total count and writes a JSON
        /// object. A present but non-numeric value for any numeric key makes int.Parse throw.
        /// </summary>
        private void GetList()
        {
            int pageIndex = 1;
            int pageSize = 20;
            int totalCount = 0;

            int active = -1;
            int agentMemberID = 0;
            int Status = 1;
            string period = "";
            string sort = "CardID desc";
            // Sort=2 gives ascending CardID; 1, any other value or none keeps the descending
            // default.
            switch (Request.QueryString["Sort"])
            {
                case "1":
                    sort = "CardID desc";            
                    break;
                case "2":
                    sort = "CardID asc";
                    break;
            }
            if (Request.QueryString["Active"] != null)
            {
                active = int.Parse(Request.QueryString["Active"]);
            }
            if (Request.QueryString["AgentMemberID"] != null)
            {
                agentMemberID = int.Parse(Request.QueryString["AgentMemberID"]);
            }
            if (Request.QueryString["Period"] != null)
            {
                period = Request.QueryString["Period"];
            }
            if (Request.QueryString["Status"] != null)
            {
                Status = int.Parse(Request.QueryString["Status"]);
            }
            if (Request.QueryString["Page"] != null)
            {
                pageIndex = int.Parse(Request.QueryString["Page"]);
            }
            if (Request.QueryString["PageSize"] != null)
            {
                pageSize = int.Parse(Request.QueryString["PageSize"]);
            }
            // totalCount is passed by ref and read back after the call; it is written apart from
            // the page rows.
            DataTable dt = cardDB.GetList(agentMemberID, period.Trim(), active, Status, sort, pageIndex, pageSize,ref totalCount);
            dt.TableName = "Card";
            StringBuilder jsTxt = new StringBuilder();
            jsTxt.Append("{");
            jsTxt.Append("\"totalCount\":");
            jsTxt.Append("\"" + totalCount + "\",");
            string json = MeltaRoJson.DtToJSON(dt);
            // Empty table text is appended unchanged. Otherwise its outer characters are cut so
            // the rows join the same object that opens with the quoted count, e.g.
            // {"totalCount":"45", followed by the rows.
            if (json.Trim() != "")
            {
                //去掉开头的"["
                json = json.Remove(0, 1);
                //去掉结尾的"]"
                json = json.Remove(json.Length - 1, 1);
            }
            jsTxt.Append(json);
            jsTxt.Append("}");
            Response.Write(jsTxt.ToString());
        }

        /// <summary>
        /// Answers with a number: -1 without delete power, 0 when ids is empty, otherwise whatever
        /// cardDB.ChangeStatus returns for the id list and the Status query value.
        /// </summary>
        private void ChangeStatus()
        {
            if (CanDeleteMemberCard)
            {
                int rstTotal = 0;
                string ids = Request.QueryString["ids"];
                if (ids != "")
                {
                    rstTotal = cardDB.ChangeStatus(ids, int.Parse(Request.QueryString["Status"]));
                }
                Response.Write(rstTotal);
            }
            else
            {
                Response.Write(-1);
            }
        }

        /// <summary>
        /// Exports only the cards listed in the posted ids field. The file name is a 14-digit
        /// timestamp plus the row count, e.g. 5 rows give a name ending in (5).xls.
        /// </summary>
        protected void btnExport_Click(object sender, System.EventArgs e)
        {
            DataSet ds = cardDB.GetExportCards(Request.Form["ids"]);
            CreateExcel(ds, DateTime.Now.ToString("yyyyMMddhhmmss") + "(" + ds.Tables[0].Rows.Count.ToString() + ").xls");
        }

        /// <summary>
        /// Rebuilds the filter from posted drop-down values instead of the query string, with
        /// GetList's defaults for absent fields. Status is fixed at 1 and rows are sorted by
        /// ascending CardID.
        /// </summary>
        protected void btnExportAll_Click(object sender, System.EventArgs e)
        {
            int active = -1;
            int agentMemberID = 0;
            int Status = 1;
            string period = "";
            string sort = "CardID asc";


            if (Request.Form["ddlActive"] != null)
            {
                active = int.Parse(Request.Form["ddlActive"]);
            }
            if (Request.Form["ddlAgent"] != null)
            {
                agentMemberID = int.Parse(Request.Form["ddlAgent"]);
            }
            if (Request.Form["ddlPeriod"] != null)
            {
                period = Request.Form["ddlPeriod"];
            }
            DataSet ds = cardDB.GetExportCards(agentMemberID, period.Trim(), active, Status, sort);
            CreateExcel(ds, DateTime.Now.ToString("yyyyMMddhhmmss") + "(" + ds.Tables[0].Rows.Count.ToString() + ").xls");
        }

        /// <summary>
        /// Writes ds.Tables[0] as GB2312 tab-separated text: one caption line, then one line per
        /// row. ClearContent drops buffered page output but keeps the attachment header added just
        /// before. resp.End stops the request so no page markup is appended to the file.
        /// </summary>
        public void CreateExcel(DataSet ds, string FileName)
        {
            System.Web.HttpResponse resp;
            resp = Page.Response;
            resp.ContentEncoding = System.Text.Encoding.GetEncoding("GB2312");
            resp.AppendHeader("Content-Disposition", "attachment;filename=" + FileName);
            resp.ClearContent();

            string colHeaders = "";
            string ls_item = "";
            DataTable dt = ds.Tables[0];
            DataRow[] myRow = dt.Select();
            int i = 0, j = 0;
            int cl = dt.Columns.Count;
            for (i = 0; i < cl; i++)
            {
                // The last column ends the line instead of adding a tab, e.g. captions A, B, C
                // give "A\tB\tC\n".
                if (i == (cl - 1))
                {
                    colHeaders += dt.Columns[i].Caption.ToString() + "\n";
                }
                else
                {
                    colHeaders += dt.Columns[i].Caption.ToString() + "\t";
                }
            }
            resp.Write(colHeaders);

            foreach (DataRow row in myRow)
            {
                for (i = 0; i < cl; i++)
                {
                    if (i == (cl - 1))
                    {
                        ls_item += row[i].ToString() + "\n";
                    }
                    else
                    {
                        ls_item += row[i].ToString() + "\t";
                    }
                }
                resp.Write(ls_item);
                // Reset per row, because each row's text is written as soon as it is built.
                ls_item = "";
            }
            resp.End();
        } 


	}
}
