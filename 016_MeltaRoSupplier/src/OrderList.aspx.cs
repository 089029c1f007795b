/*
 * Lists the signed-in supplier's orders with filters and a pager, and merges the table cells of
 * rows that belong to the same order. Every filter lives in the query string. The search and go
 * buttons only redirect with new parameters. On a GET, InitSearch copies those parameters back
 * into the controls, and GetOrderList turns them into a WHERE fragment through GetKeys.
 * GetOrderList then fetches one page from OrderDB, builds the page-number links, binds the
 * repeater and writes the pager text. Any failure in that path shows the empty-results panel.
 */
namespace MeltaRo.Supplier
{
    using System;
    using System.Data;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using MeltaRo.Supplier.Modules;
    using MeltaRo.Common;
    using MeltaRo.Utility;

    /// <summary>
    /// OrderList 的摘要说明。
    /// </summary>
    public class OrderList : SupplierBase
    {
        #region 控件及变量定义
        protected System.Web.UI.WebControls.TextBox txtOrderNo;
		protected System.Web.UI.WebControls.TextBox txtReceiverName;
        protected System.Web.UI.WebControls.DropDownList ddlStatus;
        protected System.Web.UI.WebControls.DropDownList ddlPayType;
        protected System.Web.UI.WebControls.TextBox txtStartTime;
        protected System.Web.UI.WebControls.TextBox txtEndTime;
        protected System.Web.UI.WebControls.Button btnSearch;
        protected System.Web.UI.WebControls.Button btnReset;
        
        protected System.Web.UI.WebControls.Repeater rptOrder;

        #region 分页控件及变量

        protected System.Web.UI.WebControls.Panel plPage;
        protected System.Web.UI.WebControls.Label lblPagerInfo;
        protected System.Web.UI.WebControls.TextBox gopage;
        protected System.Web.UI.WebControls.Button go;
        protected System.Web.UI.WebControls.Label lbPage;
        protected System.Web.UI.WebControls.Panel plNoProduct;
        #endregion

        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected Header Header1;
        protected SupplierMenu SupplierMenu1;


        protected DataSet ds;
        /// <summary>
        /// Rows returned by OrderDB.GetOrderList for the current page, bound through a
        /// PagedDataSource.
        /// </summary>
        protected DataTable dt;
        /// <summary>
        /// Filled through a ref argument by OrderDB.GetOrderList, and then used as the
        /// PagedDataSource page size.
        /// </summary>
        protected int pageQuantity;
        /// <summary>
        /// Filled through a ref argument by OrderDB.GetOrderList; nothing here reads it.
        /// </summary>
        protected decimal pageTotalPrice;
        #endregion

        #region 页面初始化判断是否登录

        protected void Page_Load(object sender, System.EventArgs e)
        {
            if (CurrentSupplier == null)
            {
                // Writes a message and a redirect script, then ends the response so no order query
                // runs without a supplier.
                Response.Write(Utils.ShowMsg("请先登录"));
                Response.Write(Utils.Redirect(webSite + "SupplierLogin.aspx"));
                Response.End();
            }

            // Data is bound only on GET requests. Button postbacks redirect back to a GET carrying
            // the new query string, which is what rebinds the list.
            if (!IsPostBack)
            {
                InitSearch();
                GetOrderList("rptOrder", 15);
            }
        }

        #endregion

        /// <summary>
        /// 初始化查询界面
        /// </summary>
        private void InitSearch()
        {
            // Restores the filter controls from the query string, so the form matches the list
            // after a redirect or a page-link click.
            txtOrderNo.Text = Request.QueryString["orderno"];
            txtStartTime.Text = Request.QueryString["starttime"];
            txtEndTime.Text = Request.QueryString["endtime"];
            ddlPayType.SelectedValue = Request.QueryString["paytype"];
            ddlStatus.SelectedValue = Request.QueryString["status"];
            txtReceiverName.Text = Request.QueryString["Name"];
        }

