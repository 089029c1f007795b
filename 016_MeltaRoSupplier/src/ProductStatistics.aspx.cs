/*
 * Shows paged sales statistics per product for the signed-in supplier. The list can be filtered by
 * product ID and a date range, which default to the last three months. InitSearch must run before
 * BindPdtStatistics, because it sets the pid, start and end fields used in the query and fills the
 * text boxes that the page links are built from. Buttons only redirect with new query-string
 * values, and the data is rebound on the resulting GET.
 */
namespace MeltaRo.Supplier
{
    #region
    using System;
    using System.Data;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using MeltaRo.Supplier.Modules;
    using MeltaRo.Common;
    using MeltaRo.Utility;
    using MeltaRo.Entity;
    #endregion


    /// <summary>
    /// ProductStatistics 的摘要说明。
    /// </summary>
    public class ProductStatistics : SupplierBase
    {
        #region 页面控件定义
        protected System.Web.UI.UserControl Header1;
        protected SupplierMenu SupplierMenu1;
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.TextBox txtPdtID;
        protected System.Web.UI.WebControls.TextBox txtStartTime;
        protected System.Web.UI.WebControls.TextBox txtEndTime;
        protected System.Web.UI.WebControls.Button btnSearch;
        protected System.Web.UI.WebControls.Button btnReset;

        protected System.Web.UI.WebControls.DataList dlPdtStatistics;

        #region 分页控件及相关变量
        protected System.Web.UI.WebControls.Panel plPage;
        protected System.Web.UI.WebControls.Label lblPagerInfo;
        protected System.Web.UI.WebControls.TextBox gopage;
        protected System.Web.UI.WebControls.Button go;
        protected System.Web.UI.WebControls.Label lbPage;
        protected System.Web.UI.WebControls.Panel plNoProduct;
        #endregion
        DataSet ds;
        #endregion

        #region 变量声明,查询中各变量的默认值
        /// <summary>
        /// "-1" means no product was given. It is passed to PdtDB as is, and shown as an empty text
        /// box.
        /// </summary>
        private string pid = "-1";
        /// <summary>
        /// Three months before today. Formatting to yyyy-MM-dd and parsing back drops the time of
        /// day, leaving midnight.
        /// </summary>
        private DateTime start = System.Convert.ToDateTime(System.DateTime.Now.AddMonths(-3).ToString("yyyy-MM-dd"));
        /// <summary>
        /// Today at midnight, the default end of the range.
        /// </summary>
        private DateTime end = System.Convert.ToDateTime(System.DateTime.Now.ToString("yyyy-MM-dd"));
        #endregion

        #region 页面初始化判断是否登录
        protected void Page_Load(object sender, System.EventArgs e)
        {
            // Writes a message and a redirect script, then ends the response so no statistics
            // query runs without a supplier.
            if (CurrentSupplier == null)
            {
                Response.Write(Utils.ShowMsg("请先登录"));
                Response.Write(Utils.Redirect(webSite + "SupplierLogin.aspx"));
                Response.End();
            }

            if (IsPostBack)
            {
                return;
            }

            InitSearch();
            BindPdtStatistics("dlPdtStatistics", 15);
        }
        #endregion

        /// <summary>
        /// 初始化查询界面
        /// </summary>
        protected void InitSearch()
        {
            //商品编号
            string productid = Request.QueryString["pid"];
            // Empty or missing values keep the field defaults.
            if (!string.IsNullOrEmpty(productid))
            {
                pid = productid;
            }

            //起始时间
            string starttime = Request.QueryString["starttime"];
            if (!string.IsNullOrEmpty(starttime))
            {
                try
                {
                    // A date that cannot be converted is ignored, and the default start stays in
                    // place.
                    start = System.Convert.ToDateTime(starttime);
                }
                catch { }
            }

            //结束时间
            string endtime = Request.QueryString["endtime"];
            if (!string.IsNullOrEmpty(endtime))
            {
                try
                {
                    end = System.Convert.ToDateTime(endtime);
                }
                catch { }
            }

            //设置查询界面
            txtPdtID.Text = pid == "-1" ? "" : pid;
            // The start box always shows a date. The end box is left blank when the end is today,
            // so the default end is not written into the form.
            txtStartTime.Text = start.ToString("yyyy-MM-dd");
            txtEndTime.Text = end.ToString("yyyy-MM-dd") == System.DateTime.Now.ToString("yyy-MM-dd") ? "" : end.ToString("yyyy-MM-dd");
        }

