/*
 * Serves the purchase-record admin page's AJAX calls. Page_Load checks the BuyRecord permission,
 * then, when both "type" and "Action" are in the query string, dispatches to GetList or Delete and
 * ends the response so no page markup follows. GetList turns query-string filters into a SQL WHERE
 * fragment, quoting text with SqlText and coercing numbers with SqlInt. It passes that fragment to
 * BuyRecoredDB.GetList for one page of rows and writes a JSON object holding the total count and
 * the rows. Delete forwards an ID list to BuyRecoredDB and writes back its result.
 */
using System;
using System.Data;
using System.Text;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Common;
using MeltaRo.DBUtility;
using MeltaRo.Utility;
using SyvaRo;

namespace MeltaRo.Manage
{
    /// <summary>
    /// BuyRecored 的摘要说明。
    /// </summary>
    public partial class BuyRecored : AdminBase
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;

        protected void Page_Load(object sender, System.EventArgs e)
        {
            // 在此处放置用户代码以初始化页面
            CheckPower(CurrentAdmin.Powers.BuyRecord);

            // Both keys must be present, but only the presence of "type" matters, since its value
            // is never read here. Without both keys the request renders the page normally.
            if (Request.QueryString["type"] != null && Request.QueryString["Action"] != null)
            {
                switch (Request.QueryString["Action"])
                {
                    case "GetList":
                        GetList();
                        break;
                    case "Delete":
                        Delete();
                        break;
                }
                // Ends the response for every Action value, so an unknown action returns an empty
                // body.
                Response.End();
            }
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

        /// <summary>
        /// Doubles single quotes so the value stays inside a quoted SQL literal, and turns null
        /// into an empty string; O'Brien becomes O''Brien.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }

        /// <summary>
        /// TryParse leaves result at 0 on failure, so null, "" and "abc" all yield 0.
        /// </summary>
        private static int SqlInt(string value)
        {
            int result;
            int.TryParse(value, out result);
            return result;
        }

        private void GetList()
        {
            // Defaults are 30 rows on page 1 when the keys are absent; int.Parse below throws if
            // PageSize or Page is present but not numeric.
            int pageSize = 30;
            int pageIndex = 1;
            int totalCount = 0;
            string keyword = Request.QueryString["keyword"];
            string type = Request.QueryString["SearchType"];
            // Every filter appends a clause starting with " and ", so strWhere is either empty or
            // a chain of such clauses.
            string strWhere = "";

            if (Request.QueryString["PageSize"] != null)
                pageSize = int.Parse(Request.QueryString["PageSize"]);
            if (Request.QueryString["Page"] != null)
                pageIndex = int.Parse(Request.QueryString["Page"].Trim());

            // SearchType "1" matches a substring of the product name, "2" resolves the keyword as
            // a product number through ProductDB, and "3" uses the keyword directly as a product
            // ID. Any other value adds no product filter.
            switch (type)
            {
                case "1":
                    strWhere += " and PdtName like '%" + SqlText(keyword) + "%'";
                    break;
                case "2":
                    strWhere += " and PdtID = " + new ProductDB().GetProductIDByNo(keyword);
                    break;
                case "3":
                    strWhere += " and PdtID = " + SqlInt(keyword);
                    break;
            }
            if (Request.QueryString["MemberName"] != null && Request.QueryString["MemberName"] != "")
            {
                strWhere += " and MemberName = '" + SqlText(Request.QueryString["MemberName"]) + "'";
            }
            if (Request.QueryString["StartTime"] != null && Request.QueryString["StartTime"] != "")
            {
                // DateDiff(day, BuyTime, StartTime) < 1 keeps purchases on or after the start day.
                // A purchase on the start day gives 0 and is kept; one a day earlier gives 1 and
                // is dropped.
                strWhere += " and DateDiff(day,BuyTime,'" + SqlText(Request.QueryString["StartTime"]) + "') < 1";
            }
            if (Request.QueryString["EndTime"] != null && Request.QueryString["EndTime"] != "")
            {
                // DateDiff(...) > -1 keeps purchases on or before the end day. A purchase a day
                // later gives -1 and is dropped.
                strWhere += " and DateDiff(day,BuyTime,'" + SqlText(Request.QueryString["EndTime"]) + "') > -1";
            }
            // Only the exact value "-1" disables this filter. A missing RecType is null, not "-1",
            // so SqlInt turns it into "Type = 0".
            if (Request.QueryString["RecType"] != "-1")
            {
                strWhere += " and Type = " + SqlInt(Request.QueryString["RecType"]);
            }

            BuyRecoredDB ds = new BuyRecoredDB();
            // totalCount is filled by reference with the number of matching rows, not only the
            // rows on this page.
            DataTable dt = ds.GetList(0, strWhere, pageIndex, pageSize, ref totalCount).Tables[0];

            StringBuilder strScript = new StringBuilder();
            strScript.Append("{");

            strScript.Append("\"totalCount\":");
            // totalCount is written as a quoted string with a trailing comma, ready for the table
            // members appended below. With 42 matches this gives {"totalCount":"42", and then the
            // rows.
            strScript.Append("\"" + totalCount + "\",");
            dt.TableName = "EventLog";

            string strJson = MeltaRoJson.DtToJSON(dt);
            if (strJson.Trim() != "")
            {
                // Drops the first and last character of the serializer output so its content
                // merges into the object opened above instead of nesting. If the output is blank,
                // this trimming is skipped.
                strJson = strJson.Remove(0, 1);
                strJson = strJson.Remove(strJson.Length - 1, 1);
            }

            strScript.Append(strJson);
            strScript.Append("}");

            Response.Write(strScript);
            // Ends the request here, before control returns to Page_Load's own Response.End.
            Response.End();
        }

        private void Delete()
        {
            // The IDs value goes unparsed to DeleteBuyRecored, and its return value becomes the
            // whole response body.
            string list = Request.QueryString["IDs"];
            Response.Write(new BuyRecoredDB().DeleteBuyRecored(list));
        }
    }
}
