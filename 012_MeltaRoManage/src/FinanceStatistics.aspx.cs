/*
 * Lists and exports supplier settlement summaries in two modes, chosen by the type query value: 0
 * shows per-supplier rows from FinanceSummaryDB and 1 shows per-issue rows from
 * FinanceSummariesDB. All filters travel in the query string. The search, reset and go-to-page
 * buttons redirect with them, and Page_Load copies them back into the controls through InitSearch.
 * GetKeys turns them into a SQL WHERE fragment, and BindFinanceStatistics fetches one page of 15
 * rows, binds the matching DataList and builds the pager. The same URL also answers an AJAX
 * UpdateStatus call, and the export buttons write Excel files built from the same filter.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MeltaRo.Common;
using MeltaRo.Utility;
using System.Text.RegularExpressions;
using MeltaRo.DBUtility;

namespace MeltaRo.Manage
{
    public class FinanceStatistics : AdminBase
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.Label lbTitle;
        protected System.Web.UI.WebControls.Button btnOutputAll;
        protected System.Web.UI.WebControls.RadioButtonList rdlStatisticsType;
        protected System.Web.UI.WebControls.DropDownList ddlStatus;
        protected System.Web.UI.WebControls.DropDownList ddlPeriod;
        protected System.Web.UI.WebControls.TextBox txtStartTime;
        protected System.Web.UI.WebControls.TextBox txtEndTime;
        protected System.Web.UI.WebControls.TextBox txtIssue;
        protected System.Web.UI.WebControls.Panel pnlSupName;
        protected System.Web.UI.WebControls.TextBox txtSupName;
        protected System.Web.UI.WebControls.Button btnSearch;
        protected System.Web.UI.WebControls.Button btnReset;
        protected System.Web.UI.WebControls.DataList dlFinanceStatistics0;
        protected System.Web.UI.WebControls.DataList dlFinanceStatistics1;
        protected System.Web.UI.WebControls.Panel plPage;
        protected System.Web.UI.WebControls.Label lblPagerInfo;
        protected System.Web.UI.WebControls.TextBox gopage;
        protected System.Web.UI.WebControls.Button go;
        protected System.Web.UI.WebControls.Label lbPage;
        protected System.Web.UI.WebControls.Panel plNoProduct;

        /// <summary>
        /// Filled by BindFinanceStatistics; dt0 takes its first table and becomes the DataList
        /// source.
        /// </summary>
        protected DataSet ds;

        protected DataTable dt0;
        protected DataTable dt1;

        protected void Page_Load(object sender, EventArgs e)
        {
            // The check runs before the AJAX branch, so status updates pass the same check as page
            // views.
            CheckPower(CurrentAdmin.Powers.Supplier);

            #region 处理AJAX请求
            // type doubles as the statistics mode, so ordinary list URLs carry it too; only a
            // non-empty Action switches to AJAX handling, and this check also runs on postbacks.
            string type = Utils.ReqStrParams("type", "");
            string action = Utils.ReqStrParams("Action", "");
            if (type.Length > 0 && action.Length > 0)
            {
                switch (action)
                {
                    case "UpdateStatus": //更新结款状态
                        UpdateStatus();
                        break;
                }
                // The response ends for any Action, unknown ones included, so no page markup
                // follows the AJAX reply.
                Response.End();
            }
            #endregion

            if (!IsPostBack)
            {
                InitSearch();
                // Only type=1 selects the per-issue list; any other value, or none, shows the
                // per-supplier list, matching the "0" default used in InitSearch.
                if (!string.IsNullOrEmpty(Request.QueryString["type"]))
                {
                    if (Utils.ReqStrParams("type", "0").Equals("1"))
                    {
                        BindFinanceStatistics("dlFinanceStatistics1", 15
                    , true);
                    }
                    else
                    {
                        BindFinanceStatistics("dlFinanceStatistics0", 15
                    , false);
                    }
                }
                else
                {
                    BindFinanceStatistics("dlFinanceStatistics0", 15
                    , false);
                }
            }
        }

        protected void InitSearch()
        {
            // The filter controls are restored from the query string, so after each redirect the
            // URL decides what is shown; the supplier-name box is visible only in per-supplier
            // mode (index 0).
            ddlStatus.SelectedValue = Request.QueryString["status"];
            rdlStatisticsType.SelectedValue = Request.QueryString["type"] == null ? "0" : Request.QueryString["type"];
            txtStartTime.Text = Request.QueryString["starttime"];
            txtEndTime.Text = Request.QueryString["endtime"];
            txtIssue.Text = Request.QueryString["issue"];
            txtSupName.Text = Request.QueryString["supname"];
            pnlSupName.Visible = (rdlStatisticsType.SelectedIndex == 0);
        }

        public void BindFinanceStatistics(string dID, int count, bool isFinanceSummaries)
        {
            int rCount = count;
            string pagerInfo = "0 - 0";
            int Page = 1;
            // A missing page or page=0 keeps page 1; Page and page read the same key because
            // query-string names are case-insensitive.
            if (!string.IsNullOrEmpty(Request.QueryString["Page"]) && Request.QueryString["Page"] != "0")
            {
                Page = Utils.ReqIntParams("page", 1);
            }
            int recCount = 0;

            if (isFinanceSummaries)
            {
                // recCount comes back by reference as the total number of matching records across
                // all pages, not only those in this page.
                ds = FinanceSummariesDB.GetFinanceSummariesStatistics(Page, rCount, GetKeys(true), ref recCount);
            }
            else
            {
                ds = FinanceSummaryDB.GetFinanceSummaryStatistics(Page, rCount, GetKeys(false), ref recCount);
            }

            dt0 = ds.Tables[0];

            // With no records the pager is hidden, the empty-result panel is shown and nothing is
            // bound.
            if (recCount == 0)
            {
                plPage.Visible = false;
                plNoProduct.Visible = true;
            }
            else
            {
                //计算总页数要显示多少个页码
                int PageCountAll = GetTotalPage(recCount, rCount);
                // A page past the end, e.g. page=5 with 31 records at 15 per page (3 pages), shows
                // an error message and binds nothing.
                if (Page > PageCountAll)
                {
                    Utils.ShowMsg2(this, GetResourceString("InputError"));
                }
                else
                {
                    // Builds the range label: with 31 records at 15 per page, page 2 gives 30 < 31
                    // and so "16 - 30", while page 3 gives 45 >= 31 and so "31 - 31".
                    if (Page * rCount < recCount)
                    {
                        pagerInfo = (((Page - 1) * rCount) + 1) + " - " + (Page * rCount); ;
                    }
                    else
                    {
                        pagerInfo = (((Page - 1) * rCount) + 1) + " - " + recCount;
                    }

                    //计算页码
                    string strList = "";
                    // The current page is bold and unlinked. On pages 1 and 2 the links cover
                    // pages 1-5; otherwise i runs from Page-3 to Page+1, giving pages Page-2 to
                    // Page+2, e.g. page 5 shows 3 4 [5] 6 7. The loop bound keeps every link
                    // within PageCountAll.
                    for (int i = 0; i < PageCountAll; i++)
                    {
                        if (i + 1 == Page)
                        {
                            strList += "<b>" + (i + 1) + "</b>  ";
                        }
                        else if (Page < 3)
                        {
                            if (i < 5)
                            {
                                strList += GetPageLink(i + 1);
                            }
                        }
                        else if (Page >= 3)
                        {
                            if (i > Page - 4 && i < Page + 2)
                            {
                                strList += GetPageLink(i + 1);
                            }
                        }
                    }

                    // The page number and size were already passed to the database call. The
                    // PagedDataSource size is one above that count and its page index stays at 0,
                    // so every returned row is shown.
                    PagedDataSource Pds = new PagedDataSource();
                    Pds.DataSource = dt0.DefaultView;
                    Pds.AllowPaging = true;
                    Pds.PageSize = rCount + 1;
                    lbPage.Text = strList;
                    // dID must be the ID of a DataList on this page: a missing ID leaves a null
                    // reference, and a control of another type fails the cast.
                    DataList FinanceStatistics = (DataList)FindControl(dID);    
                    FinanceStatistics.DataSource = Pds;
                    FinanceStatistics.DataBind();
                    //总页数

                    lblPagerInfo.Text = string.Format(GetResourceString("FinanceStatisticsPagerFormat"),
                        "<span id=\"curpage\">" + Page + "</span>",
                        "<span id=\"totalpage\">" + PageCountAll + "</span>",
                        pagerInfo,
                        recCount);
                }
            }
        }

        /// <summary>
        /// 根据记录数及每页最大值确定总页数
        /// </summary>
        /// <param name="count"></param>
        /// <param name="page"></param>
        /// <returns></returns>
        private int GetTotalPage(int count, int page)
        {
            int totalPage;
            int newCount = count;
            // Here page is the page size, not a page number, and the result rounds up: 30 records
            // at 15 per page give 2 pages, 31 give 2 + 1 = 3; a size of 0 would divide by zero.
            if (newCount % page == 0)
            {
                totalPage = newCount / page;
            }
            else
            {
                totalPage = (newCount / page) + 1;
            }
            return totalPage;
        }

        private string GetPageLink(int page)
        {
            // Rebuilds the current search URL with another page number, so paging keeps the
            // filters. type, status and issue come from the query string; the dates and supplier
            // name come from the text boxes that InitSearch filled from it. Each value is
            // URL-encoded, and the whole URL is attribute-encoded for the href.
            string url = "FinanceStatistics.aspx?type=" + HttpUtility.UrlEncode(Request.QueryString["type"])
                + "&status=" + HttpUtility.UrlEncode(Request.QueryString["status"])
                + "&issue=" + HttpUtility.UrlEncode(Request.QueryString["issue"])
                + "&starttime=" + HttpUtility.UrlEncode(txtStartTime.Text.Trim())
                + "&endtime=" + HttpUtility.UrlEncode(txtEndTime.Text.Trim())
                + "&supname=" + HttpUtility.UrlEncode(txtSupName.Text.Trim())
                + "&page=" + page;
            return "<a href='" + HttpUtility.HtmlAttributeEncode(url) + "'>" + page + "</a>  ";
        }

        private static bool IsIdList(string value)
        {
            // Accepts only comma-separated integers with optional minus signs and no spaces, such
            // as "2" or "2,3,-1". Any other value, null included, makes GetKeys drop the status
            // filter; a value that passes is pasted unquoted into an IN list.
            return value != null && Regex.IsMatch(value, @"^-?\d+(,-?\d+)*$");
        }

        private static string EscapeSql(string value)
        {
            // Doubles each single quote so the value can sit inside a quoted SQL literal, e.g.
            // O'Neil becomes O''Neil; null becomes an empty string.
            return value == null ? "" : value.Replace("'", "''");
        }

        protected string GetKeys(bool isFinanceSummaries)
        {
            // The fragment starts with 1=1 so each filter can be appended with " and " whether or
            // not another came before; the result is handed to the DB calls as the filter.
            string sqlKey = " 1=1 ";
            if (isFinanceSummaries)
            {
                // Status 9999 adds no status condition, so rows of every status are listed.
                if (!string.IsNullOrEmpty(Request.QueryString["status"])
                && Request.QueryString["status"] != "9999"
                && IsIdList(Request.QueryString["status"]))
                {
                    sqlKey += " and Status in (" + Request.QueryString["status"] + ")";
                }
                if (!string.IsNullOrEmpty(Request.QueryString["issue"]))
                    sqlKey += " and FinanceSummaries.issue = '" + Request.QueryString["issue"].Replace("'", "''") + "'";

                // The date range selects issues from FinanceIssue. DateDiff(day, starttime, X) <=
                // 0 keeps issues starting on or after X, and DateDiff(day, endtime, Y) >= 0 keeps
                // issues ending on or before Y, so only issues wholly inside the range match. The
                // dates are read through Request, which also searches form and cookie values,
                // while status and issue come from the query string only.
                if (!string.IsNullOrEmpty(Request["starttime"])
                        || !string.IsNullOrEmpty(Request["endtime"]))
                {
                    sqlKey += " and FinanceSummaries.Issue in (Select Issue From FinanceIssue where 1=1 ";
                    if (!string.IsNullOrEmpty(Request["starttime"]))
                    {
                        sqlKey += " and DateDiff(day, starttime, '" + EscapeSql(Request["starttime"]) + "') <=0";
                    }
                    if (!string.IsNullOrEmpty(Request["endtime"]))
                    {
                        sqlKey += " and DateDiff(day, endtime, '" + EscapeSql(Request["endtime"]) + "') >=0";
                    }
                    sqlKey += " )";
                }
            }
            else
            {
                // The equality subquery expects the supplier name to match at most one Supplier
                // row; a name with no match yields no rows.
                if (!string.IsNullOrEmpty(Request["supname"]))
                {
                    sqlKey += " and FinanceSummary.SupplierID =(Select SupplierID From Supplier where SupplierName='" + EscapeSql(Request.QueryString["supname"]) + "')";
                }

                if (!string.IsNullOrEmpty(Request.QueryString["status"])
                    && Request.QueryString["status"] != "9999"
                    && IsIdList(Request.QueryString["status"]))
                {
                    sqlKey += " and FinanceSummary.Status in (" + Request.QueryString["status"] + ")";
                }
                if (!string.IsNullOrEmpty(Request.QueryString["issue"]))
                    sqlKey += " and FinanceSummary.issue = '" + Request.QueryString["issue"].Replace("'", "''") + "'";


                if (!string.IsNullOrEmpty(Request["starttime"])
                        || !string.IsNullOrEmpty(Request["endtime"]))
                {
                    sqlKey += " and FinanceSummary.Issue in (Select Issue From FinanceIssue where 1=1 ";
                    if (!string.IsNullOrEmpty(Request["starttime"]))
                    {
                        sqlKey += " and DateDiff(day, starttime, '" + EscapeSql(Request["starttime"]) + "') <= 0";
                    }
                    if (!string.IsNullOrEmpty(Request["endtime"]))
                    {
                        sqlKey += " and DateDiff(day, endtime, '" + EscapeSql(Request["endtime"]) + "') >=0";
                    }
                    sqlKey += " )";
                }
            }

            return sqlKey;
        }

        protected string GetStatus(int status)
        {
            string readyStatus = "";
            // Maps settlement status codes 2, 3 and 4 to ready to settle, settling and settled;
            // any other code gives an empty string.
            switch (status)
            {
                case 2:
                    readyStatus = "可以结款";
                    break;
                case 3:
                    readyStatus = "结款中";
                    break;
                case 4:
                    readyStatus = "结款完成";
                    break;
            }
            return readyStatus;
        }

        protected bool IsShowLinkButton(int id)
        {
            bool showLinkButton = true;
            // Only an id of 0 hides the link button; every other value, negatives included, shows
            // it.
            if (Convert.ToInt32(id) == 0)
            {
                showLinkButton = false;
            }
            return showLinkButton;
        }

        protected void btnSearch_Click(object obj, EventArgs args)
        {
            // Search reloads by GET with the filters in the URL and no page number, so results
            // restart on page 1 and Page_Load rebuilds everything from the query string.
            string url = "FinanceStatistics.aspx?type=" + rdlStatisticsType.SelectedValue +"&status=" + ddlStatus.SelectedValue
                        + "&issue=" + txtIssue.Text.Trim() + "&starttime=" + txtStartTime.Text.Trim()
                        + "&endtime=" + txtEndTime.Text.Trim() + "&supname=" + txtSupName.Text.Trim();

            Response.Redirect(url);
        }

        protected void btnReset_Click(object obj, EventArgs args)
        {
            // Dropping every parameter returns to the per-supplier list with no filters.
            Response.Redirect("FinanceStatistics.aspx");
        }

        protected void go_Click(object sender, EventArgs e)
        {

            // Same URL as search plus the page typed into gopage; BindFinanceStatistics reports a
            // page beyond the total.
            Response.Redirect("FinanceStatistics.aspx?type=" + rdlStatisticsType.SelectedValue 
                + "&status=" + ddlStatus.SelectedValue
                + "&issue=" + txtIssue.Text.Trim() + "&starttime=" + txtStartTime.Text.Trim()
                + "&endtime=" + txtEndTime.Text.Trim() + "&supname=" + txtSupName.Text.Trim()
                + "&page=" + gopage.Text);
        }

        /// <summary>
        /// 导出按钮事件方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnOutput_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// 导出全部按钮事件方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnOutputAll_Click(object sender, EventArgs e)
        {
            string strFileName = "";
            // Index 0 exports per-supplier rows and any other index exports per-issue rows. Both
            // use the same GetKeys filter as the list but cover every matching record rather than
            // one page, and the file name ends with today's date in yyyy-MM-dd form.
            if (rdlStatisticsType.SelectedIndex == 0)
            {
                strFileName = "财务汇总表(按商家汇总) " + DateTime.Now.ToString("yyyy-MM-dd");
                CreateXlsByFinanceSummary(FinanceSummaryDB.GetExcelFinanceSummary(GetKeys(false), "FinanceSummaryID")
                    , strFileName);
            }
            else
            {
                strFileName = "财务汇总表(按期数汇总) " + DateTime.Now.ToString("yyyy-MM-dd");
                CreateXlsByFinanceSummaries(FinanceSummariesDB.GetExcelFinanceSummaries(GetKeys(true), "FinanceSummariesID")
                   , strFileName);
            }
        }

        protected string ExportCommandArgument(string arg1, string arg2, string arg3)
        {
            // Packs issue, supplier ID and a label into one command argument for btnExport0_Click,
            // which splits on '|' and reads exactly these three positions; a '|' inside a value
            // would shift them.
            return arg1 + "|" + arg2 + "|" + arg3;
        }       

        /// <summary>
        /// 财务汇总导入
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnInput_Click(object sender, EventArgs e)
        {
            Response.Redirect("InportFinanceStatistics.aspx");
        }

        /// <summary>
        /// Writes the per-supplier column set: six settlement columns plus supplier name, bank card
        /// number, bank location and account holder, with widths auto-fitted before the file goes
        /// to the client.
        /// </summary>
        public void CreateXlsByFinanceSummary(DataTable dtData, string FileName)
        {
            MeltaRo.Utility.ExcelBook eb = new MeltaRo.Utility.ExcelBook(dtData, FileName);
            MeltaRo.Utility.ExcelColumnCollection excols = new MeltaRo.Utility.ExcelColumnCollection();
            #region 设置列
            excols.Add(new MeltaRo.Utility.ExcelColumn("结款期号"));
            excols.Add(new MeltaRo.Utility.ExcelColumn("订单结款金额"));
            excols.Add(new MeltaRo.Utility.ExcelColumn("退款金额"));
            excols.Add(new MeltaRo.Utility.ExcelColumn("佣金"));
            excols.Add(new MeltaRo.Utility.ExcelColumn("应付账款"));
            excols.Add(new MeltaRo.Utility.ExcelColumn("财务转账状态"));
            excols.Add(new MeltaRo.Utility.ExcelColumn("供应商"));
            excols.Add(new MeltaRo.Utility.ExcelColumn("供应商银行卡号"));
            excols.Add(new MeltaRo.Utility.ExcelColumn("开户银行所在地"));
            excols.Add(new MeltaRo.Utility.ExcelColumn("银行卡开户名"));
            eb.AddColumnNamesCollection(excols);
            #endregion
            eb.IsAutoFitWidth = true;
            eb.WriteExcelToClient(FileName);
        }

        /// <summary>
        /// Writes only the six settlement columns, without the supplier and bank details of the
        /// per-supplier export.
        /// </summary>
        public void CreateXlsByFinanceSummaries(DataTable dtData, string FileName)
        {
            MeltaRo.Utility.ExcelBook eb = new MeltaRo.Utility.ExcelBook(dtData, FileName);
            MeltaRo.Utility.ExcelColumnCollection excols = new MeltaRo.Utility.ExcelColumnCollection();
            #region 设置列
            excols.Add(new MeltaRo.Utility.ExcelColumn("结款期号"));
            excols.Add(new MeltaRo.Utility.ExcelColumn("订单结款金额"));
            excols.Add(new MeltaRo.Utility.ExcelColumn("退款金额"));
            excols.Add(new MeltaRo.Utility.ExcelColumn("佣金"));
            excols.Add(new MeltaRo.Utility.ExcelColumn("应付账款"));
            excols.Add(new MeltaRo.Utility.ExcelColumn("财务转账状态"));
            eb.AddColumnNamesCollection(excols);
            #endregion
            eb.IsAutoFitWidth = true;
            eb.WriteExcelToClient(FileName);
        }

        protected void btnExport0_Click(object sender, EventArgs e)
        {
            LinkButton btn = (LinkButton)sender;
            string[] args = btn.CommandArgument.Trim().Split('|');
            
            // The status update runs before the export is built. args[1] must be an integer
            // supplier ID or Convert.ToInt32 throws, and args[2] begins the file name.
            FinanceSummaryDB.UpdateFinancesStatus(args[0], Convert.ToInt32(args[1]));
            string strSQL = "Issue= " + args[0] + "";
            strSQL += " and supplierid= " + args[1];
            CreateXlsByFinanceSummary(FinanceSummaryDB.GetExcelFinanceSummary(strSQL, "FinanceSummaryID"), args[2] + " 第 " + args[0] + " 期的财务汇总表");
        }

        protected void btnExport1_Click(object sender, EventArgs e)
        {
            LinkButton btn = (LinkButton)sender;
            string args = btn.CommandArgument.Trim();

            // Here the command argument is just the issue; after the per-issue status update, the
            // export lists that issue's per-supplier rows with the per-supplier column set.
            FinanceSummariesDB.UpdateFinancesStatus(args);
            string strSQL = "issue= " + args + "";
            CreateXlsByFinanceSummary(FinanceSummaryDB.GetExcelFinanceSummary(strSQL, "FinanceSummaryID"), "" + args + " 期的财务汇总表");   
        }

        protected void rdlStatisticsType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Switching to per-issue mode hides and clears the supplier name, so a later search
            // URL carries no supname filter.
            if (rdlStatisticsType.SelectedIndex == 1)
            {
                pnlSupName.Visible = false;
                txtSupName.Text = "";
            }
            else
            {
                pnlSupName.Visible = true;
            }
        }

        /// <summary>
        /// 更新结款状态
        /// </summary>
        private void UpdateStatus()
        {
            int intSid = Utils.ReqIntParams("sid", -1);
            // The issue is parsed with a fallback of 0 and turned back into text, so a non-numeric
            // issue is sent as "0"; sid defaults to -1.
            int intIssue = Utils.ReqStrParams("issue", "0").ConvertToInt32(0);
            string serialNumber = Utils.ReqStrParams("serialnumber", "");
            string remark = Utils.ReqStrParams("remark", "");
            int result_type = 0;
            string result_msg = string.Empty;
            // The admin's ID and real name go with the update; result_type comes back by
            // reference, and 0 means success.
            FinanceSummaryDB.UpdateFinancesStatus_Step4(intIssue.ToString(), intSid, serialNumber, remark, CurrentAdmin.AdminID, CurrentAdmin.RealName, ref result_type, ref result_msg);
            // The AJAX caller receives the literal ok on success and the message from the update
            // otherwise.
            Response.Write(result_type.Equals(0) ? "ok" : result_msg); 
        }
    }
}