        #region 绑定商品销售统计数据
        /// <summary>
        /// The page size comes from count. Here pageQuantity is the total page count, unlike the
        /// field of the same name in the order list. No try/catch wraps this method, so query
        /// errors propagate.
        /// </summary>
        public void BindPdtStatistics(string dID, int count)
        {
            int nPageSize = count;
            string every = "0 - 0";
            int currentPageIndex = 1;

            //记录当前页
            if (!string.IsNullOrEmpty(Request.QueryString["Page"]) && Request.QueryString["Page"] != "0")
            {
                currentPageIndex = Utils.ReqIntParams("page", 1);
            }

            int _recordCount = 0;
            ds = PdtDB.GetProductStatistics(currentPageIndex, nPageSize, pid, start, end, CurrentSupplier.SupplierID, ref _recordCount);
            // The statistics are expected in the first table of the returned DataSet.
            DataTable dt = ds.Tables[0];

            if (_recordCount == 0)
            {
                plPage.Visible = false;
                plNoProduct.Visible = true;
            }
            else
            {
                int pageQuantity = GetTotalPage(_recordCount, nPageSize);

                if (currentPageIndex > pageQuantity)
                {
                    Utils.ShowMsg2(this, GetResourceString("InputError"));
                    return;
                }

                // Row range for the pager text. With 15 per page and 20 records, page 2 gives "16
                // - 20", because 30 is not below 20.
                if (currentPageIndex * nPageSize < _recordCount)
                {
                    every = string.Format("{0} - {1}", (currentPageIndex - 1) * nPageSize + 1, currentPageIndex * nPageSize);
                }
                else
                {
                    every = string.Format("{0} - {1}", (currentPageIndex - 1) * nPageSize + 1, _recordCount);
                }

                #region 页码条
                string pageLinks = "";
                // Same link window as the order list. From page 3 on, links cover page numbers
                // current-3 to current+2; pages 1 and 2 link pages 1 to 5. The current page is
                // bold.
                for (int i = 0; i < pageQuantity; i++)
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
                                // Links take the filters from the text boxes filled by InitSearch,
                                // so paging keeps the current product and dates.
                                pageLinks += "<a href='ProductStatistics.aspx?pid=" + LinkValue(txtPdtID.Text.Trim()) + "&starttime=" + LinkValue(txtStartTime.Text.Trim()) + "&endtime=" + LinkValue(txtEndTime.Text.Trim()) + "&page=" + (i + 1) + "'>" + (i + 1) + "</a>  ";
                            }
                        }
                        else
                        {
                            if (i < 5)
                            {
                                pageLinks += "<a href='ProductStatistics.aspx?pid=" + LinkValue(txtPdtID.Text.Trim()) + "&starttime=" + LinkValue(txtStartTime.Text.Trim()) + "&endtime=" + LinkValue(txtEndTime.Text.Trim()) + "&page=" + (i + 1) + "'>" + (i + 1) + "</a>  ";
                            }
                        }
                    }
                }
                // CurrentPageIndex stays at 0, so the DataList shows the first nPageSize rows of
                // the table returned for this page.
                PagedDataSource objPds = new PagedDataSource();
                objPds.DataSource = dt.DefaultView;
                objPds.AllowPaging = true;
                objPds.PageSize = nPageSize;
                lbPage.Text = pageLinks;
                #endregion

                DataList dlist = (DataList)this.FindControl(dID);
                dlist.DataSource = objPds;
                dlist.DataBind();

                #region 绑定页码信息
                lblPagerInfo.Text = string.Format(
                    GetResourceString("ProductPagerFormat"),
                    "<span id=\"curpage\">" + currentPageIndex + "</span>",
                    "<span id=\"totalpage\">" + pageQuantity + "</span>",
                    every,
                    _recordCount
                    );
                #endregion
            }
        }
        #endregion


        /// <summary>
        /// URL-encodes a query-string value, then HTML-encodes the result for the single-quoted
        /// href it is placed in.
        /// </summary>
        private static string LinkValue(string value)
        {
            return HttpUtility.HtmlEncode(HttpUtility.UrlEncode(value));
        }

        #region 获取总页码总数
        private int GetTotalPage(int count, int page)
        {
            int pageCount;
            int totalCount = count; //总记录条数
            // Ceiling division: 20 records at 15 per page gives 20 / 15 + 1 = 2 pages.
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

        #region Search
        protected void btnSearch_Click(object obj, System.EventArgs args)
        {
            // Moves the filters into the query string with no page parameter, so results open at
            // page 1.
            Response.Redirect("ProductStatistics.aspx?pid=" + txtPdtID.Text.Trim() + "&starttime=" + txtStartTime.Text.Trim() + "&endtime=" + txtEndTime.Text.Trim());

        }
        #endregion

        #region 页面跳转
        protected void go_Click(object sender, System.EventArgs e)
        {
            // Same redirect as a search, plus the page typed into gopage. A page past the last one
            // shows the InputError message.
            Response.Redirect("ProductStatistics.aspx?pid=" + txtPdtID.Text.Trim() + "&starttime=" + txtStartTime.Text.Trim() + "&endtime=" + txtEndTime.Text.Trim() + "&page=" + gopage.Text + "");
        }
        #endregion

        #region 获取三个月前的日期
        /// <summary>
        /// Today minus three months as yyyy-MM-dd, the same day as the default start field.
        /// </summary>
        protected string GetLastDate()
        {
            System.DateTime d = System.DateTime.Now;
            d = d.AddMonths(-3);
            return d.ToString("yyyy-MM-dd");
        }
        #endregion

        #region 返回统计详情链接

        protected string GetProductStatisticsDetailLink(string pid, string lastTime, string startTime, string endTime)
        {
            // Builds the "详情" link to ProductStatisticsDetail.aspx. The arguments are concatenated
            // into the URL exactly as given.
            return "<a href='ProductStatisticsDetail.aspx?pid=" + pid + "&lasttime=" + lastTime + "&starttime=" + startTime + "&endtime=" + endTime + "'>详情</a>";
        }

        #endregion
    }
}
