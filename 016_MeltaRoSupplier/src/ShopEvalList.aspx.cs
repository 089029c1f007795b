/*
 * Lists shop reviews for the logged-in supplier, with filters for order number, date range and
 * reply state, and with numbered page links. All filters travel in the query string. The search
 * button redirects with them encoded, InitSearch copies them back into the controls, GetKeys turns
 * them into a WHERE fragment, and BindShopEval asks ShopEvalDB.GetList for one page and then
 * builds the page links and the pager summary. Each page link repeats the current filters, so
 * moving between pages keeps the search.
 */
using System;
using System.Data;
using System.Globalization;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MeltaRo.Common;
using MeltaRo.Entity;
using MeltaRo.Utility;
// using MeltaRo.Utility.SupplierManager; -- no part holds this namespace and the file uses nothing from it

namespace MeltaRo.Supplier
{
    public partial class ShopEvalList : SupplierBase
    {
        protected System.Web.UI.UserControl Header1;
        protected MeltaRo.Supplier.Modules.SupplierMenu SupplierMenu1;
        protected global::System.Web.UI.HtmlControls.HtmlForm Form1;
        protected global::System.Web.UI.WebControls.TextBox txtOrderNo;
        protected global::System.Web.UI.WebControls.TextBox txtStartTime;
        protected global::System.Web.UI.WebControls.TextBox txtEndTime;
        protected global::System.Web.UI.WebControls.DropDownList ddlReply;
        protected global::System.Web.UI.WebControls.Button btnSearch;
        protected global::System.Web.UI.WebControls.Button btnReset;
        protected global::System.Web.UI.WebControls.DataList dlShopEval;
        protected global::System.Web.UI.WebControls.Panel plPage;
        protected global::System.Web.UI.WebControls.Label lblPagerInfo;
        protected global::System.Web.UI.WebControls.TextBox gopage;
        protected global::System.Web.UI.WebControls.Button go;
        protected global::System.Web.UI.WebControls.Label lbPage;
        protected global::System.Web.UI.WebControls.Panel plNoProduct;
        protected global::System.Data.DataSet ds;
        /// <summary>
        /// Both are filled by BindShopEval: ds with the DataSet from GetList, and dt1 with its
        /// second table.
        /// </summary>
        protected global::System.Data.DataTable dt1;


        protected void Page_Load(object sender, EventArgs e)
        {
            if (CurrentSupplier == null)
            {
                Response.Write(Utils.ShowMsg("请先登录"));
                Response.Write(Utils.Redirect(webSite + "SupplierLogin.aspx"));
                Response.End();
            }

            if (!IsPostBack)
            {
                // InitSearch runs before binding so the controls already hold the query's filters
                // when the page links are built from them.
                InitSearch();
                BindShopEval("dlShopEval", 15);

            }

        }

        /// <summary>
        /// 初始化搜索画媪
        /// </summary>
        protected void InitSearch()
        {
            txtOrderNo.Text = Request.QueryString["orderno"];
            txtStartTime.Text = Request.QueryString["starttime"];
            txtEndTime.Text = Request.QueryString["endtime"];
            // Setting Text on the drop-down selects the item whose value matches the query's reply
            // value.
            ddlReply.Text = Request.QueryString["reply"];
        }

