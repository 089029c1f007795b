/*
 * Shows the logged-in supplier a searchable, paged list of finance settlement summaries, one row
 * per settlement issue. Filter values travel only in the query string. The search and jump buttons
 * redirect with them, InitSearch copies them back into the controls, and GetKeys turns them into a
 * SQL WHERE fragment. BindFinanceSummay passes that fragment with the page number to
 * FinanceSummaryDB, binds the returned rows and builds the pager HTML. The period list must be
 * filled before InitSearch selects a value in it.
 */
using System;
using System.Data;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MeltaRo.DBUtility;
using MeltaRo.Common;
using MeltaRo.Entity;
using MeltaRo.Utility;

namespace MeltaRo.Supplier
{
    /// <summary>
    /// The base class SupplierBase supplies CurrentSupplier, webSite and GetResourceString as they
    /// are used here.
    /// </summary>
    public class FinanceSummarySearch : SupplierBase
    {
        /// <summary>
        /// Holds the DataSet from the latest FinanceSummaryDB search; only its first table is
        /// bound.
        /// </summary>
        protected DataSet ds;
        protected DataTable dt1;
        protected UserControl Header1;
        protected MeltaRo.Supplier.Modules.SupplierMenu SupplierMenu1;
        protected HtmlForm Form1;
        protected DropDownList ddlStatus;
        protected DropDownList ddlPeriod;
        protected TextBox txtOrderNo;
        protected Button btnSearch;
        protected Button btnReset;
        protected DataList dlFinanceSummary;
        protected Panel plPage;
        protected Label lblPagerInfo;
        protected TextBox gopage;
        protected Button go;
        protected Label lbPage;
        protected Panel plNoProduct;

        protected void Page_Load(object sender, EventArgs e)
        {
            // An anonymous visitor gets a message and a redirect script, and Response.End stops
            // the request so nothing below runs without a supplier.
            if (CurrentSupplier == null)
            {
                Response.Write(Utils.ShowMsg("请先登录"));
                Response.Write(Utils.Redirect(webSite + "SupplierLogin.aspx"));
                Response.End();
            }
            // Binding happens only on the first GET, because every button handler redirects to a
            // fresh GET instead of rebinding on the postback.
            if (!IsPostBack)
            {
                // The period list has to be filled before InitSearch runs, because SelectedValue
                // can only pick an item that already exists.
                InitddlPeriod();
                InitSearch();
                BindFinanceSummay("dlFinanceSummary", 15);
            }
        }

        private void InitddlPeriod()
        {
            // AppendDataBoundItems keeps the manual "全部" item (value "0") ahead of the bound
            // issues, and GetKeys treats period "0" as no period filter.
            ddlPeriod.AppendDataBoundItems = true;
            ListItem li = new ListItem("全部", "0");
            ddlPeriod.Items.Add(li);
            // Text and value are both the Issue column, so the selected value is the issue string
            // that GetKeys matches against FinanceSummary.Issue.
            ddlPeriod.DataSource = FinanceSummaryDB.GetFinanceSummaryIssues(CurrentSupplier.SupplierID);
            ddlPeriod.DataTextField = "Issue";
            ddlPeriod.DataValueField = "Issue";
            ddlPeriod.DataBind();
        }

        /// <summary>
        /// 初始化搜索框
        /// </summary>
        protected void InitSearch()
        {
            txtOrderNo.Text = Request.QueryString["orderno"];
            ddlPeriod.SelectedValue = Request.QueryString["period"];
            ddlStatus.SelectedValue = Request.QueryString["status"];
        }