        #region 绑定订单数据
        /// <summary>
        /// dID names the repeater to bind, and count is the page size (15 from Page_Load). The
        /// cell-merging step always works on rptOrder, whatever dID names.
        /// </summary>
        private void GetOrderList(string dID, int count)
        {
            try
            {
                int nPageSize = count;
                // Row range text shown in the pager line. It stays "0 - 0" only on paths that
                // return before the range is computed.
                string every = "0 - 0";
                int currentPageIndex = 1;


                // Page number from the query string, with 1 passed as the default.
                currentPageIndex = Utils.ReqIntParams("page", 1);

                // 记录总数
                int _recordCount = 0;
                int pageSize = 0;

                // The ref arguments return the total record count, a page size, pageQuantity and
                // pageTotalPrice. The filter text comes from GetKeys, and the supplier ID limits
                // the result to this supplier.
                dt = OrderDB.GetOrderList(currentPageIndex, nPageSize, GetKeys(), CurrentSupplier.SupplierID, ref _recordCount, ref pageSize, ref pageQuantity, ref pageTotalPrice);

                // No matching orders: the pager is hidden and the empty-results panel is shown
                // instead.
                if (_recordCount == 0)
                {
                    plPage.Visible = false;
                    plNoProduct.Visible = true;
                }
                else
                {
                    int pageCount = GetTotalPage(_recordCount, nPageSize);
                    // A page number past the last page shows the InputError message and leaves the
                    // list unbound.
                    if (currentPageIndex > pageCount)
                    {
                        Utils.ShowMsg2(this, GetResourceString("InputError"));
                        return;
                    }

                    // Range of rows on this page. With 15 per page and 40 records, page 2 gives
                    // "16 - 30" (30 < 40). Page 3 gives "31 - 40", because 45 is not below 40, so
                    // the end is capped at the record count.
                    if (currentPageIndex * nPageSize < _recordCount)
                    {
                        every = string.Format("{0} - {1}", (currentPageIndex - 1) * nPageSize + 1, currentPageIndex * nPageSize);
                    }
                    else
                    {
                        every = string.Format("{0} - {1}", (currentPageIndex - 1) * nPageSize + 1, _recordCount);
                    }

                    string pageLinks = "";

                    #region 页码条
                    // Only a window of page numbers becomes links. From page 3 on, the links cover
                    // page numbers current-3 to current+2; for page 6 that is pages 3 to 8. Pages
                    // 1 and 2 show links for pages 1 to 5. The current page is always bold text,
                    // not a link.
                    for (int i = 0; i < pageCount; i++)
                    {
                        if (i + 1 == currentPageIndex)
                        {
                            pageLinks += "<b>" + (i + 1) + "</b>  ";
                        }
                        else
                        {
                            if (currentPageIndex >= 3)
                            {
                                if (i >= currentPageIndex - 4 && i < currentPageIndex + 2)
                                {
                                    // Each link repeats every filter parameter, so paging keeps
                                    // the current search.
                                    pageLinks += "<a href='OrderList.aspx?orderNo=" + LinkValue(Request.QueryString["orderno"]) + "&name=" + LinkValue(Request.QueryString["name"]) + "&paytype=" + LinkValue(Request.QueryString["paytype"]) + "&status=" + LinkValue(Request.QueryString["status"]) + "&starttime=" + LinkValue(Request.QueryString["starttime"]) + "&endtime=" + LinkValue(Request.QueryString["endtime"]) + "&page=" + (i + 1) + "'>" + (i + 1) + "</a>  ";
                                }
                            }
                            else
                            {
                                if (i < 5)
                                {
                                    pageLinks += "<a href='OrderList.aspx?orderNo=" + LinkValue(Request.QueryString["orderno"]) + "&name=" + LinkValue(Request.QueryString["name"]) + "&paytype=" + LinkValue(Request.QueryString["paytype"]) + "&status=" + LinkValue(Request.QueryString["status"]) + "&starttime=" + LinkValue(Request.QueryString["starttime"]) + "&endtime=" + LinkValue(Request.QueryString["endtime"]) + "&page=" + (i + 1) + "'>" + (i + 1) + "</a>  ";
                                }
                            }
                        }
                    }
                    // CurrentPageIndex is left at its default of 0. The repeater therefore shows
                    // the first PageSize rows of the table OrderDB already returned for this page.
                    PagedDataSource objPds = new PagedDataSource();
                    objPds.DataSource = dt.DefaultView;
                    objPds.AllowPaging = true;
                    objPds.PageSize = pageQuantity;
                    lbPage.Text = pageLinks;
                    #endregion

                    Repeater dlist = (Repeater)this.FindControl(dID);
                    dlist.DataSource = objPds;
                    dlist.DataBind();

                    #region 合并同一订单的单元格
                    // Walks from the last item up to the second, comparing each row's order number
                    // with the row above. When they match, the lower cells are hidden and their
                    // spans are added to the upper cells. Walking backward makes spans pile up on
                    // the first row of each run. For three rows of one order: at i=2, item 1 gets
                    // span 2; at i=1, item 0 gets span 3. Only adjacent rows merge. With zero or
                    // one item the loop does nothing. Every item must contain all seven cells; a
                    // missing one throws into the outer catch.
                    for (int i = rptOrder.Items.Count -1; i > 0; i--)
                    {
                        HtmlTableCell tdOrderNo = rptOrder.Items[i - 1].FindControl("tdOrderNo") as HtmlTableCell;
                        HtmlTableCell tdLastOrderNo = rptOrder.Items[i].FindControl("tdOrderNo") as HtmlTableCell;

                        HtmlTableCell tdOrderPrice = rptOrder.Items[i - 1].FindControl("tdTotalPrice") as HtmlTableCell;
                        HtmlTableCell tdLastOrderPrice = rptOrder.Items[i].FindControl("tdTotalPrice") as HtmlTableCell;

                        HtmlTableCell tdReceiver = rptOrder.Items[i - 1].FindControl("tdReceiverName") as HtmlTableCell;
                        HtmlTableCell tdLastReceiver = rptOrder.Items[i].FindControl("tdReceiverName") as HtmlTableCell;

                        HtmlTableCell tdShipTime = rptOrder.Items[i - 1].FindControl("tdShipTime") as HtmlTableCell;
                        HtmlTableCell tdLastShipTime = rptOrder.Items[i].FindControl("tdShipTime") as HtmlTableCell;

                        HtmlTableCell tdPayTime = rptOrder.Items[i - 1].FindControl("tdPayTime") as HtmlTableCell;
                        HtmlTableCell tdLastPayTime = rptOrder.Items[i].FindControl("tdPayTime") as HtmlTableCell;

                        HtmlTableCell tdStatus = rptOrder.Items[i - 1].FindControl("tdStatus") as HtmlTableCell;
                        HtmlTableCell tdLasttdStatus = rptOrder.Items[i].FindControl("tdStatus") as HtmlTableCell;

                        HtmlTableCell tdOperator = rptOrder.Items[i - 1].FindControl("tdOperator") as HtmlTableCell;
                        HtmlTableCell tdLastOperator = rptOrder.Items[i].FindControl("tdOperator") as HtmlTableCell;


                        // RowSpan reads -1 when the attribute is not set, so it is treated as 1
                        // before any sums are made.
                        tdLastOrderNo.RowSpan = tdLastOrderNo.RowSpan == -1 ? 1 : tdLastOrderNo.RowSpan;
                        tdOrderNo.RowSpan = tdOrderNo.RowSpan == -1 ? 1 : tdOrderNo.RowSpan;

                        tdLastOrderPrice.RowSpan = tdLastOrderPrice.RowSpan == -1 ? 1 : tdLastOrderPrice.RowSpan;
                        tdOrderPrice.RowSpan = tdOrderPrice.RowSpan == -1 ? 1 : tdOrderPrice.RowSpan;

                        tdLastReceiver.RowSpan = tdLastReceiver.RowSpan == -1 ? 1 : tdLastReceiver.RowSpan;
                        tdReceiver.RowSpan = tdReceiver.RowSpan == -1 ? 1 : tdReceiver.RowSpan;

                        tdLastShipTime.RowSpan = tdLastShipTime.RowSpan == -1 ? 1 : tdLastShipTime.RowSpan;
                        tdShipTime.RowSpan = tdShipTime.RowSpan == -1 ? 1 : tdShipTime.RowSpan;

                        tdLastPayTime.RowSpan = tdLastPayTime.RowSpan == -1 ? 1 : tdLastPayTime.RowSpan;
                        tdPayTime.RowSpan = tdPayTime.RowSpan == -1 ? 1 : tdPayTime.RowSpan;

                        tdLasttdStatus.RowSpan = tdLasttdStatus.RowSpan == -1 ? 1 : tdLasttdStatus.RowSpan;
                        tdStatus.RowSpan = tdStatus.RowSpan == -1 ? 1 : tdStatus.RowSpan;

                        tdLastOperator.RowSpan = tdLastOperator.RowSpan == -1 ? 1 : tdLastOperator.RowSpan;
                        tdOperator.RowSpan = tdOperator.RowSpan == -1 ? 1 : tdOperator.RowSpan;

                        // Order number text is the only thing compared. The price, receiver,
                        // times, status and operator cells merge along with it.
                        if (tdLastOrderNo.InnerText == tdOrderNo.InnerText)
                        {
                            tdLastOrderNo.Visible = false;
                            tdOrderNo.RowSpan = tdOrderNo.RowSpan + tdLastOrderNo.RowSpan;

                            tdLastOrderPrice.Visible = false;
                            tdOrderPrice.RowSpan = tdOrderPrice.RowSpan + tdLastOrderPrice.RowSpan;

                            tdLastReceiver.Visible = false;
                            tdReceiver.RowSpan = tdReceiver.RowSpan + tdLastReceiver.RowSpan;

                            tdLastShipTime.Visible = false;
                            tdShipTime.RowSpan = tdShipTime.RowSpan + tdLastShipTime.RowSpan;

                            tdLastPayTime.Visible = false;
                            tdPayTime.RowSpan = tdPayTime.RowSpan + tdLastPayTime.RowSpan;

                            tdLasttdStatus.Visible = false;
                            tdStatus.RowSpan = tdStatus.RowSpan + tdLasttdStatus.RowSpan;

                            tdLastOperator.Visible = false;
                            tdOperator.RowSpan = tdOperator.RowSpan + tdLastOperator.RowSpan;
                        }
                    }
                    #endregion
                    
                    #region 绑定页码信息
                    // The resource format takes {0} current page, {1} total pages, {2} the row
                    // range and {3} the record count. The spans carry curpage and totalpage ids.
                    lblPagerInfo.Text = string.Format(
                        GetResourceString("OrderPagerFormat"),
                        "<span id=\"curpage\">" + currentPageIndex + "</span>",
                        "<span id=\"totalpage\">" + pageCount + "</span>",
                        every,
                        _recordCount
                        );
                    #endregion
                }
                #endregion

            }
            catch
            {
                // Any exception while querying or binding is shown as an empty result.
                plPage.Visible = false;
                plNoProduct.Visible = true;
            }
        }