        /// <summary>
        /// 绑定检索内容                           
        /// </summary>
        /// <param name="dlID">dgProducts/dlLefthand/dlClassic/dlUltra</param>
        /// <param name="count">每页条目/显示产品数量</param>
        private void BindShopEval(string dlID, int count)
        {
            int pagesize = count;//默认值为每页显示15条

            string pageci = "0 - 0";
            int page = 1;
            int totalcount;
            // A missing, empty or "0" Page value keeps page 1; otherwise ReqIntParams reads "page"
            // with 1 as its fallback.
            if (!string.IsNullOrEmpty(Request.QueryString["Page"]) && Request.QueryString["Page"] != "0")
            {
                page = MeltaRo.Common.Utils.ReqIntParams("page", 1);
            }

            totalcount = 0;
            string orderby = "shopEvalID";
            string strSortExpression = "shopEvalID";
            // pingfen is rounded and cast to a whole number inside the query itself.
            string strFeilds = "shopEvalID,orderid,orderno,cast(round(pingfen,0)as int)as pingfen,title,membername,addtime,status,isreply ";
            string tableName = "ShopEval";
            ds = ShopEvalDB.GetList(page, pagesize, orderby, strSortExpression, GetKeys(), strFeilds, tableName, ref totalcount);
            DataTable result = ds.Tables[0];
            dt1 = ds.Tables[1];
            // With no matches, the pager is hidden, the no-results panel is shown and the list is
            // not bound.
            if (totalcount == 0)
            {
                //如果没有记录则不显示页码控件
                plPage.Visible = false;
                plNoProduct.Visible = true;
            }
            else
            {
                // For example, 31 reviews at 15 per page give 3 pages.
                int pageCount = GetTotalPage(totalcount, pagesize); ;

                // A page number past the last page only shows an error message, and nothing is
                // bound.
                if (page > pageCount)
                {
                    Utils.ShowMsg2(this, GetResourceString("InputError"));
                }
                else
                {
                    // pageci is the range of rows shown: with 40 rows at 15 per page, page 2 gives
                    // "16 - 30", while page 3 gives "31 - 40" because the last page stops at the
                    // total.
                    if ((page * pagesize) < totalcount)
                    {
                        pageci = ((page - 1) * pagesize + 1) + " - " + ((page) * pagesize).ToString();
                    }
                    else
                    {
                        pageci = ((page - 1) * pagesize + 1) + " - " + totalcount.ToString();
                    }

                    String pageStr = "";
                    for (int i = 0; i < pageCount; i++)
                    {
                        if ((i + 1) == page)
                        {
                            pageStr = pageStr + "<b>" + (i + 1).ToString() + "</b>  ";
                        }
                        else
                        {
                            // From page 3 on, links cover indexes page-3 through page+1, which are
                            // pages page-2 through page+2; on page 5 that is 3, 4, 5, 6, 7, with 5
                            // in bold and not linked.
                            if (page >= 3)
                            {
                                if (i > (page - 4) && i < (page + 2))
                                {
                                    pageStr = pageStr + "<a href='ShopEvalList.aspx?orderno=" + EncodeQueryValue(txtOrderNo.Text.Trim()) + "&starttime=" + EncodeQueryValue(txtStartTime.Text.Trim()) + "&endtime=" + EncodeQueryValue(txtEndTime.Text.Trim()) + "&reply=" + EncodeQueryValue(ddlReply.SelectedValue) + "&page=" + (i + 1).ToString() + "'>" + (i + 1).ToString() + "</a>  ";
                                }
                            }
                            else
                            {
                                // On pages 1 and 2, only the first five page numbers are listed.
                                if (i < 5)
                                {
                                    pageStr = pageStr + "<a href='ShopEvalList.aspx?orderno=" + EncodeQueryValue(txtOrderNo.Text.Trim()) + "&starttime=" + EncodeQueryValue(txtStartTime.Text.Trim()) + "&endtime=" + EncodeQueryValue(txtEndTime.Text.Trim()) + "&reply=" + EncodeQueryValue(ddlReply.SelectedValue) + "&page=" + (i + 1).ToString() + "'>" + (i + 1).ToString() + "</a>  ";
                                }
                            }
                        }
                    }
                    //以下代码仅为演示DataList和listView数据的使用
                    PagedDataSource pg = new PagedDataSource();
                    // PagedDataSource starts at page index 0, so it shows at most pagesize rows
                    // from the start of result.
                    pg.DataSource = result.DefaultView;//选择DataSet中的默认表
                    pg.AllowPaging = true;
                    pg.PageSize = pagesize;
                    lbPage.Text = pageStr;
                    // The DataList is looked up by the ID passed in, which the first load passes
                    // as dlShopEval.
                    DataList dataList = (DataList)this.FindControl(dlID);
                    dataList.DataSource = pg;
                    dataList.DataBind();
                    // 以上证毕DataList和listView数据的使用

                    //--------------底部页码---------------
                    lblPagerInfo.Text = string.Format(GetResourceString("PdtAskPagerFormat"), "<span id=\"curpage\">" + page + "</span>", "<span id=\"totalpage\">" + pageCount + "</span>", pageci, totalcount);
                }
            }
        }

