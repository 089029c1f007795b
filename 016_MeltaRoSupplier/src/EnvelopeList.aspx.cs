/*
 * Shows the signed-in supplier's finance detail records as a paged list, two rows per page.
 * Page_Load sends anyone without a current supplier to the login page. On the first load it builds
 * a filter from the query string, fetches one page of rows plus the total count through
 * FinanceDetailDB, and renders the list and a pager. Each pager link is a new GET back to
 * FinanceDetailList.aspx that carries the status value, so every page change repeats the same
 * build. The ds and dt1 fields hold the fetched tables only for the current request.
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

namespace MeltaRo.Supplier
{
    public class FinanceDetailList : SupplierBase
    {
        protected UserControl Header1;
        protected Label lblTitleInfo;
        protected Modules.SupplierMenu SupplierMenu1;
        protected DataList dlFinanceDetail;
        protected Panel plPage;
        protected HtmlForm Form1;
        protected Label lblPagerInfo;
        protected TextBox gopage;
        protected Button go;
        protected Label lbPage;
        protected Panel plNoOrder;
        /// <summary>
        /// Filled by BindFinanceDetailList; Tables[0] feeds the list and Tables[1] is kept in dt1.
        /// </summary>
        protected DataSet ds;
        protected DataTable dt1;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Response.End stops the request here, so everything after this block runs only for a
            // logged-in supplier.
            if (CurrentSupplier == null)
            {
                Response.Write(Utils.ShowMsg("请先登录"));
                Response.Write(Utils.Redirect(webSite + "SupplierLogin.aspx"));
                Response.End();
            }
            if (!IsPostBack)
            {
                BindFinanceDetailList("dlFinanceDetail", 2);
                // The title shows the label for the status query value; a missing or non-numeric
                // value falls back to "-2", which GetStatus maps to an empty string.
                if(!string.IsNullOrEmpty ("status"))
                  lblTitleInfo.Text = GetStatus(Utils.ReqStrParams ("status", "-2"));
            }
        }

        /// <summary>
        /// dID names the DataList to bind, found through FindControl, and count is the page size.
        /// The filter starts as status -2. A Status parameter replaces it with an integer
        /// comparison, and an Issue parameter then replaces whatever is there, so Issue wins when
        /// both are present.
        /// </summary>
        public void BindFinanceDetailList(string dID, int count)
        {
            int pageSize = count;
            string currentPCount = "0 - 0";
            int currentPage = 1;
            string strKeys = " status=-2";
            if(!string.IsNullOrEmpty (Request.QueryString["Status"]))
            {
                strKeys="";
                strKeys+="FinanceDetail.status=" + Utils.ReqIntParams ("status", -2);
            }
          
            if(!string.IsNullOrEmpty (Request.QueryString["Issue"]))
            {
                strKeys="";
                // Single quotes are doubled because the value sits inside a quoted literal.
                strKeys+="issue='" + Utils.ReqStrParams ("Issue", "0").Replace("'", "''") + "'";
            }

            // A missing Page value or "0" keeps page 1.
            if (!string.IsNullOrEmpty(Request.QueryString["Page"]) && Request.QueryString["Page"] != "0")
            {
                currentPage = Utils.ReqIntParams("page", 1);
            }
            int totalCount = 0;

            // Fetches one page ordered by orderid for this supplier only; totalCount is set
            // through the ref argument.
            ds = FinanceDetailDB.GetFinanceDetailTables (currentPage, pageSize, "orderid", strKeys, CurrentSupplier.SupplierID, ref totalCount,"FinanceDetail",  "FinanceDetailID");
            DataTable dt = ds.Tables[0];
            dt1 = ds.Tables[1];

            // An empty result hides the pager and shows the no-order panel instead.
            if (totalCount == 0)
            {
                plPage.Visible = false;
                plNoOrder.Visible = true;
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
                    // Builds the shown row range. Example with size 2 and 5 rows: page 2 gives 4 <
                    // 5, so "3 - 4"; page 3 gives 6, not less than 5, so "5 - 5".
                    if (currentPage * pageSize < totalCount)
                    {
                        currentPCount = ((currentPage - 1) * pageSize + 1).ToString() + " - " + (currentPage * pageSize).ToString();
                    }
                    else
                    {
                        currentPCount = ((currentPage - 1) * pageSize + 1).ToString() + " - " + (totalCount).ToString();
                    }
                    string thisName = "";
                    // The current page is bold. From page 3 on, links cover pages current-2 to
                    // current+2; for example, current 5 of 9 links 3, 4, 6 and 7. On pages 1 and 2
                    // only the first five pages appear.
                    for (int i = 0; i < totalPage; i++)
                    {
                        if (i + 1 == currentPage)
                        {
                            thisName = thisName + "<b>" + (i + 1) + "</b>  ";
                        }
                        else if (currentPage >= 3)
                        {
                            if (i > currentPage - 4 && i < currentPage + 2)
                            {
                                thisName = thisName + "<a href='FinanceDetailList.aspx?status=" + HttpUtility.UrlEncode(Request.QueryString["status"]) + "&page=" + (i + 1) + "'>" + (i + 1) + "</a>  ";
                            }
                        }

                        else if (i < 5)
                        {
                            thisName = thisName + "<a href='FinanceDetailList.aspx?status=" + HttpUtility.UrlEncode(Request.QueryString["status"]) + "&page=" + (i + 1) + "'>" + (i + 1) + "</a>  ";
                        }
                    }
                    PagedDataSource objPds = new PagedDataSource();
                    objPds.DataSource = dt.DefaultView;
                    objPds.AllowPaging = true;
                    objPds.PageSize = pageSize + 2;

                    lbPage.Text = thisName;
                    // The cast throws if dID names a control that is not a DataList.
                    DataList dl = (DataList)FindControl(dID);
                    dl.DataSource = objPds;
                    dl.DataBind();

                    // The resource format gets the current page and total page wrapped in spans
                    // with ids curpage and totalpage, then the row range and the total count.
                    lblPagerInfo.Text = string.Format(GetResourceString("FinanceDetailPagerFormat"), "<span id=\"curpage\">" + currentPage + "</span>", "<span id=\"totalpage\">" + totalPage + "</span>", currentPCount, totalCount);
                }

            }
        }

        /// <summary>
        /// Ceiling division: 5 rows at size 2 give 3 pages, and 4 rows give 2. A size of 0 would
        /// throw DivideByZeroException.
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
        /// Parses the code and maps -1 through 4 to settlement-state labels; non-numeric text
        /// becomes -2, and -2 or any other unlisted code yields an empty string.
        /// </summary>
        protected string GetStatus(string status)
        {
            int statusCode;
            try
            {
                statusCode = int.Parse(status);
            }
            catch
            {
                statusCode = -2;
            }
            string strstatus = "";
            switch (statusCode)
            {
                case -1: strstatus = "无需结款"; break;
                case 0: strstatus = "不可结款"; break;
                case 1: strstatus = "未结款"; break;
                case 2: strstatus = "待结款"; break;
                case 3: strstatus = "结款中"; break;
                case 4: strstatus = "结款完成"; break;
                default: strstatus = "";break;
            }

            return strstatus;

        }
        protected string GetOrderStatus(string paytype, string status)
        {
            return OrderDB2.GetOrderStatus(paytype, status);

        }

        /// <summary>
        /// An empty id yields an empty string, so rows without an order show no link.
        /// </summary>
        protected string GetViewOrderLink(string orderID)
        {
            string viewOrder = "";
            if (orderID != "")
            {
                viewOrder = "<a href='OrderDetailView.aspx?orderid=" + orderID + "'>查看订单</a>";
            }
            return viewOrder;
        }


        /// <summary>
        /// The typed page number is checked on the next load by ReqIntParams and by the
        /// page-past-end check.
        /// </summary>
        protected void go_Click(object sender, EventArgs e)
        {
            Response.Redirect("FinanceDetailList.aspx?status=" + Request.QueryString["status"] + "&page=" + gopage.Text);
        }


    }
}
