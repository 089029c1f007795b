/*
 * Lists the logged-in supplier's balance order records a few at a time, with a numbered page bar
 * and a jump-to-page box. Page_Load turns away visitors without a supplier session. On the first
 * request it calls BindBalanceOrderlList, which reads the page number from the query string, asks
 * FinanceDetailDB for that page filtered by GetKeys, and fills the data list and pager labels. The
 * page number and the optional issue filter travel only in the query string, so both the page
 * links and go_Click build a new URL instead of relying on postback state. GetStatus,
 * GetOrderStatus and CreateLink turn raw row values into display text or links.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using MeltaRo.Common;
using MeltaRo.Utility;
using MeltaRo.Entity;

namespace MeltaRo.Supplier
{
    public class BalanceOrderList : SupplierBase
    {
        protected UserControl Header1;
        protected MeltaRo.Supplier.Modules.SupplierMenu SupplierMenu1;
        protected DataList dlFinanceDetail;
        protected Panel plPage;
        protected HtmlForm Form1;
        protected Label lblPagerInfo;
        protected TextBox gopage;
        protected Button go;
        protected Label lbPage;
        protected Panel plNoOrder;

        protected DataSet ds;
        protected DataTable dt1;
        protected void Page_Load(object sender, EventArgs e)
        {
           
            // Response.End stops the request here, so the rest of Page_Load never runs with a null
            // CurrentSupplier.
            if (CurrentSupplier == null)
            {
                Response.Write(Utils.ShowMsg("请先登录"));
                Response.Write(Utils.Redirect(webSite + "SupplierLogin.aspx"));
                Response.End();
            }
            // Only the first request binds; the go button's postback redirects to a new request
            // that carries the chosen page number.
            if (!IsPostBack)
                BindBalanceOrderlList("dlFinanceDetail", 3);

        }

        #region void BindBalanceOrderlList(string dID,int count)//绑定结款单列表

        /// <summary>
        /// 绑定列表
        /// </summary>
        /// <param name="dID"></param>
        /// <param name="count"></param>
        public void BindBalanceOrderlList(string dID, int count)
        {

            int size = count;
            string pagerInfo = "0 - 0";
            int curpage = 1;

            // A missing page or "0" leaves curpage at 1; any other value is parsed by
            // Utils.ReqIntParams with 1 as its fallback.
            if (!string.IsNullOrEmpty(Request.QueryString["Page"]) && Request.QueryString["Page"] != "0")
            {
                curpage = Utils.ReqIntParams("page", 1);
            }

            int rawCount = 0;
            // rawCount is filled by reference with the total number of matching records across all
            // pages, which drives the page count and range text below.
            ds = FinanceDetailDB.GetFinanceDetailTables(curpage, size, "orderid",
            GetKeys(), CurrentSupplier.SupplierID, ref rawCount, "FinanceDetail", "FinanceDetailID");


            DataTable dt = ds.Tables[0];
            dt1 = ds.Tables[1];

            // With no records the pager is hidden, the empty-state panel is shown, and nothing is
            // bound.
            if (rawCount == 0)
            {
                plPage.Visible = false;
                plNoOrder.Visible = true;
                return;
            }
            int totalPage = GetTotalPage(rawCount, size);

            // A page past the end only shows a message; the method still goes on to bind and fill
            // the pager.
            if (curpage > totalPage)
                Utils.ShowMsg2(this, GetResourceString("InputError"));

            // Range text for the current page, e.g. size 3 and rawCount 7: page 2 gives "4 - 6"
            // because 6 < 7, and page 3 gives "7 - 7" because the end is capped at rawCount.
            if (curpage * size < rawCount)
            {
                pagerInfo = (curpage - 1) * size + 1 + " - " + curpage * size;
            }
            else
            {
                pagerInfo = (curpage - 1) * size + 1 + " - " + rawCount;
            }
            string pagelist = "";
            // The issue filter is URL-encoded once so every page link keeps the same filter.
            string issueParam = HttpUtility.UrlEncode(Request.QueryString["issue"] ?? "");
            // The current page is bold without a link. From page 3 on, pages curpage-2 to
            // curpage+2 are linked, so page 5 shows 3 4 [5] 6 7. On pages 1 and 2 the first five
            // pages are shown. Pages beyond totalPage are never emitted.
            for (int i = 0; i < totalPage; i++)
            {
                if (i + 1 == curpage)  //当前页不要加链接 
                    pagelist += "<b>" + (i + 1) + "</b>  ";
                else
                {
                    if (curpage >= 3)
                    {
                        if (i > curpage - 4 && i < curpage + 2)
                            pagelist += "<a href='BalanceOrderList.aspx?issue=" + issueParam +
                                "&page=" + (i + 1) + "'>" + (i + 1) + "</a>  ";
                    }
                    else if (i < 5)
                        pagelist += "<a href='BalanceOrderList.aspx?issue=" + issueParam +
                            "&page=" + (i + 1) + "'>" + (i + 1) + "</a>  ";
                }
            }

            // CurrentPageIndex is left at 0, so the list shows at most the first size + 2 rows of
            // the returned table.
            PagedDataSource objPds = new PagedDataSource();
            objPds.DataSource = dt.DefaultView;
            objPds.AllowPaging = true;
            objPds.PageSize = size + 2;

            lbPage.Text = pagelist;

            // dID must name a DataList control on this page for the lookup and cast to give a
            // usable list.
            DataList ordersDataList = (DataList)FindControl(dID);

            ordersDataList.DataSource = objPds;
            ordersDataList.DataBind();

            // The resource format receives four arguments: the current page and total pages, each
            // wrapped in a span with a fixed id, then the range text and the record count.
            lblPagerInfo.Text = string.Format(GetResourceString("BalanceOrderPagerFormat"), "<span id=\"curpage\">" + curpage + "</span>", "<span id=\"totalpage\">" + totalPage + "</span>", pagerInfo, rawCount);

        }
        #endregion

        /// <summary>
        /// 获取查询条件
        /// </summary>
        /// <returns></returns>
        private string GetKeys()
        {
            // Starting with "1=1" lets every optional condition be appended with a leading "and".
            string sql = "1=1 ";


            if (!string.IsNullOrEmpty(Request.QueryString["Issue"]))
            {
                // Single quotes in the issue value are doubled before it is placed inside the
                // quoted literal.
                sql += " and issue='" + Utils.ReqStrParams("Issue", "0").Replace("'", "''") + "'";
            }


            return sql;
        }
        /// <summary>
        /// 获取总页数
        /// </summary>
        /// <param name="count">记录总数</param>
        /// <returns></returns>
        private int GetTotalPage(int count, int page)
        {
            // Ceiling division: 7 records at 3 per page give 3 pages and 6 give 2; page must be
            // nonzero.
            int totalPage;
            if (count % page == 0)
                totalPage = count / page;
            else
                totalPage = count / page + 1;
            return totalPage;
        }


        /// <summary>
        /// 获取审核状态
        /// </summary>
        /// <param name="status"></param>
        /// <returns></returns>
        protected string GetStatus(string status)
        {
            int tmpStatus;
            try
            {
                // Non-numeric input becomes -2, which matches no case, so the result is an empty
                // string.
                tmpStatus = int.Parse(status);
            }
            catch
            {
                tmpStatus = -2;
            }
            string refStatus = "";
            // Only -1 through 4 have labels; every other value maps to an empty string.
            switch (tmpStatus)
            {
                case -1:
                    refStatus = "无需结款";
                    break;
                case 0:
                    refStatus = "不可结款";
                    break;
                case 1:
                    refStatus = "未结款";
                    break;
                case 2:
                    refStatus = "待结款";
                    break;
                case 3:
                    refStatus = "结款中";
                    break;
                case 4:
                    refStatus = "结款完成";
                    break;
                default:
                    refStatus = "";
                    break;
            }
            return refStatus;
        }

        protected string GetOrderStatus(string paytype, string status)
        {
            return OrderDB2.GetOrderStatus(paytype, status);
        }

        protected string CreateLink(string orderID)
        {
            string strHTML = "";
            // An empty order ID yields no link at all.
            if (orderID != "")
            {
                strHTML = "<a href='OrderDetailView.aspx?orderid=" + orderID + "'>查看订单</a>";
            }

            return strHTML;
        }

        protected void go_Click(object sender, EventArgs e)
        {
            // The redirect makes the next request read page and issue from the query string just
            // as a page link would; the issue value is forwarded as received from the current URL.
            Response.Redirect("BalanceOrderList.aspx?issue=" + Request.QueryString["issue"] + "&page=" + gopage.Text);
        }
    }
}