        /// <summary>
        /// 换算总页数
        /// </summary>
        /// <param name="count">cou</param>
        /// <param name="page"></param>
        /// <returns></returns>
        private int GetTotalPage(int count, int page)
        {
            int pageCount;
            // Rounds up: 31 rows at 15 per page gives 31 / 15 = 2 with remainder 1, so 3 pages,
            // while 30 rows gives exactly 2; page must not be zero.
            if (count % page == 0)
            {
                pageCount = count / page;
            }
            else
            {
                pageCount = count / page + 1;
            }
            return pageCount;
        }

        /// <summary>
        /// 获得过滤条件
        /// </summary>
        /// <returns></returns>
        protected string GetKeys()
        {
            // The fragment always starts with the supplier filter, so every search is limited to
            // the current supplier's reviews.
            string keys = " supplierid= " + CurrentSupplier.SupplierID;
            if (!string.IsNullOrEmpty(Request.QueryString["orderno"]))
            {
                // Quotes are doubled and LIKE wildcards bracketed, so A_1% becomes A[_]1[%]; '['
                // is replaced first so the brackets added for % and _ are not escaped a second
                // time.
                keys = keys + " and orderno like '%" + Request.QueryString["orderno"].Replace("'", "''").Replace("[", "[[]").Replace("%", "[%]").Replace("_", "[_]") + "%'";
            }
            DateTime startTime;
            if (!string.IsNullOrEmpty(Request.QueryString["starttime"]) && DateTime.TryParse(Request.QueryString["starttime"], out startTime))
            {
                // DateDiff(day, AddTime, start) < 1 keeps reviews added on or after the start day;
                // the date is written as yyyyMMdd in the invariant culture so the text does not
                // depend on the server's culture.
                keys = keys + " and DateDiff(day, AddTime, '" + startTime.ToString("yyyyMMdd", CultureInfo.InvariantCulture) + "') < 1";
            }
            DateTime endTime;
            if (!string.IsNullOrEmpty(Request.QueryString["endtime"]) && DateTime.TryParse(Request.QueryString["endtime"], out endTime))
            {
                // > -1 keeps reviews added on or before the end day, whatever their time of day.
                keys = keys + " and DateDiff(day,AddTime, '" + endTime.ToString("yyyyMMdd", CultureInfo.InvariantCulture) + "') > -1";
            }
            int reply;
            // A value of 9999 skips the reply filter. The single & evaluates both sides, a missing
            // value fails the first test, and int.TryParse then runs only on present values.
            if (!string.IsNullOrEmpty(Request.QueryString["reply"]) & Request.QueryString["reply"] != "9999" && int.TryParse(Request.QueryString["reply"], out reply))
            {
                keys = keys + " and IsReply=" + reply;
            }
            return keys;
        }

        protected void btnSearch_Click(Object obj, EventArgs args)
        {
            // Filters are sent through the URL rather than kept in view state, so the GET load
            // that follows rebuilds the list from them.
            Response.Redirect("ShopEvalList.aspx?orderno=" + EncodeQueryValue(txtOrderNo.Text.Trim()) + "&starttime=" + EncodeQueryValue(txtStartTime.Text.Trim()) + "&endtime=" + EncodeQueryValue(txtEndTime.Text.Trim()) + "&reply=" + EncodeQueryValue(ddlReply.SelectedValue));
        }

        private static string EncodeQueryValue(string value)
        {
            // Null becomes an empty string, and apostrophes are also mapped to %27 because the
            // page links place these values inside single-quoted href attributes.
            return HttpUtility.UrlEncode(value ?? string.Empty).Replace("'", "%27");
        }

        protected void go_Click(object sender, System.EventArgs e)
        {

        }

        /// <summary>
        /// 取得评论的分数
        /// </summary>
        /// <param name="score"></param>
        /// <returns></returns>
        public string GetRating(int score)
        {
            string returnstr = "";
            // One star image is added per point: a score of 3 yields three img tags, and zero or a
            // negative score yields an empty string.
            for (int i = 0; i < score; i++)
            {
                returnstr += "<IMG src='/" + ShopFolder + "Template/" + config.TemplateFolder + "/images/star.jpg'>";
            }
            return returnstr;
        }
    }
}
