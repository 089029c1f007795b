/*
 * Lists redeemable gifts, filtered by category and a score range and sorted in an order read from
 * the request. On the first request InitList passes these values to GiftDB.GetGiftList, binds its
 * result tables to the gift, category and paged gift lists, and builds the pager HTML. Every pager
 * and sort link comes from getUrl, which rebuilds a Gifts-catid-min-max-sort-page path from the
 * current parameters with one value replaced. The search button builds the same path from the
 * score boxes and redirects, so every filter change arrives as a new GET request.
 */
namespace MeltaRo.WebUI
{
    using System;
    using System.Data;
    using System.Text;
    using System.Web;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using MeltaRo.Encrypt;
    using MeltaRo.Common;
    using MeltaRo.Utility;
    using MeltaRo.WebUI.Modules;

    /// <summary>
    /// 礼品列表 页面
    /// </summary>
    public class Gifts : WebUIBase
    {
        protected DataList dlProducts;                  //商品列表
        protected Label lbPage;                         //分页信息

        protected Label lblPagerInfo;
        protected HtmlForm Form1;
        protected Panel plPage;
        protected Panel plNoProduct;
        protected Repeater rptGiftCat;
        protected Repeater rptGifts;
        protected Label lblPdtNum;
        protected TextBox txtMinScore;
        protected TextBox txtMaxScore;
        protected Button btnSearch;
        protected Label lblTopPage;
        protected DataList dlGifts;
        protected Helper Helper1;
        protected Footer Footer1;