        /// <summary>
        /// 绑定结款信息
        /// </summary>
        /// <param name="dID"></param>
        /// <param name="count"></param>
        public void BindFinanceSummay(string dID, int count)
        {
            int pageSize = count;
            string pageinfo = "0 - 0";
            int page = 1;
            // A missing, empty or "0" page parameter leaves page at 1.
            if (!string.IsNullOrEmpty(Request.QueryString["Page"]) && Request.QueryString["Page"] != "0")
            {
                page = Utils.ReqIntParams("page", 1);
            }

            int count_run = 0;
            // Sends page, page size, sort column, the WHERE fragment and the supplier ID, and
            // count_run receives by ref the total number of matching rows across all pages.
            ds = FinanceSummaryDB.GetFinanceSummaryTables(page, pageSize, "FinanceSummary.Issue", GetKeys(), CurrentSupplier.SupplierID, ref count_run);

            DataTable dt = ds.Tables[0];
            // With no matching rows the pager is hidden and the empty-result panel is shown
            // instead of the list.
            if (count_run == 0)
            {
                //找不到合适的记录
                plPage.Visible = false;
                plNoProduct.Visible = true;
            }
            else
            {
                int v_totalpage = GetTotalPage(count_run, pageSize);

                // A page past the last one, such as a number typed into the jump box, only shows
                // an input error and binds nothing.
                if (page > v_totalpage)
                {
                    Utils.ShowMsg2(this, GetResourceString("InputError"));
                }
                else
                {
                    //批量替换
                    if (page * pageSize < count_run)
                    {
                        pageinfo = ((page - 1) * pageSize + 1) + " - " + (page * pageSize);
                    }
                    else
                    {
                        pageinfo = ((page - 1) * pageSize + 1) + " - " + count_run;
                    }
                    String PageNumbers = "";
                    //页码#
                    for (int i = 0; i < v_totalpage; i++)
                    {
                        if (i + 1 == page)
                        {
                            PageNumbers = PageNumbers + "<b>" + (i + 1) + "</b>  ";
                        }
                        else
                        {
                            // From page 3 on, the window is i in (page-4, page+2), which shows
                            // pages page-2 to page+2; for page 5 that is pages 3 to 7. Pages 1 and
                            // 2 instead show links to pages 1 to 5.
                            if (page >= 3)
                            {
                                // Each link repeats the URL-encoded filters so that moving between
                                // pages keeps the current search.
                                if (i > page - 4 && i < page + 2)
                                    PageNumbers = PageNumbers + "<a href='FinanceSummarySearch.aspx?orderno=" + HttpUtility.UrlEncode(Request.QueryString["orderno"]) +
                         "&period=" + HttpUtility.UrlEncode(Request.QueryString["period"]) +
                       "&status=" + HttpUtility.UrlEncode(Request.QueryString["status"]) +
                                        "&page=" + (i + 1) + "'>" + (i + 1) + "</a>  ";
                            }
                            else
                            {
                                if (i < 5)
                                    PageNumbers = PageNumbers + "<a href='FinanceSummarySearch.aspx?orderno=" + HttpUtility.UrlEncode(Request.QueryString["orderno"]) +
                            "&period=" + HttpUtility.UrlEncode(Request.QueryString["period"]) +
                       "&status=" + HttpUtility.UrlEncode(Request.QueryString["status"]) + "&page=" + (i + 1) + "'>" + (i + 1) + "</a>  ";
                            }
                        }
                    }
                    PagedDataSource objpds = new PagedDataSource();
                    objpds.DataSource = dt.DefaultView;
                    objpds.AllowPaging = true;
                    objpds.PageSize = pageSize + 2;
                    lbPage.Text = PageNumbers;
                    // The DataList is found by the ID the caller passes, and it receives the paged
                    // view of the first result table.
                    DataList dl = (System.Web.UI.WebControls.DataList)FindControl(dID);
                    dl.DataSource = objpds;
                    dl.DataBind();

                    // The resource format gets the current page and total pages inside spans with
                    // ids curpage and totalpage, then the row range and the total row count.
                    lblPagerInfo.Text = string.Format(GetResourceString("FinanceSummaryPagerFormat"),
                        "<span id=\"curpage\">" + page + "</span>",
                        "<span id=\"totalpage\">" + v_totalpage + "</span>",
                        pageinfo,
                        count_run
                    );
                }
            }
        }

        /// <summary>
        /// 取得总页数
        /// </summary>
        /// <param name="count"></param>
        /// <param name="page"></param>
        /// <returns></returns>
        private int GetTotalPage(int count, int page)
        {

            int total;
            if (0 == count % page)
            {
                total = count / page;
            }
            else
            {
                total = count / page + 1;
            }
            return total;
        }

