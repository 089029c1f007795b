/*
 * Renders a store's home and product list pages. Page_Load loads one multi-table DataSet for the
 * sid and fills the supplier record, which is cached per store. It also binds the category
 * dropdown, the hot and new product repeaters and the floor repeater, then restores the search box
 * from the query string. BindProduct, GetSortMode and GetCurrentPosition are public and are not
 * called from this class. They read the same query parameters (sid, act, cid, skey, page, sort)
 * that getUrl writes back into every paging and sort link, so the list state carries from link to
 * link. GetSortMode offers the sort codes and GetSort turns them into ORDER BY text.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Text;
using MeltaRo.Utility;
using MeltaRo.Common;
using MeltaRo.Entity;

namespace MeltaRo.Store
{
    public class Default : StoreBase
    {
        protected HtmlForm form1;
        protected TextBox txtkey;
        protected DropDownList ddlTopCategory;
        protected Button btnSearch;
        protected Repeater rptHotPdt;
        protected Repeater rptNewPdt;
        protected Repeater rptFloor;
        protected Repeater rptFloorPdt;
        protected DataList dlProducts;
        protected Panel plPage;
        protected Label lblPagerInfo;
        protected Label lbPage;
        protected Panel plNoProduct;
        protected Modules.StoreNavBar StoreNavBar1;

        /// <summary>
        /// Filled from the ninth table of the shop setting DataSet; it stays null when the store
        /// has no row, because the response ends first.
        /// </summary>
        public DataTable dtFlashAD;
        /// <summary>
        /// Replaced with the third table of the shop setting DataSet; the empty table remains only
        /// if that load never ran.
        /// </summary>
        protected DataTable dtCategory = new DataTable();
        /// <summary>
        /// Starts as an empty record. InitShopSetting either replaces it with the cached instance
        /// or fills it in place. On a cache miss this same object is stored in the cache and then
        /// shared by later requests for that store.
        /// </summary>
        public SupplierDetail supplierDetail = new SupplierDetail();
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // A missing sid falls back to 0. InitSearch must run after this call because it
                // selects a dropdown value that exists only once the categories are bound.
                InitShopSetting(Utils.ReqIntParams("sid", 0),10);
                InitSearch();
                StoreNavBar1.supplierDetail = supplierDetail;
            }
        }

        private void InitSearch()
        {
            // Restores the keyword after a search redirect. The category is reselected only when a
            // keyword is present, so a URL with only a category leaves the dropdown on its
            // placeholder.
            txtkey.Text = Request.QueryString["skey"];
            if (txtkey.Text.Trim() != "")
            {
                ddlTopCategory.SelectedValue = Request.QueryString["cid"];
            }
        }

        /// <summary>
        /// The code relies on this table layout: 0 the supplier row, 1 top categories (cid, cname),
        /// 2 categories, 3 hot products, 4 new products, 5 floors, 6 floor products, 7 navigation
        /// bar, 8 flash ads. The supplier record may come from the cache, but every other table is
        /// bound from the fresh DataSet on each first request.
        /// </summary>
        private void InitShopSetting(int sid, int topnum)
        {
            DataSet ds = ShopSettingDB.GetShopSettingBySid(sid, topnum);

            DataTable dt = ds.Tables[0];
            // No supplier row means the store is not found: the else branch writes a message and a
            // redirect and ends the response.
            if (dt.Rows.Count > 0)
            {
                // One cache entry per store, e.g. sid 12 uses the key SupplierInfo12.
                string key = "SupplierInfo" + sid.ToString();
                if (System.Web.HttpContext.Current.Cache[key] != null)
                {
                    supplierDetail = (SupplierDetail)System.Web.HttpContext.Current.Cache[key];
                }
                else
                {
                    // The navigation table is cached inside the supplier record, so it is
                    // refreshed only when the cache entry expires.
                    DataTable navbar = ds.Tables[7];
                    supplierDetail.NavBar = navbar;

                    supplierDetail.SupplierID = Utils.Parse<int>(dt.Rows[0]["SupplierID"]);
                    supplierDetail.SupplierName = Utils.Parse<string>(dt.Rows[0]["SupplierName"]);
                    supplierDetail.Logo = Utils.Parse<string>(dt.Rows[0]["Logo"]);
                    supplierDetail.Description = Utils.Parse<string>(dt.Rows[0]["Description"]);
                    supplierDetail.Address = Utils.Parse<string>(dt.Rows[0]["Address"]);
                    supplierDetail.AddTime = Utils.Parse<DateTime>(dt.Rows[0]["AddTime"]);
                    supplierDetail.Banner = Utils.Parse<string>(dt.Rows[0]["Banner"]);
                    supplierDetail.ContactInfo = Utils.Parse<string>(dt.Rows[0]["ContactInfo"]);
                    supplierDetail.PdtNum = Utils.Parse<int>(dt.Rows[0]["PdtNum"]);
                    supplierDetail.Reviews = Utils.Parse<int>(dt.Rows[0]["Reviews"]);
                    supplierDetail.PingFen = Utils.Parse<decimal>(dt.Rows[0]["PingFen"]);
                    supplierDetail.TopAD = Utils.Parse<string>(dt.Rows[0]["TopAD"]);
                    supplierDetail.Template = Utils.Parse<string>(dt.Rows[0]["Template"]);
                    supplierDetail.Reviews = Utils.Parse<int>(dt.Rows[0]["Reviews"]);
                    supplierDetail.Pj1 = Utils.Parse<decimal>(dt.Rows[0]["Pj1"]);
                    supplierDetail.Pj2 = Utils.Parse<decimal>(dt.Rows[0]["Pj2"]);
                    supplierDetail.Pj3 = Utils.Parse<decimal>(dt.Rows[0]["Pj3"]);
                    supplierDetail.Pj4 = Utils.Parse<decimal>(dt.Rows[0]["Pj4"]);
                    supplierDetail.Pj5 = Utils.Parse<decimal>(dt.Rows[0]["Pj5"]);
                    supplierDetail.PingFen = Utils.Parse<decimal>(dt.Rows[0]["PingFen"]);

                    // Uses sliding expiration: the entry lives until 15 minutes pass without a
                    // read. It has high priority and no dependency or removal callback.
                    System.Web.HttpContext.Current.Cache.Insert(key, supplierDetail, null, System.Web.Caching.Cache.NoAbsoluteExpiration, TimeSpan.FromMinutes(15), System.Web.Caching.CacheItemPriority.High, null);
                }

                // AppendDataBoundItems keeps the placeholder with value 0 ahead of the bound
                // categories instead of letting DataBind clear it.
                ddlTopCategory.AppendDataBoundItems = true;
                ListItem item0 = new ListItem("选择店内分类", "0");
                ddlTopCategory.Items.Add(item0);
                ddlTopCategory.DataSource = ds.Tables[1].DefaultView;
                ddlTopCategory.DataTextField = "cname";
                ddlTopCategory.DataValueField = "cid";
                ddlTopCategory.DataBind();

                dtCategory = ds.Tables[2];

                rptHotPdt.DataSource = ds.Tables[3].DefaultView;
                rptHotPdt.DataBind();

                rptNewPdt.DataSource = ds.Tables[4].DefaultView;
                rptNewPdt.DataBind();

                // Relates floors to their products by FloorID under the name relation, so each
                // floor row can reach its product rows through GetChildRows.
                ds.Relations.Add("relation", ds.Tables[5].Columns["FloorID"], ds.Tables[6].Columns["FloorID"]);
                rptFloor.DataSource = ds.Tables[5];
                rptFloor.DataBind();

                dtFlashAD = ds.Tables[8];
            }
            else
            {
                Response.Write(Utils.ShowMsg("商家不存在"));
                Response.Write(Utils.Redirect("default.aspx"));
                Response.End();
            }
        }

        //绑定商品
        public void BindProduct(string dID, int count)
        {
            // Binds one page of the store's products into the DataList whose ID is dID, using
            // count as the page size, and builds the numbered links and the range text. Any
            // exception falls into the catch below, which shows the no-product panel instead of an
            // error.
            try
            {
                int PageSize = count;
                string PagerInfo = "0 - 0";
                int page = 1;

                string Cid = "";
                string Sort = "";

                // Page stays 1 when the parameter is absent or 0. Query string keys are
                // case-insensitive, so Page and page read the same value.
                if (!string.IsNullOrEmpty(Request.QueryString["Page"]) && Request.QueryString["Page"] != "0")
                {
                    page = Utils.ReqIntParams("page", 1);
                }

                // Cid stays empty when no cid is given, and the empty value is passed to
                // GetPdtTable as the category.
                if (!string.IsNullOrEmpty(Request.QueryString["cid"]))
                {
                    Cid = Utils.ReqStrParams("cid", "0");
                }

                if (!string.IsNullOrEmpty(Request.QueryString["sort"]))
                {
                    // Unknown sort codes become empty ORDER BY text; a missing sort uses code 1,
                    // sales descending.
                    Sort = GetSort(Utils.ReqStrParams("sort","1"));
                }
                else
                {
                    Sort = GetSort("1");
                }

                int pdtcount = 0;
                // pdtcount is filled by reference with the total number of matching products, not
                // the rows of this page. The filter comes from GetKeys plus the store's own
                // SupplierID.
                DataTable dtProducts = PdtDB.GetPdtTable(Cid, "0", page, PageSize, Sort, GetKeys(), supplierDetail.SupplierID, ref pdtcount);

                if (pdtcount == 0)
                {
                    plPage.Visible = false;
                    plNoProduct.Visible = true;
                }
                else
                {
                    //总页数
                    int pagecount = GetTotalPage(pdtcount, PageSize);

                    // A page past the end, e.g. page 4 of 3, shows an input error and returns
                    // before anything is bound, leaving the pager labels unset.
                    if (page > pagecount)
                    {
                        Utils.ShowMsg2(this, GetResourceString("InputError"));
                        return;
                    }

                    //总记录
                    if (page * PageSize < pdtcount)
                    {
                        // Gives the range of items on this page. With 10 per page and 25 products,
                        // page 2 gives 11 - 20, and page 3 falls to the else branch and gives 21 -
                        // 25.
                        PagerInfo = (((page - 1) * PageSize + 1)).ToString() + " - " + (page * PageSize);
                    }
                    else
                    {
                        PagerInfo = (((page - 1) * PageSize + 1)).ToString() + " - " + pdtcount;
                    }

                    string pageLinks = "";
                    // Links are limited to a window. On pages 1 and 2 only pages 1 to 5 are
                    // linked; from page 3 on, the window runs from page-2 to page+2. For example,
                    // page 7 gives 5 6 7 8 9, with 7 in bold and unlinked.
                    for (int i = 0; i < pagecount; i++)
                    {
                        if (i + 1 == page)
                        {
                            pageLinks += "<b>" + (i + 1) + "</b>  ";
                        }
                        else
                        {
                            if (page < 3)
                            {
                                if (i < 5)
                                {
                                    pageLinks += "<a href='" + getUrl(1, (i + 1).ToString()) + "'>" + (i + 1) + "</a>  ";
                                }
                            }
                            else
                            {
                                if (i > (page - 4) && i < (page + 2))
                                {
                                    pageLinks += "<a href='" + getUrl(1, (i + 1).ToString()) + "'>" + (i + 1) + "</a>  ";
                                }
                            }
                        }
                    }


                    // CurrentPageIndex stays 0, so the first PageSize rows of dtProducts are
                    // shown; the requested page was already passed to GetPdtTable.
                    PagedDataSource objPage = new PagedDataSource();
                    objPage.DataSource = dtProducts.DefaultView;
                    objPage.AllowPaging = true;
                    objPage.PageSize = PageSize;

                    lbPage.Text = pageLinks;

                    DataList dataList;
                    // The target list is looked up by ID so that one method can fill different
                    // DataLists. A wrong ID gives null, and the next line then lands in the catch.
                    dataList = (DataList)this.FindControl(dID);
                    dataList.DataSource = objPage;
                    dataList.DataBind();

                    // The resource format receives four values in this order: current page, total
                    // pages (each wrapped in a span with an id), the item range and the total
                    // count.
                    lblPagerInfo.Text = string.Format(GetResourceString("ProductPagerFormat"), "<span id=\"curpage\">" + page + "</span>", "<span id=\"totalpage\">" + pagecount + "</span>", PagerInfo, pdtcount);
                }
            }
            catch
            {
                    plPage.Visible = false;
                    plNoProduct.Visible = true;
            }
        }


        /// <summary>
        /// Builds the sort bar HTML. Each option links through getUrl with arg 3, so only the sort
        /// code changes, and the item for the current code gets the smi_selected class. Price is a
        /// single group, selected for either 3 or 4, and a missing sort counts as 1. Codes 2 and 6,
        /// which GetSort also accepts, are not offered here.
        /// </summary>
        public string GetSortMode()
        {
            string sort = Request.QueryString["sort"] ?? "1";
            StringBuilder sb = new StringBuilder();
            sb.Append("<div class=\"sort_mode_item" + (sort == "1" ? " smi_selected" : "") + "\"><a href=\"" + getUrl(3, "1") + "\">销量</a></div>");
            sb.Append("<div id=\"sort_price\" class=\"sort_mode_item"  + ((sort == "3" || sort=="4") ? " smi_selected" : "") + "\">");
            sb.Append("<dl><dt>价格</dt>");
            sb.Append("<dd><a href=\"" + getUrl(3, "4") + "\">低-高</a></dd>");
            sb.Append("<dd><a href=\"" + getUrl(3, "3") + "\">高-低</a></dd>");
            sb.Append("</dl></div>");
            sb.Append("<div class=\"sort_mode_item" + (sort == "7" ? " smi_selected" : "") + "\"><a href=\"" + getUrl(3, "7") + "\">浏览量</a></div>");
            sb.Append("<div class=\"sort_mode_item" + (sort == "5" ? " smi_selected" : "") + "\"><a href=\"" + getUrl(3, "5") + "\">上架时间</a></div>");
            return sb.ToString();
        }

        //排序
        private string GetSort(string sort)
        {
            // Maps a sort code from the query string to the ORDER BY text passed to GetPdtTable;
            // any code outside 1 to 7 returns an empty string.
            string strOrder = "";
            switch (sort)
            {
                case "1":
                    //按销量排序(降序)
                    strOrder = " Order By SaleNum DESC, Sort DESC";
                    break;
                case "2":
                    //按销量排序(升序)
                    strOrder = " Order By SaleNum ASC, Sort DESC";
                    break;
                case "3":
                    //按价格排序(降序)
                    strOrder = " Order By MemberPrice DESC";
                    break;
                case "4":
                    //按价格排序(升序)
                    strOrder = " Order By MemberPrice ASC";
                    break;
                case "5":
                    //按时间排序(降序)
                    strOrder = " Order By AddTime DESC";
                    break;
                case "6":
                    //按时间排序(升序)
                    strOrder = " Order By AddTime ASC";
                    break;
                case "7":
                    //按点击数排序(降序)
                    strOrder = "  Order By Hits Desc";
                    break;
                default:
                    strOrder = "";
                    break;
            }
            return (strOrder);
        }

        /// <summary>
        /// Builds a default.aspx link that keeps the current sid, act, cid, skey, page and sort. It
        /// replaces page when arg is 1 and sort when arg is 3; any other arg or an empty temp keeps
        /// both. For ?sid=5&amp;act=list&amp;skey=tea, getUrl(1, "3") gives
        /// default.aspx?sid=5&amp;act=list&amp;cid=0&amp;skey=tea&amp;page=3&amp;sort=1.
        /// </summary>
        public string getUrl(int arg, string temp)
        {
            string StrReturn = "";
            string sid = Request.QueryString["sid"] == null ? "" : HttpUtility.UrlEncode(Request.QueryString["sid"]);
            string key = Request.QueryString["skey"] == null ? "" : HttpUtility.UrlEncode(Request.QueryString["skey"]);
            // cid and page are read through Request.Params, which also covers form, cookie and
            // server values, while sid and skey come only from the query string.
            string CId = Request.Params["cid"] == null ? "0" : HttpUtility.UrlEncode(Request.Params["cid"]);
            string BId = Request.Params["bid"] == null ? "0" : Request.Params["bid"];
            string page = Request.Params["page"] == null ? "1" : HttpUtility.UrlEncode(Request.Params["page"]);
            string sort = HttpUtility.UrlEncode(Request.Params["sort"] ?? "1");

            //page
            if (arg == 1 && temp != "")
                page = temp;

            //sort
            if (arg == 3 && temp != "")
                sort = temp;

            // Any act other than list, including none, produces act=store.
            if (Request.QueryString["act"] == "list")
            {
                StrReturn = "default.aspx?sid=" + sid + "&act=list" + "&cid=" + CId + "&skey=" + key + "&page=" + page + "&sort=" + sort;
            }
            else
            {
                StrReturn = "default.aspx?sid=" + sid + "&act=store" + "&cid=" + CId + "&skey=" + key + "&page=" + page + "&sort=" + sort;
            }

            return StrReturn;
        }

        //计算总页数
        private int GetTotalPage(int count, int page)
        {
            // Ceiling division of count by the page size held in the second parameter: 25 and 10
            // give 3, and 20 and 10 give 2. The size must not be 0.
            int result = 0;

            if (count % page == 0)
            {
                result = count / page;
            }
            else
            {
                result = count / page + 1;
            }
            return result;
        }
        //组合关键字
        protected string GetKeys()
        {
            // Returns a WHERE fragment, where 1=1 lets the keyword clause be appended with and.
            // Single quotes in the keyword are doubled, so O'Neil becomes like '%O''Neil%'.
            string key = " 1=1 ";
            if (!string.IsNullOrEmpty(Request.QueryString["skey"]))
            {
                key += " and productname like '%";
                key += Request.QueryString["skey"].Replace("'", "''");
                key += "%'";
            }
            return key;
        }

        protected string GetSort()
        {
            // Returns the raw sort parameter, or salenum with a trailing space when it is missing.
            // Unlike GetSort(string), it does not map codes to ORDER BY text.
            string sort="salenum "; ;
            if (!string.IsNullOrEmpty(Request.QueryString["sort"]))
            {
                sort = Request.QueryString["sort"];
            }
            return sort;
        }
        protected void btnSearch_Click(object sender, EventArgs e)
        {
            // Starts a new search in list mode with the trimmed, URL-encoded keyword and the
            // chosen category. Page and sort are not carried over, so the results start at their
            // defaults.
            Response.Redirect("default.aspx?sid=" + Request.QueryString["sid"] + "&act=list" + "&skey=" + HttpUtility.UrlEncode(txtkey.Text.Trim()) + "&cid=" + ddlTopCategory.SelectedValue);
        }

        public string GetCurrentPosition()
        {
            string position ="";
            try
            {
                // Any failure, such as a missing or non-numeric sid making int.Parse throw, is
                // swallowed and yields an empty path.
                position= SubCategoryDB.GetSubCategoryPath(Utils.ReqStrParams("cid","0"), int.Parse(Request.QueryString["sid"]));
            }
            catch
            { }
            return position;
        }

    }
}
