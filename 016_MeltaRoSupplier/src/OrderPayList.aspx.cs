/*
 * A searchable, paged list of the supplier's finance detail records, filtered by order number, pay
 * type, status and an order date range, fifteen rows per page. The search and go buttons do not
 * filter directly. They redirect to a GET URL that carries the criteria. On that first load,
 * InitSearch copies the criteria back into the form and GetKeys turns them into filter text for
 * FinanceDetailDB. The pager links repeat all five criteria, so the filter survives page changes.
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
using System.Data.SqlClient;
using System.Text.RegularExpressions;

namespace MeltaRo.Supplier
{
    public class OrderPayList : SupplierBase
    {
        protected DataSet ds;
        protected UserControl Header1;
        protected Modules.SupplierMenu SupplierMenu1;
        protected HtmlForm Form1;
        protected TextBox txtOrderID;
        protected DropDownList ddlPayType;
        protected DropDownList ddlStatus;
        protected TextBox txtStartTime;
        protected TextBox txtEndTime;
        protected Button btnSearch;
        protected Button btnReset;
        protected DataList dlOrderPay;
        protected Panel plPage;
        protected Label lblPagerInfo;
        protected TextBox gopage;
        protected Button go;
        protected Label lbPage;
        protected Panel plNoProduct;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (CurrentSupplier == null)
            {
                Response.Write(Utils.ShowMsg("请先登录"));
                Response.Write(Utils.Redirect(webSite + "SupplierLogin.aspx"));
                // Response.End stops the request, so no listing runs without a supplier.
                Response.End();
            }
            if (!IsPostBack)
            {
                // The form is refilled from the request so it shows the criteria now in effect.
                InitSearch();
                BindOrderPayList("dlOrderPay", 15);
            }
        }

        protected void InitSearch()
        {
            // Request[] looks the name up across the query string, form, cookies and server
            // variables, not only the URL.
            txtOrderID.Text =  Request["orderid"];
            txtStartTime.Text = Request["starttime"];
            txtEndTime.Text = Request["endtime"];

            ddlPayType.SelectedValue = Request["paytype"];
            ddlStatus.SelectedValue = Request["status"];
        }

        /// <summary>
        /// Follows the same fetch, range and pager steps as the other list pages, using GetKeys for
        /// the filter. Only Tables[0] of the result is used.
        /// </summary>
        public void BindOrderPayList(string dID, int count)
        {
            int pageSize = count;
            string currentPCount = "0 - 0";
            int currentPage = 1;
            // A missing Page value or "0" keeps page 1.
            if (!string.IsNullOrEmpty(Request.QueryString["Page"]) && Request.QueryString["Page"] != "0")
            {
                currentPage = Utils.ReqIntParams("page", 1);
            }
            int totalCount = 0;
            ds = FinanceDetailDB.GetFinanceDetailTables(currentPage, pageSize, "orderid", GetKeys(), CurrentSupplier.SupplierID, ref totalCount, "FinanceDetail", "FinanceDetailID");
            DataTable dt = ds.Tables[0];

            // No matching rows hides the pager and shows the empty panel.
            if (totalCount == 0)
            {
                plPage.Visible = false;
                plNoProduct.Visible = true;
            }
            else
            {
                int totalPage = GetTotalPage(totalCount, pageSize);
                // A page past the end shows the InputError message and binds nothing.
                if (currentPage > totalPage)
                {
                    Utils.ShowMsg2(this, GetResourceString("InputError"));
                }

                else
                {
                    // Example with size 15 and 40 rows: page 3 gives 45, not less than 40, so the
                    // range is "31 - 40".
                    if (currentPage * pageSize < totalCount)
                    {
                        currentPCount = ((currentPage - 1) * pageSize + 1).ToString() + " - " + (currentPage * pageSize).ToString();
                    }
                    else
                    {
                        currentPCount = ((currentPage - 1) * pageSize + 1).ToString() + " - " + (totalCount).ToString();
                    }
                    string thisName = "";
                    for (int i = 0; i < totalPage; i++)
                    {
                        // Current page bold; from page 3 on, links to pages current-2 through
                        // current+2; on pages 1 and 2, links to the first five pages.
                        if (i + 1 == currentPage)
                        {
                            thisName = thisName + "<b>" + (i + 1) + "</b>  ";
                        }
                        else if (currentPage >= 3)
                        {
                            if (i > currentPage - 4 && i < currentPage + 2)
                            {
                                // Each criterion is URL-encoded so its value arrives intact on the
                                // next load.
                                thisName = thisName + "<a href='OrderPayList.aspx?orderid=" + HttpUtility.UrlEncode(Request["orderid"]) + "&paytype=" + HttpUtility.UrlEncode(Request["paytype"]) + "&status=" + HttpUtility.UrlEncode(Request["status"]) + "&starttime=" + HttpUtility.UrlEncode(Request["starttime"]) + "&endtime=" + HttpUtility.UrlEncode(Request["endtime"]) + "&page=" + (i + 1) + "'>" + (i + 1) + "</a>  ";
                            }
                        }

                        else if (i < 5)
                        {
                            thisName = thisName + "<a href='OrderPayList.aspx?orderid=" + HttpUtility.UrlEncode(Request["orderid"]) + "&paytype=" + HttpUtility.UrlEncode(Request["paytype"]) + "&status=" + HttpUtility.UrlEncode(Request["status"]) + "&starttime=" + HttpUtility.UrlEncode(Request["starttime"]) + "&endtime=" + HttpUtility.UrlEncode(Request["endtime"]) + "&page=" + (i + 1) + "'>" + (i + 1) + "</a>  ";
                        }
                    }
                    PagedDataSource objPds = new PagedDataSource();
                    objPds.DataSource = dt.DefaultView;
                    objPds.AllowPaging = true;
                    objPds.PageSize = pageSize + 2;

                    lbPage.Text = thisName;
                    // The cast throws if dID does not name a DataList.
                    DataList dl = (DataList)FindControl(dID);
                    dl.DataSource = objPds;
                    dl.DataBind();

                    lblPagerInfo.Text = string.Format(GetResourceString("ProductPagerFormat"), "<span id=\"curpage\">" + currentPage + "</span>", "<span id=\"totalpage\">" + totalPage + "</span>", currentPCount, totalCount);
                }

            }
        }


        /// <summary>
        /// Ceiling division of rows by page size; 40 rows at 15 give 3 pages.
        /// </summary>
        private int GetTotalPage(int count, int page)
        {
            int TheTotalPage;
            if (count % page == 0)
            {
                TheTotalPage = count / page;
            }
            else
            {
                TheTotalPage = count / page + 1;
            }
            return TheTotalPage;
        }

        /// <summary>
        /// Accepts only a comma-separated list of optionally negative integers with free spacing.
        /// For example, "1, -1,3" passes, while "", "1,,2" or "a" fail.
        /// </summary>
        private static bool IsIdList(string value)
        {
            return Regex.IsMatch(value, @"^\s*-?\d+\s*(,\s*-?\d+\s*)*$");
        }

        protected string GetKeys()
        {

            // The 1=1 start lets every later condition begin with "and" whether or not an earlier
            // one was added.
            string key = " 1=1 ";

            if (!string.IsNullOrEmpty(Request["orderid"]))
            {
                // Substring match on the order number, with single quotes doubled inside the
                // quoted literal.
                key = key + " and FinanceDetail.OrderNo like '%" + Request["orderid"].Replace("'", "''") + "%'";
            }

            // "9999" stands for all statuses and adds no condition; other values must pass
            // IsIdList before they go into the IN list.
            if (!string.IsNullOrEmpty(Request["status"]) && Request["status"] != "9999" && IsIdList(Request["status"]))
            {
                key = key + " and FinanceDetail.Status in (" + Request["status"] + ")";
            }

            // "0" stands for all pay types; other values must pass IsIdList.
            if (!string.IsNullOrEmpty(Request["paytype"]) && Request["paytype"] != "0" && IsIdList(Request["paytype"]))
            {
                key = key + " and PayType in (" + Request["paytype"] + ")";
            }

            // DateDiff(day, OrderTime, start) < 1 keeps orders placed on or after the start day.
            if (!string.IsNullOrEmpty(Request["starttime"]))
            {
                key = key + " and DateDiff(day, OrderTime, '" + Request["starttime"].Replace("'", "''") + "') < 1";
            }

            if (!string.IsNullOrEmpty(Request["endtime"]))
            {
                // DateDiff(day, OrderTime, end) > -1 keeps orders placed on or before the end day,
                // so both ends are inclusive.
                key = key + " and DateDiff(day, OrderTime, '" + Request["endtime"].Replace("'", "''") + "') > -1";
            }

            return key;
        }

        /// <summary>
        /// Maps -1 through 4 to settlement-state labels; any other code yields an empty string.
        /// </summary>
        protected string GetStatus(int status)
        {
            string statusText = "";
            switch (status)
            {
                case -1: statusText = "无需结款"; break;
                case 0: statusText = "不可结款"; break;
                case 1: statusText = "未结款"; break;
                case 2: statusText = "待结款"; break;
                case 3: statusText = "结款中"; break;
                case 4: statusText = "结款完成"; break;
            }

            return statusText;

        }
        protected void btnSearch_Click(object obj, EventArgs args)
        {

            // No page is passed, so a new search always starts at page 1.
            Response.Redirect("OrderPayList.aspx?orderid=" + txtOrderID.Text.Trim() + "&paytype=" + ddlPayType.SelectedValue + "&status=" + ddlStatus.SelectedValue + "&starttime=" + txtStartTime.Text.Trim() + "&endtime=" + txtEndTime.Text.Trim() );
        }

        protected void go_Click(object sender, EventArgs e)
        {
            // Like the search redirect, but it adds the typed page, which is checked on the next
            // load.
            Response.Redirect("OrderPayList.aspx?orderid=" + txtOrderID.Text.Trim() + "&paytype=" + ddlPayType.SelectedValue + "&status=" + ddlStatus.SelectedValue + "&starttime=" + txtStartTime.Text.Trim() + "&endtime=" + txtEndTime.Text.Trim() + "&page=" + gopage.Text);
        }

        protected string GetViewOrderLink(string orderID)
        {
            string viewOrder = "";
            // An empty id gives no link.
            if (orderID != "")
            {
                viewOrder = "<a href='OrderDetailView.aspx?orderid=" + orderID + "'>查看订单</a>";
            }
            return viewOrder;
        }


    }
} 