        //根据搜索条件组合SQL语句WHERE条件
        protected string GetKeys()
        {
            // Every search is limited to status 3 or higher. The later conditions are ANDed onto
            // this, so an order number and a period must both match when both are given.
            string keyword = " status >=3 ";

            if (!string.IsNullOrEmpty(Request.QueryString["orderno"]))
            {
                // An order number is first looked up to the issue it belongs to, and the list is
                // then filtered by that issue.
                string issue = MeltaRo.Utility.FinanceDetailDB.GetIssue(Request.QueryString["orderno"].Replace("'", "''"));
                if (!string.IsNullOrEmpty(issue))
                {
                    keyword = keyword + " and FinanceSummary.Issue like '" + issue.Replace("'", "''") + "'";
                }
                else
                {
                    // An order number with no issue adds an always-false condition, so the search
                    // returns no rows instead of ignoring the filter.
                    keyword += " and 1!=1 ";
                }
            }

            // A status list goes into the SQL only if it holds nothing but digits and commas (for
            // example "3,4"); "9999" means every status.
            if (!string.IsNullOrEmpty(Request.QueryString["status"]) && Request.QueryString["status"] != "9999"
                && Regex.IsMatch(Request.QueryString["status"], "^[0-9,]+$"))
            {
                keyword = keyword + " and Status in (" + Request.QueryString["status"] + ")";
            }

            if (!string.IsNullOrEmpty(Request.QueryString["period"]) && Request.QueryString["period"] != "0")
            {
                // Single quotes are doubled so that the period stays inside the SQL string
                // literal.
                keyword = keyword + " and FinanceSummary.Issue like '" + Request.QueryString["period"].Replace("'", "''") + "'";
            }

            return keyword;
        }

        /// <summary>
        /// Maps the status codes to their display text: 3 is 结款中 and 4 is 结款完成. Any other value
        /// returns an empty string.
        /// </summary>
        protected string GetStatus(int status)
        {
            string result = "";
            switch (status)
            {
                case 3:
                    result = "结款中";
                    break;
                case 4:
                    result = "结款完成";
                    break;
            }
            return result;
        }

        protected void btnSearch_Click(object obj, EventArgs args)
        {
            // Puts the filters into the query string, where InitSearch and GetKeys read them on
            // the GET that follows; page is left out so a new search starts at page 1.
            Response.Redirect("FinanceSummarySearch.aspx?orderno=" + txtOrderNo.Text.Trim() +
                              "&status=" + ddlStatus.SelectedValue +
                              "&period=" + ddlPeriod.SelectedValue
            );
        }

        protected void btnReset_Click(object obj, EventArgs args)
        {
            // Redirecting without a query string clears every filter and the page number.
            Response.Redirect("FinanceSummarySearch.aspx");
        }

        /// <summary>
        /// 跳转到某页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void go_Click(object sender, EventArgs e)
        {
            // Same as the search redirect, but also passes the page typed into the jump box.
            Response.Redirect("FinanceSummarySearch.aspx?orderno=" + txtOrderNo.Text.Trim() +
                    "&status=" + ddlStatus.SelectedValue +
                    "&period=" + ddlPeriod.SelectedValue +
                    "&page=" + gopage.Text
            );
        }

        /// <summary>
        /// 明细链接
        /// </summary>
        /// <param name="issue"></param>
        /// <returns></returns>
        protected string CreateLink(string issue)
        {
            // Returns a detail link to BalanceOrderList for a non-empty issue, and an empty string
            // otherwise.
            if (issue != "")
            {
                return "<a href='BalanceOrderList.aspx?issue=" + issue + " '>查看明细</a>";
            }
            else
                return "";
        }

        /// <summary>
        /// 时间构成
        /// </summary>
        /// <param name="start"></param>
        /// <param name="end"></param>
        /// <returns></returns>
        protected string CreateIssue(string start, string end)
        {
            // Joins both parts as "start--end" (for example "a" and "b" give "a--b"), returns
            // whichever single part is present, or returns "" when both are missing.
            if (!string.IsNullOrEmpty(start) && !string.IsNullOrEmpty(end))
            {
                return start + "--" + end;
            }
            else if (!string.IsNullOrEmpty(start))
                return start;
            else if (!string.IsNullOrEmpty(end))
                return end;
            else
                return "";
        }
    }
}