        /// <summary>
        /// URL-encodes a query-string value, then HTML-encodes the result, because it is placed
        /// inside a single-quoted href attribute.
        /// </summary>
        private static string LinkValue(string value)
        {
            return HttpUtility.HtmlEncode(HttpUtility.UrlEncode(value));
        }

        #region 获取总页码总数
        /// <summary>
        /// 获取总页码总数
        /// </summary>
        /// <param name="count"></param>
        /// <param name="page"></param>
        /// <returns></returns>
        private int GetTotalPage(int count, int page)
        {
            int pageCount;//页数
            int totalCount = count; //总记录条数
            // Ceiling division of records by page size. For example, 40 records at 15 per page
            // gives 40 / 15 + 1 = 3, while 30 records gives 2. The page size must not be zero.
            if (totalCount % page == 0)
            {
                pageCount = totalCount / page;
            }
            else
            {
                pageCount = totalCount / page + 1;
            }
            return pageCount;
        }
        #endregion

        #region 获取查询关键字
        /// <summary>
        /// 获取查询关键字
        /// </summary>
        /// <returns>查询关键字</returns>
        protected string GetKeys()
        {
            // Starts with " 1=1 " so that every filter can be appended as " and …". With no
            // parameters, the fragment matches all of the supplier's orders.
            string keys = " 1=1 ";

            // QueryString lookups ignore case, so "orderNo" here reads the same parameter that
            // InitSearch reads as "orderno".
            if (!string.IsNullOrEmpty(Request.QueryString["orderNo"]))
            {
                // Text filters become LIKE '%…%' matches, with single quotes doubled inside the
                // literal.
                keys = keys + " and OrderNo like '%" + Request.QueryString["orderNo"].Replace("'", "''") + "%'";
            }
            if (!string.IsNullOrEmpty(Request.QueryString["name"]))
            {
                keys = keys + " and ReceiverName like '%" + Request.QueryString["name"].Replace("'", "''") + "%'";
            }
            // "-1" means all statuses. Each code from 0 to 6 adds its own condition, and any other
            // number adds nothing. For example, status=1 adds statuses 2–5 when paytype ≤ 4, or
            // 3–5 when paytype ≥ 5.
            if (!string.IsNullOrEmpty(Request.QueryString["status"]) && Request.QueryString["status"] != "-1")
            {
                if (Utils.ReqIntParams("status", -1) == 0)
                    keys += " and status in( 0,1) and paytype<=4 ";
                if (Utils.ReqIntParams("status", -1) == 1)
                    keys += " and ( (status in(2,3,4,5) and paytype<=4) or (status in(3,4,5) and paytype>=5))";
                if (Utils.ReqIntParams("status", -1) == 2)
                    keys += " and status =6 ";
                if (Utils.ReqIntParams("status", -1) == 3)
                    keys += " and status =7 ";
                if (Utils.ReqIntParams("status", -1) == 4)
                    keys += " and status =12 ";
                if (Utils.ReqIntParams("status", -1) == 5)
                    keys += " and status =10 ";
                if (Utils.ReqIntParams("status", -1) == 6)
                    keys += " and status =11 ";
            }
            // Pay type 0 selects paytype ≤ 4 and pay type 1 selects paytype ≥ 5; "-1" or other
            // values add nothing.
            if (!string.IsNullOrEmpty(Request.QueryString["paytype"]) && Request.QueryString["paytype"] != "-1")
            {
                if (Utils.ReqIntParams("paytype", -1) == 0) keys = keys + " and paytype <=4";
                if (Utils.ReqIntParams("paytype", -1) == 1) keys = keys + " and paytype >=5";
            }
            DateTime startTime;
            // Dates that fail to parse are dropped without notice. A parsed date is written as
            // yyyy-MM-dd, so only its day reaches the query.
            if (!string.IsNullOrEmpty(Request.QueryString["starttime"]) && DateTime.TryParse(Request.QueryString["starttime"], out startTime))
            {
                // DateDiff(day, OrderTime, start) < 1 keeps orders placed on or after the start
                // day.
                keys = keys + " and DateDiff(day, OrderTime, '" + startTime.ToString("yyyy-MM-dd") + "') < 1";
            }
            DateTime endTime;
            if (!string.IsNullOrEmpty(Request.QueryString["endtime"]) && DateTime.TryParse(Request.QueryString["endtime"], out endTime))
            {
                // DateDiff(day, OrderTime, end) > -1 keeps orders placed on or before the end day,
                // so the end day is included.
                keys = keys + " and DateDiff(day, OrderTime, '" + endTime.ToString("yyyy-MM-dd") + "') > -1";
            }
            return keys;
        }
        #endregion

