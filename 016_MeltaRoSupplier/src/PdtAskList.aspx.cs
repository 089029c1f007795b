/*
 * Lists the product questions asked to the logged-in supplier, with filters for product ID and
 * name, member, reply status, hidden status and two date ranges. As in the other search pages, the
 * filters live in the query string. The buttons redirect with them, InitSearch copies them back
 * into the controls, and BindPdtAsk reads them again to query ProductAskDB. BindPdtAsk then binds
 * one page of rows and builds the page-number links, which carry the same filters.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;
using MeltaRo.DBUtility;
using MeltaRo.Common;
using MeltaRo.Entity;
namespace MeltaRo.Supplier
{
    public class PdtAskList : SupplierBase
    {
        /// <summary>
        /// This field is not assigned in this class; the results are held in a local DataTable
        /// inside BindPdtAsk.
        /// </summary>
        protected DataSet ds;
        protected UserControl Header1;
        protected MeltaRo.Supplier.Modules.SupplierMenu SupplierMenu1;
        protected HtmlForm Form1;
        protected TextBox txtPid;
        protected TextBox txtPname;
        protected TextBox txtStartTime1;
        protected TextBox txtEndTime1;
        protected TextBox txtMemName;
        protected DropDownList ddlRepStatus;
        protected TextBox txtStartTime2;
        protected TextBox txtEndTime2;
        protected DropDownList ddlHideStatus;
        protected Button btnSearch;
        protected Button btnReset;
        protected DataList dlPdtAsk;
        protected Panel plPage;
        protected Label lblPagerInfo;
        protected TextBox gopage;
        protected Button go;
        protected Label lbPage;
        protected Panel plNoProduct;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Without a logged-in supplier, a message and a redirect script are written and
            // Response.End stops the request.
            if (CurrentSupplier == null)
            {
                Response.Write(Utils.ShowMsg("请先登录"));
                Response.Write(Utils.Redirect(webSite + "SupplierLogin.aspx"));
                Response.End();
            }
            if (!IsPostBack)
            {
                // Filters are restored first so the controls show the same values that BindPdtAsk
                // searches by.
                InitSearch();
                BindPdtAsk("dlPdtAsk", 15);

            }
        }

        protected void InitSearch()
        {
            txtPid.Text = Request.QueryString["pid"];
            txtPname.Text = Request.QueryString["pname"];
            txtStartTime1.Text = Request.QueryString["starttime1"];
            txtEndTime1.Text = Request.QueryString["endtime1"];
            txtMemName.Text = Request.QueryString["memname"];
            // With no repstatus parameter, the assignment inside the parentheses sets "0" and also
            // yields "0", so the reply status defaults to "0".
            ddlRepStatus.SelectedValue = Request.QueryString["repstatus"] ?? (ddlRepStatus.SelectedValue = "0");
            txtStartTime2.Text = Request.QueryString["starttime2"];
            txtEndTime2.Text = Request.QueryString["endtime2"];
            ddlHideStatus.SelectedValue = Request.QueryString["hidestatus"];
        }

        /// <summary>
        /// dlID is the ID of the DataList to fill, and count is the page size.
        /// </summary>
        private void BindPdtAsk(string dlID, int count)
        {
            int pageSize = count;
            string pageinfo = "0 - 0";
            int curTotalPage = 0;
            int tmpCount = 0;
            int count_run = 0;
            string PageNumbers = "";
            //获取参数
            string Keyword = Utils.ReqStrParams("Keyword", "");
            // Query string keys are matched without regard to case, so this reads the same "page"
            // value that the pager links write.
            int page = Utils.ReqIntParams("Page", 1);
            string pname = Utils.ReqStrParams("pname", "");
            int pid = Utils.ReqIntParams("pid", -1);
            string starttime1 = Utils.ReqStrParams("starttime1", "");
            string endtime1 = Utils.ReqStrParams("endtime1", "");

            string memname = Utils.ReqStrParams("memname", "");
            string starttime2 = Utils.ReqStrParams("starttime2", "");
            string endtime2 = Utils.ReqStrParams("endtime2", "");
            int repstatus = 0;
            // A missing or empty repstatus means 0, matching the drop-down default in InitSearch;
            // a present value is read with -1 as its fallback.
            if (string.IsNullOrEmpty(Request.QueryString["repstatus"]))
            {
                repstatus = Utils.ReqIntParams("repstatus", 0);
            }
            else
            {
                repstatus = Utils.ReqIntParams("repstatus", -1);
            }
            int hidestatus = Utils.ReqIntParams("hidestatus", -1);
            int SearchType = Utils.ReqIntParams("SearchType", -1);
            int supplierid = CurrentSupplier.SupplierID;
            string orderby = Utils.ReqStrParams("sortType", "ProductAskID");

            // The database call filters by every criterion and by this supplier. It returns the
            // rows of the requested page, and the total match count comes back in count_run.
            DataTable dt = ProductAskDB.GetProductAsk(page, pageSize, SearchType, Keyword, repstatus, hidestatus, pname, pid, memname, starttime1, endtime1, starttime2, endtime2, supplierid, true, orderby,
                                                         ref count_run, ref curTotalPage, ref tmpCount, ref PageNumbers);

            // With no matching rows the pager is hidden and the empty-result panel is shown.
            if (count_run == 0)
            {
                //找不到合适的记录
                plPage.Visible = false;
                plNoProduct.Visible = true;
            }
            else
            {
                int v_totalpage = GetTotalPage(count_run, pageSize);
                // A page number past the last page only shows an input error and binds nothing.
                if (page > v_totalpage)
                {
                    Utils.ShowMsg2(this, GetResourceString("InputError"));
                }
                else
                {
                    // Example with page size 15 and 20 rows: page 1 shows "1 - 15", and page 2
                    // gives 30 >= 20, so "16 - 20".
                    if (page * pageSize < count_run)
                    {
                        pageinfo = ((page - 1) * pageSize + 1) + " - " + (page * pageSize);
                    }
                    else
                    {
                        pageinfo = ((page - 1) * pageSize + 1) + " - " + count_run;
                    }
                    //批量替换
                    PageNumbers = null;
                    //页码#
                    string query = "pid=" + HttpUtility.UrlEncode(Request.QueryString["pid"]) +
                        "&pname=" + HttpUtility.UrlEncode(Request.QueryString["pname"]) +
                        "&starttime1=" + HttpUtility.UrlEncode(Request.QueryString["starttime1"]) +
                        "&endtime1=" + HttpUtility.UrlEncode(Request.QueryString["endtime1"]) +
                        "&starttime2=" + HttpUtility.UrlEncode(Request.QueryString["starttime2"]) +
                        "&endtime2=" + HttpUtility.UrlEncode(Request.QueryString["endtime2"]) +
                        "&memname=" + HttpUtility.UrlEncode(Request.QueryString["memname"]) +
                        "&repstatus=" + HttpUtility.UrlEncode(Request.QueryString["repstatus"]) +
                        "&hidestatus=" + HttpUtility.UrlEncode(Request.QueryString["hidestatus"]);
                    // The current page is bold text. From page 3 on, the links cover pages page-2
                    // to page+2 (page 4 shows 2 to 6); before that they cover pages 1 to 5.
                    for (int i = 0; i < v_totalpage; i++)
                    {
                        if (i + 1 == page)
                        {
                            PageNumbers = PageNumbers + "<b>" + (i + 1) + "</b>  ";
                        }
                        else
                        {
                            if (page >= 3)
                            {
                                if (i > page - 4 && i < page + 2)
                                    PageNumbers = PageNumbers + "<a href='PdtAskList.aspx?" + query + "&page=" + (i + 1) + "'>" + (i + 1) + "</a>  ";
                            }
                            else
                            {
                                if (i < 5)
                                    PageNumbers = PageNumbers + "<a href='PdtAskList.aspx?" + query + "&page=" + (i + 1) + "'>" + (i + 1) + "</a>  ";
                            }
                        }
                    }
                    PagedDataSource objpds = new PagedDataSource();
                    objpds.DataSource = dt.DefaultView;
                    objpds.AllowPaging = true;
                    // The paged view uses the same size as the query, so all rows of the returned
                    // page are bound.
                    objpds.PageSize = pageSize;
                    lbPage.Text = PageNumbers;
                    DataList dl = (DataList)FindControl(dlID);
                    dl.DataSource = objpds;
                    dl.DataBind();

                    // The format receives the current page and the total in spans with ids curpage
                    // and totalpage, then the row range and the total count.
                    lblPagerInfo.Text = string.Format(GetResourceString("PdtAskPagerFormat"),
                        "<span id=\"curpage\">" + page + "</span>",
                         "<span id=\"totalpage\">" + v_totalpage + "</span>",
                        pageinfo,
                        count_run
                    );
                }
            }
        }

        /// <summary>
        /// Rounds up the page count. With count 20 and a second argument of 15, the remainder is 5,
        /// so 20/15 + 1 = 2. The second argument must be nonzero; the only caller passes 15.
        /// </summary>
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


        protected void btnSearch_Click(object obj, EventArgs args)
        {
            // Moves the trimmed filter values into the query string for the next GET, without a
            // page, so results start at page 1.
            Response.Redirect("PdtAskList.aspx?pid=" + txtPid.Text.Trim() +
                              "&pname=" + txtPname.Text.Trim() +
                              "&starttime1=" + txtStartTime1.Text.Trim() +
                              "&endtime1=" + txtEndTime1.Text.Trim() +
                              "&starttime2=" + txtStartTime2.Text.Trim() +
                              "&endtime2=" + txtEndTime2.Text.Trim() +
                              "&memname=" + txtMemName.Text.Trim() +
                              "&repstatus=" + ddlRepStatus.SelectedValue +
                              "&hidestatus=" + ddlHideStatus.SelectedValue
            );
        }

        protected void go_Click(object sender, EventArgs e)
        {
            // Repeats the search redirect with the page number typed into the jump box added.
            Response.Redirect("PdtAskList.aspx?pid=" + txtPid.Text.Trim() +
                              "&pname=" + txtPname.Text.Trim() +
                              "&starttime1=" + txtStartTime1.Text.Trim() +
                              "&endtime1=" + txtEndTime1.Text.Trim() +
                              "&starttime2=" + txtStartTime2.Text.Trim() +
                              "&endtime2=" + txtEndTime2.Text.Trim() +
                              "&memname=" + txtMemName.Text.Trim() +
                              "&repstatus=" + ddlRepStatus.SelectedValue +
                              "&hidestatus=" + ddlHideStatus.SelectedValue +
                              "&page=" + gopage.Text
            );
        }
    }
}
