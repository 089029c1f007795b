/*
 * Lists the logged-in supplier's products a page at a time, filtered by criteria carried in the
 * query string, and deletes one of that supplier's products on request. Every filter travels by
 * GET: the search and go buttons redirect back to this page with the criteria in the URL, and the
 * first (non-postback) load reads them. Page_Load either deletes, or calls BindProduct and then
 * InitSearch. BindProduct fills the shared DataSet ds and InitSearch reads category rows from it,
 * so that order is required. GetKeys turns the query string into a filter clause, which
 * GetProductList receives along with the supplier ID.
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
    public class ProductList : SupplierBase
    {
        /// <summary>
        /// Filled by BindProduct: table 0 holds categories (cid, cname) for the dropdown, and table
        /// 1 holds the product rows.
        /// </summary>
        private DataSet ds;
        private int totalCount;
        protected UserControl Header1;
        protected Modules.SupplierMenu SupplierMenu1;
        protected HtmlForm Form1;
        protected TextBox txtPdtID;
        protected TextBox txtPdtName;
        protected TextBox txtBrand;
        protected DropDownList ddlSubCategory;
        protected DropDownList ddlStatus;
        protected DropDownList ddlVerify;
        protected Button btnSearch;
        protected Button btnReset;
        protected DataList dlProducts;
        protected Panel plPage;
        protected Label lblPagerInfo;
        protected TextBox gopage;
        protected Button go;
        protected Label lbPage;
        protected Panel plNoProduct;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Response.End stops the page here, so nothing below runs without a supplier.
            if (CurrentSupplier == null)
            {
                Response.Write(Utils.ShowMsg("请先登录"));
                Response.Write(Utils.Redirect(webSite + "SupplierLogin.aspx"));
                Response.End();
            }
            if (!IsPostBack)
            {
                // A delete request is handled on its own: DelProduct ends the response, so the
                // list is not bound on that request.
                if (!string.IsNullOrEmpty(Request.QueryString["action"]) && Request.QueryString["action"] == "del")
                {
                    DelProduct();
                }
                else
                {
                    BindProduct("dlProducts", 15);
                    InitSearch();
                }
            }
        }

        /// <summary>
        /// The product is deleted only when pid is an integer and IsOwnProduct accepts it;
        /// otherwise i stays 0 and the failure message is shown. Both outcomes redirect back to the
        /// list and end the response. A missing or non-integer pid returns without output.
        /// </summary>
        private void DelProduct()
        {
            if (!string.IsNullOrEmpty(Request.QueryString["pid"]) && Utils.IsInt(Request.QueryString["pid"]))
            {
                int i = IsOwnProduct(Convert.ToInt32(Request.QueryString["pid"])) ? PdtDB.DeletePdt(Convert.ToInt32(Request.QueryString["pid"])) : 0;
                if (i > 0)
                {
                    Response.Write(Utils.ShowMsg("删除成功"));
                    Response.Write(Utils.Redirect("ProductList.aspx"));
                    Response.End();
                }
                else
                {
                    Response.Write(Utils.ShowMsg("删除失败"));
                    Response.Write(Utils.Redirect("ProductList.aspx"));
                    Response.End();
                }
            }
        }

        private void InitSearch()
        {
            // AppendDataBoundItems keeps the "all" item, value 9999, ahead of the bound
            // categories; GetKeys treats 9999 as no filter.
            ddlSubCategory.AppendDataBoundItems = true;
            ListItem li = new ListItem("全部", "9999");
            ddlSubCategory.Items.Add(li);
            ddlSubCategory.DataSource = ds.Tables[0].DefaultView;
            ddlSubCategory.DataTextField = "cname";
            ddlSubCategory.DataValueField = "cid";
            ddlSubCategory.DataBind();



            // Restores the controls from the query string, so the form shows the filter that
            // produced the current list.
            txtPdtID.Text = Request.QueryString["pno"];
            txtPdtName.Text = Request.QueryString["pname"];
            txtBrand.Text = Request.QueryString["brand"];
            ddlSubCategory.SelectedValue = Request.QueryString["cid"];
            ddlVerify.SelectedValue = Request.QueryString["status"];
            ddlStatus.SelectedValue = Request.QueryString["isforsale"];
        }


        /// <summary>
        /// dID names the DataList to bind and count is the page size; the page number comes from
        /// the query string.
        /// </summary>
        public void BindProduct(string dID, int count)
        {
            int pageSize = count;
            string currentPCount = "0 - 0";
            int currentPage = 1;
            // Page 0 or a missing page falls back to page 1.
            if (!string.IsNullOrEmpty(Request.QueryString["Page"]) && Request.QueryString["Page"] != "0")
            {
                currentPage = Utils.ReqIntParams("page", 1);
            }
            int totalCount = 0;
            ds = PdtDB.GetProductList(currentPage, pageSize, GetKeys(), CurrentSupplier.SupplierID, ref totalCount);
            if (totalCount == 0)
            {
                plPage.Visible = false;
                plNoProduct.Visible = true;
            }
            else
            {
                // Shows an input-error message and binds nothing when the requested page is past
                // the last page.
                int totalPage = GetTotalPage(totalCount, pageSize);
                if (currentPage > totalPage)
                {
                    Utils.ShowMsg2(this, GetResourceString("InputError"));
                }

                else
                {
                    // The range shown for the current page. With 15 per page and 40 rows, page 2
                    // gives 30 < 40, so "16 - 30"; page 3 gives 45 >= 40, so it is capped at "31 -
                    // 40".
                    if (currentPage * pageSize < totalCount)
                    {
                        currentPCount = ((currentPage - 1) * pageSize + 1).ToString() + " - " + (currentPage * pageSize).ToString();
                    }
                    else
                    {
                        currentPCount = ((currentPage - 1) * pageSize + 1).ToString() + " - " + (totalCount).ToString();
                    }
                    string thisName = "";
                    // Builds the page links. From page 3 onward, pages currentPage-2 to
                    // currentPage+2 are shown, so page 6 shows 4 to 8. Pages 1 and 2 show pages 1
                    // to 5. The current page is bold and not a link.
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
                                // Each link repeats the current filters so the next page keeps the
                                // same search.
                                thisName = thisName + "<a href='ProductList.aspx?pno=" + PagerParam("pno") + "&pname=" + PagerParam("pname") + "&brand=" + PagerParam("brand") + "&cid=" + PagerParam("cid") + "&isforsale=" + PagerParam("isforsale") + "&status=" + PagerParam("status") + "&page=" + (i + 1) + "'>" + (i + 1) + "</a>  ";
                            }
                        }

                        else if (i < 5)
                        {
                            thisName = thisName + "<a href='ProductList.aspx?pno=" + PagerParam("pno") + "&pname=" + PagerParam("pname") + "&brand=" + PagerParam("brand") + "&cid=" + PagerParam("cid") + "&isforsale=" + PagerParam("isforsale") + "&status=" + PagerParam("status") + "&page=" + (i + 1) + "'>" + (i + 1) + "</a>  ";
                        }
                    }
                    // PagedDataSource starts at page index 0, so it binds the first pageSize rows
                    // of table 1. GetProductList has already been given currentPage.
                    PagedDataSource objPds = new PagedDataSource();
                    objPds.DataSource = ds.Tables[1].DefaultView;
                    objPds.AllowPaging = true;
                    objPds.PageSize = pageSize;

                    lbPage.Text = thisName;
                    DataList dl = (DataList)FindControl(dID);
                    dl.DataSource = objPds;
                    dl.DataBind();

                    // The resource format receives the current page, total pages, row range and
                    // total count. The spans give the two page numbers fixed ids in the markup.
                    lblPagerInfo.Text = string.Format(GetResourceString("ProductPagerFormat"), "<span id=\"curpage\">" + currentPage + "</span>", "<span id=\"totalpage\">" + totalPage + "</span>", currentPCount, totalCount);
                }

            }
        }


        /// <summary>
        /// Ceiling division: 40 rows at 15 per page gives 2 plus 1 for the remainder of 10, so 3
        /// pages; 30 rows gives exactly 2.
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

        private string PagerParam(string name)
        {
            // URL-encodes the value so it survives inside a pager link; a missing value becomes
            // empty in the concatenated link.
            return HttpUtility.UrlEncode(Request.QueryString[name]);
        }

        protected string GetKeys()
        {

            // Starts from rows not marked deleted and appends one "and" clause per filter that is
            // present. Single quotes in text values are doubled.
            string key = " isDel = 0 ";
            if (!string.IsNullOrEmpty(Request.QueryString["pno"]))
            {
                key = key + " and productno like '%" + Request.QueryString["pno"].Replace("'", "''") + "%'";
            }
            if (!string.IsNullOrEmpty(Request.QueryString["pname"]))
            {
                key = key + " and productname like '%" + Request.QueryString["pname"].Replace("'", "''") + "%'";
            }
            if (!string.IsNullOrEmpty(Request.QueryString["brand"]))
            {
                key = key + " and brandName='" + Request.QueryString["brand"].Replace("'", "''") + "'";
            }
            if (!string.IsNullOrEmpty(Request.QueryString["cid"]) && Request.QueryString["cid"] !="9999")
            {
                string cid = Request.QueryString["cid"];
                // A two-character cid matches every category whose code starts with it. A
                // four-character cid matches exactly. Other lengths add no category filter.
                if (cid.Length == 2)
                {
                    key = key + " and left(cid,2)='" + cid.Replace("'", "''") + "'";
                }
                else if (cid.Length == 4)
                {
                    key = key + " and  cid='" + cid.Replace("'", "''") + "'";
                }
            }
            // Numeric filters are appended only when they parse as integers and are not the 9999
            // "all" value.
            if (!string.IsNullOrEmpty(Request.QueryString["isforsale"]) && Request.QueryString["isforsale"]!="9999" && Utils.IsInt(Request.QueryString["isforsale"]))
            {
                key = key + " and isForSale=" + Request.QueryString["isforsale"];
            }
            if (!string.IsNullOrEmpty(Request.QueryString["status"]) && Request.QueryString["status"]!="9999" && Utils.IsInt(Request.QueryString["status"]))
            {
                key = key + " and status=" + Request.QueryString["status"];
            }
            return key;
        }

        protected void btnSearch_Click(object obj, EventArgs args)
        {
            // Redirects instead of binding directly, so the filtered list is built by the
            // non-postback path in Page_Load and the URL can be used for paging.
            Response.Redirect("ProductList.aspx?pno=" + txtPdtID.Text.Trim() + "&pname=" + txtPdtName.Text.Trim() + "&brand=" + txtBrand.Text.Trim() + "&cid=" + ddlSubCategory.SelectedValue + "&isforsale=" + ddlStatus.SelectedValue + "&status=" + ddlVerify.SelectedValue);
        }

        protected void go_Click(object sender, EventArgs e)
        {
            // Same as search, plus the typed page number. BindProduct treats page 0 as page 1, and
            // a page past the end as an input error.
            Response.Redirect("ProductList.aspx?pno=" + txtPdtID.Text.Trim() + "&pname=" + txtPdtName.Text.Trim() + "&brand=" + txtBrand.Text.Trim() + "&cid=" + ddlSubCategory.SelectedValue + "&isforsale=" + ddlStatus.SelectedValue + "&status=" + ddlVerify.SelectedValue + "&page=" + gopage.Text);
        }


    }
} 