        #region 返回相关状态
        /// <summary>
        /// 返回状态
        /// </summary>
        /// <param name="payType"></param>
        /// <param name="status"></param>
        protected string GetOrderStatus(string payType, string status)
        {
            // Maps the pay type and status codes to display text through OrderDB.
            return OrderDB.GetOrderStatus(payType, status);
        }
        #endregion

        #region 返回支付方式
        /// <summary>
        /// 返回支付方式
        /// </summary>
        /// <param name="paytype"></param>
        protected string GetPayType(string paytype)
        {
            // Maps a pay type code to display text through OrderDB.
            return OrderDB.GetPayType(paytype);
        }
        #endregion

        #region Search
        protected void btnSearch_Click(object obj, System.EventArgs args)
        {
            // Moves the filters into the query string with no page parameter, so the list opens at
            // the default page 1.
            Response.Redirect(
                "OrderList.aspx?orderno=" + txtOrderNo.Text.Trim() + "&name=" + txtReceiverName.Text.Trim() +
                "&paytype=" + ddlPayType.SelectedValue + "&status=" + ddlStatus.SelectedValue + 
                "&starttime=" + txtStartTime.Text.Trim() + "&endtime=" + txtEndTime.Text.Trim());

        }
        #endregion

        #region 页面跳转
        protected void go_Click(object sender, System.EventArgs e)
        {
            // Same redirect as a search, plus the page typed into gopage. A number past the last
            // page is caught by the range check in GetOrderList.
            Response.Redirect(
                "OrderList.aspx?orderno=" + txtOrderNo.Text.Trim() + "&name=" + txtReceiverName.Text.Trim() +
                "&paytype=" + ddlPayType.SelectedValue + "&status=" + ddlStatus.SelectedValue +
                "&starttime=" + txtStartTime.Text.Trim() + "&endtime=" + txtEndTime.Text.Trim() +
                "&page=" + gopage.Text + "");
        }
        #endregion        

        #region Reset
        protected void btnReset_Click(object sender, System.EventArgs e)
        {
            // Dropping the whole query string clears every filter and returns the list to page 1.
            Response.Redirect("OrderList.aspx");
        }
        #endregion
    }
}