        /// <summary>
        /// Filled by GetGiftList through its ref argument; it stays empty until InitList runs.
        /// </summary>
        protected string position = ""; //礼品列表位置

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!base.IsPostBack)
            {
                InitList();
            }
        }

        #region 参数
        public void InitList()
        {
            //查询条件初始化
            txtMinScore.Text = Utils.ReqStrParams("ls", "") == "0" ? "" : Utils.ReqStrParams("ls", "");
            // As with the minimum box, a "0" value is shown as an empty box rather than as a zero
            // bound.
            txtMaxScore.Text = Utils.ReqStrParams("hs", "") == "0" ? "" : Utils.ReqStrParams("hs", "");

            // Rows per page, 12 unless the request supplies pageSize; the same value sizes the
            // PagedDataSource below.
            int pageSize = Utils.ReqIntParams("pageSize", 12);

            //列表页相关数据
            string Condition = "0 - 0"; int Pagenum = 1;
            Pagenum = Utils.ReqIntParams("Page", 1);

            // getSort turns the sort code into one of three fixed ORDER BY clauses, and unknown
            // codes fall back to newest first.
            string sort = getSort(Utils.ReqStrParams("ordersort", "1")); //设置排序方式
            int ls = Utils.ReqIntParams("ls", 0);
            int hs = Utils.ReqIntParams("hs", 0);
            // keywords holds the catid value, "0" by default, and is GetGiftList's first argument.
            string keywords = Utils.ReqStrParams("catid", "0");
            int totalPageCount = 0;
            int totalPdtNum = 0; int PageIndex = 0; string DisplayTip = "";
            //取商品列表（SP）
            DataSet ds = GiftDB.GetGiftList(keywords, ls, hs, pageSize, Pagenum, sort, ref position, ref totalPageCount, ref totalPdtNum, ref PageIndex, ref DisplayTip);
            // Result tables are used by position: table 1 feeds rptGifts, table 2 feeds rptGiftCat
            // and table 0 feeds the paged dlGifts below, so GetGiftList must keep that order.
            rptGifts.DataSource = ds.Tables[1].DefaultView;
            rptGifts.DataBind();

            rptGiftCat.DataSource = ds.Tables[2].DefaultView;
            rptGiftCat.DataBind();

            // Only a PageIndex of 0 leads to rendering. Any other value, or a zero total count,
            // hides the pager and shows plNoProduct instead.
            if (PageIndex == 0)
            {
                if (totalPdtNum == 0)
                {
                    plPage.Visible = false;
                    plNoProduct.Visible = true;
                }
                else
                {
                    // s collects the full pager for lbPage. sPage collects the compact top pager:
                    // the "page/total" text plus previous and next links only.
                    string s = "";
                    //分页：上一页、页码、下一页
                    string sPage = "<span class=\"page-info\">" + Pagenum + "/" + totalPageCount + "</span>";
                    // dotsShown keeps each skipped run to one ellipsis. For page 6 of 10 the loop
                    // gives 1 ... 4 5 <b>6</b> 7 8 ... 10, and page 1 of 3 gives <b>1</b> 2 3.
                    bool dotsShown = false;
                    // Previous and next links appear only when there is more than one page. On
                    // page 1 the previous link is a disabled span.
                    if (totalPageCount > 1)
                    {
                        if (Pagenum == 1)
                        {
                            s = s + "<span class=\"prev-disabled\">上一页</span>";
                            sPage = sPage + "<span class=\"prev-disabled\">上一页</span>";
                        }
                        else
                        {
                            s = s + "<a class=\"prev\" href=\"" + getUrl(1, (Pagenum - 1) + "") + "\">上一页</a>";
                            sPage = sPage + "<a class=\"prev\" href=\"" + getUrl(1, (Pagenum - 1) + "") + "\">上一页</a>";
                        }
                    }
                    for (int i = 1; i <= totalPageCount; i++)
                    {
                        if (i == Pagenum)
                        {
                            s = s + "<b>" + i + "</b>";
                        }
                        else
                        {
                            // The first and last pages always get a link. Other pages get one only
                            // when they are within two of the current page.
                            if (i == 1 || i == totalPageCount)
                            {
                                s = s + "<a href='" + getUrl(1, i + "") + "'>" + i + "</a>";
                            }
                            else
                            {
                                if (i < Pagenum - 2)
                                {
                                    if (!dotsShown)
                                    {
                                        s = s + "<span class=\"dots\">...</span>";
                                        dotsShown = true;
                                    }
                                }
                                else if (i >= Pagenum - 2 && i <= Pagenum + 2)
                                {
                                    s = s + "<a href='" + getUrl(1, i + "") + "'>" + i + "</a>";
                                    if (dotsShown)
                                    {
                                        dotsShown = false;
                                    }
                                }
                                else
                                {
                                    if (i < totalPageCount)
                                    {
                                        if (!dotsShown)
                                        {
                                            s = s + "<span class=\"dots\">...</span>";
                                            dotsShown = true;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    if (totalPageCount > 1)
                    {
                        // On the last page next is a disabled span; any other page links to
                        // Pagenum + 1.
                        if (Pagenum == totalPageCount && totalPageCount != 1)
                        {
                            s = s + "<span class=\"next-disabled\">下一页</span>";
                            sPage = sPage + "<span class=\"next-disabled\">下一页</span>";
                        }
                        else
                        {
                            s = s + "<a class=\"next\" href=\"" + getUrl(1, (Pagenum + 1) + "") + "\">下一页</a>";
                            sPage = sPage + "<a class=\"next\" href=\"" + getUrl(1, (Pagenum + 1) + "") + "\">下一页</a>";
                        }
                    }
                    lblPdtNum.Text = "共<strong>" + totalPdtNum.ToString() + "</strong>款礼品";
                    lblTopPage.Text = sPage;
                    lbPage.Text = s;

                    // CurrentPageIndex stays at its default of 0, so at most the first pageSize
                    // rows of table 0 are bound. The requested page number reaches only
                    // GetGiftList.
                    PagedDataSource objps = new PagedDataSource();
                    objps.DataSource = ds.Tables[0].DefaultView;
                    objps.AllowPaging = true;
                    objps.PageSize = pageSize;
                    DataList dlGifts1 = ((DataList)this.FindControl("dlGifts"));
                    dlGifts1.DataSource = objps;
                    dlGifts1.DataBind();
                }
            }
            else
            {
                plPage.Visible = false;
                plNoProduct.Visible = true;
            }
        }
        #endregion

        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            //
            base.OnInit(e);
            this.InitializeComponent();
        }

        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {

        }

        //设置排序方式
        private String getSort(string sort)
        {
            // Only these three fixed strings can be returned, each starting with a space, whatever
            // sort value arrives.
            string result = "";
            switch (sort)
            {
                case "1":     //上架时间
                    result = " Order By GiftID DESC";
                    break;
                case "2":    //兑换量
                    result = " Order By AlreadyExchaged Desc";
                    break;
                case "3":    //赠送分值
                    result = " Order By g.Score Desc"; 
                    break;
                default:
                    result = " Order By GiftID DESC";
                    break;
            }
            return result;
        }

        public string getUrl(int type, string temp)
        {
            string Page = HttpUtility.UrlEncode(Utils.ReqStrParams("page", "1"));
            string OrderSort = HttpUtility.UrlEncode(Utils.ReqStrParams("ordersort", "1"));
            string catid = HttpUtility.UrlEncode(Utils.ReqStrParams("catid", "0"));
            string minscore = HttpUtility.UrlEncode(Utils.ReqStrParams("ls", "0"));
            string maxscore = HttpUtility.UrlEncode(Utils.ReqStrParams("hs", "0"));
            // Type 1 replaces the page and type 2 resets it to 1. Type 3 replaces the sort code
            // and keeps the current page; other types change nothing. An empty temp keeps the
            // current value.
            if (type == 1)
            {
                if (temp != "")
                    Page = temp;
            }
            else if (type == 2)
                Page = "1";

            //排序方式
            if (type == 3)
            {
                if (temp != "")
                    OrderSort = temp;
            }

            // Segments run catid, minimum score, maximum score, sort code, page. With catid 5, ls
            // 0, hs 100 and sort 2, getUrl(1, "3") gives "/" + ShopFolder + "Gifts-5-0-100-2-3." +
            // config.html. Request values are URL-encoded, while temp is inserted as given.
            string url = "/" + ShopFolder + "Gifts-" + catid + "-" + minscore + "-" + maxscore + "-" + OrderSort + "-" +Page + "." + config.html;
            return url;
        }

        public string GetSortMode()
        {
            // Reads OrderSort straight from the query string, "1" when absent, to mark the current
            // choice with smi_selected. Each option links through getUrl(3, code).
            string ordersort = Request.QueryString["OrderSort"] == null ? "1" : Request.QueryString["OrderSort"].ToString();
            StringBuilder sb = new StringBuilder();
            sb.Append("<div class=\"sort_mode\">排序方式：</div>");
            sb.Append("<div class=\"sort_mode_item" + (ordersort == "1" ? " smi_selected" : "") + "\"><a href=\"" + getUrl(3, "1") + "\">上架时间</a><span></span></div>");
            sb.Append("<div class=\"sort_mode_item" + (ordersort == "2" ? " smi_selected" : "") + "\"><a href=\"" + getUrl(3, "2") + "\">兑换量</a><span></span></div>");
            sb.Append("<div class=\"sort_mode_item" + (ordersort == "3" ? " smi_selected" : "") + "\"><a href=\"" + getUrl(3, "3") + "\">分值</a><span></span></div>");
            return sb.ToString();
        }

        #region 搜索
        protected void btnSearch_Click(object sender, System.EventArgs e)
        {
            // A search always restarts at page 1 and keeps the current sort and category. The
            // trimmed box texts go into the path as typed, so empty boxes give empty segments such
            // as Gifts-5---1-1.
            string Page = "1";
            string OrderSort = Utils.ReqStrParams("ordersort", "1");
            string catid = Utils.ReqStrParams("catid", "0");

            string minscore = txtMinScore.Text.Trim();
            string maxscore = txtMaxScore.Text.Trim();

            string url = "/" + ShopFolder + "Gifts-" + catid + "-" + minscore + "-" + maxscore + "-" + OrderSort + "-" + Page + "." + config.html;
            Response.Redirect(url);
        }
        #endregion
    }
}
