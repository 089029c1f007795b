/*
 * Shows a paged list of commended products. When caching is on, Page_Load ties the cached output
 * to two files under the cache path, so rewriting either file drops the cached page.
 * BindProductList takes a DataList id and a page size and fetches one page of "Commend" products,
 * sorted by the clause from getSort. It binds that page and builds the page links and summary text
 * with getUrl and GetTotalPage.
 */
namespace MeltaRo.WebUI
{
    using System;
    using System.Data;
    using System.IO;
    using System.Web;
    using System.Web.SessionState;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using MeltaRo.Utility;
    using MeltaRo.WebUI.Modules;

    public class CommendProducts : WebUIBase
    {
        protected Header Header1;
        protected NavBar NavBar1;
        protected SmallCart SmallCart1;
        protected LeftNav LeftNav1;
        protected DataList dlProducts;
        protected HtmlForm Form1;
        protected HyperLink hplPrev;
        protected Label lbPage;
        protected HyperLink hplNext;
        protected Label lblTotalPage;
        protected Label lblCurrentPage;
        protected TextBox txtGOPage;
        protected Button btnGo;
        protected Label lblPagerInfo;
        protected Helper Helper1;
        protected Footer Footer1;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (config.UseCache)
            {
                // The output is reused until config.CacheTime seconds pass or either file changes,
                // with one cached copy per combination of page, CatID, display and OrderSort.
                string allpages = AppDomain.CurrentDomain.BaseDirectory + System.Configuration.ConfigurationSettings.AppSettings["CachePath"] + "allpages.txt"; //所有分类下的商品的更新时间记录在这里。
                string commendpages = AppDomain.CurrentDomain.BaseDirectory + System.Configuration.ConfigurationSettings.AppSettings["CachePath"] + "Products.txt"; //该页所包含模块的更新时间记录在这里
                if (!File.Exists(commendpages))
                {
                    //缓存内容如果要依赖于一个还不存的文件名时,可以先建立这个文件,将最后缓存期间的请求时间写进去
                    FileStream fs = new FileStream(commendpages, FileMode.OpenOrCreate, FileAccess.Write);
                    BinaryWriter w = new BinaryWriter(fs);
                    w.Write(System.DateTime.Now.ToString());
                    w.Close();
                    fs.Close();
                }
                // Slashes in the configured path become backslashes before the dependencies are
                // registered.
                Response.AddFileDependency(allpages.Replace("/", @"\"));
                Response.AddFileDependency(commendpages.Replace("/", @"\"));
                Response.Cache.SetExpires(DateTime.Now.AddSeconds(config.CacheTime));
                Response.Cache.SetCacheability(HttpCacheability.Public);
                Response.Cache.SetValidUntilExpires(true);
                Response.Cache.VaryByParams["page"] = true;
                Response.Cache.VaryByParams["CatID"] = true;
                Response.Cache.VaryByParams["display"] = true;
                Response.Cache.VaryByParams["OrderSort"] = true;
            }
        }
        public void BindProductList(string dID, int count)
        {
            int sizepage = count;//每页记录数，
            string showCounts = "0 - 0";
            int intCurrentPages = 1;//当前页
            // QueryString lookups ignore case, so Page and page are the same value; a missing,
            // empty or "0" value keeps page 1.
            if (Request.QueryString["Page"] != null && Request.QueryString["Page"] != "" && Request.QueryString["Page"] != "0")
            {
                intCurrentPages = int.Parse(Request.QueryString["Page"].Trim());
            }
            ProductDB productDB = new ProductDB();          
            int total = 0;
            // The database does the paging: it returns only the rows of the requested page, with
            // the full count in total. An absent or empty OrderSort uses sort "1".
            DataTable products = productDB.GetProducts("", "", "", "1", "0", "Commend", "", intCurrentPages, sizepage, this.getSort((Request.QueryString["OrderSort"] != null && Request.QueryString["OrderSort"] != "") ? Request.QueryString["OrderSort"].ToString() : "1"), ref total).Tables[0];
            int totalpages = GetTotalPage(total, sizepage);
            // dID is the id of the DataList on this page to bind; the pager labels are fixed
            // controls.
            DataList dlx = (DataList)this.FindControl(dID);
            if (products.Rows.Count != 0)
            {
                // PagedDataSource starts at index 0, so it shows the first sizepage rows of the
                // already-paged table.
                PagedDataSource pds = new PagedDataSource();
                pds.DataSource = products.DefaultView;
                pds.AllowPaging = true;
                pds.PageSize = sizepage;
                if (products.Rows.Count != 0)
                {
                    // Range example with size 20 and total 45: page 2 gives "21 - 40" because 40 <
                    // 45, and page 3 gives "41 - 45".
                    if (intCurrentPages * sizepage < total)
                    {
                        showCounts = ((intCurrentPages - 1) * sizepage + 1).ToString() + " - " + (intCurrentPages * sizepage).ToString();
                    }
                    else
                    {
                        showCounts = ((intCurrentPages - 1) * sizepage + 1).ToString() + " - " + total;
                    }
                }
                string showxportal = "";

                for (int i = 0; i < totalpages; i++)
                {
                    if (i + 1 == intCurrentPages)
                    {
                        showxportal = showxportal + "<b>" + (i + 1).ToString() + "</b>  ";
                    }
                    else
                    {
                        // From page 3 on, links cover pages current-2 to current+2; at page 5 of
                        // 10 this shows 3 4 5 6 7, with 5 in bold. On pages 1 and 2 only the first
                        // five pages appear.
                        if (intCurrentPages >= 3)
                        {
                            if (i > intCurrentPages - 4 && i < intCurrentPages + 2)
                            {
                                showxportal = showxportal + "<a href='" + HttpUtility.HtmlAttributeEncode(getUrl(1, (i + 1).ToString())) + "'>" + (i + 1).ToString() + "</a>  ";
                            }
                        }
                        else
                        {
                            if (i < 5)
                            {
                                showxportal = showxportal + "<a href='" + HttpUtility.HtmlAttributeEncode(getUrl(1, (i + 1).ToString())) + "'>" + (i + 1).ToString() + "</a>  ";
                            }
                        }
                    }
                }
                lbPage.Text = showxportal;
                dlx.DataSource = pds;
                dlx.DataBind();
            }
            else
            {
                // With no rows the empty table is bound and the pager shows a single bold 1.
                dlx.DataSource = products;
                dlx.DataBind();
                lbPage.Text = "<b>1</b> ";
            }
            // ProductPagerFormat receives the current page, total pages, the row range and the
            // total count; the first two are wrapped in spans with ids curpage and totalpage.
            lblPagerInfo.Text = string.Format(GetResourceString("ProductPagerFormat"), "<span id=\"curpage\">" + intCurrentPages + "</span>", "<span id=\"totalpage\">" + totalpages + "</span>", showCounts, total.ToString());
        }

        /// <summary>
        /// Ceiling division: 45 rows at 20 per page gives 3, 40 gives 2 and 0 gives 0.
        /// </summary>
        private int GetTotalPage(int count, int page)//计算页数
        {
            int totalpage;
            int totalrecord = count;
            if ((totalrecord) % page == 0)
            {
                totalpage = totalrecord / page;
            }
            else
            {
                totalpage = totalrecord / page + 1;
            }
            return totalpage;
        }
        override protected void OnInit(EventArgs e)
        {
            base.OnInit(e);
            InitializeComponent();
        }

        private void InitializeComponent()
        {
        }
        /// <summary>
        /// Maps OrderSort codes to ORDER BY clauses. Code 1 sorts by Sort and 2 puts the newest
        /// first. Codes 3 and 4 sort by MemberPrice ascending and descending. Codes 5 and 7 put the
        /// oldest first, and 6 sorts by SaleNum then Sort. Unknown codes give an empty clause.
        /// </summary>
        private string getSort(string sort)
        {
            string reSort = "";
            switch (sort)
            {
                case "1":
                    reSort = " Order By Sort DESC";
                    break;
                case "2":
                    reSort = " Order By AddTime DESC";
                    break;
                case "3":
                    reSort = " Order By MemberPrice ASC";
                    break;
                case "4":
                    reSort = " Order By MemberPrice DESC";
                    break;
                case "5":
                    reSort = " Order By AddTime ASC";
                    break;
                case "6":
                    reSort = " Order By SaleNum DESC, Sort DESC";
                    break;
                case "7":
                    reSort = " Order By AddTime ASC";
                    break;
                default :
                    reSort = "";
                    break;
            }
            return reSort;
        }

        /// <summary>
        /// Rebuilds this page's URL, keeping CatID, page, display and OrderSort from the query
        /// string, URL-encoded. Type 1 replaces page with temp, type 2 resets page to 1 and sets
        /// display, and type 3 sets OrderSort. For example, type 1 with temp "3", CatID=5 and
        /// OrderSort=2 gives CommendProducts.aspx?CatID=5&amp;page=3&amp;OrderSort=2.
        /// </summary>
        public string getUrl(int type, string temp)
        {
            string Url = "/" + ShopFolder + "CommendProducts.aspx";
            string parame = "";
            parame += Request.QueryString["CatID"] == null ? "" : "CatID=" + HttpUtility.UrlEncode(Request.QueryString["CatID"]) + "&";
            if (type == 1 && temp != "")
            {
                parame += "page=" + temp + "&";
            }
            else if (type == 2)
            {
                parame += "page=1&";
            }
            else
            {
                parame += Request.QueryString["page"] == null ? "" : "page=" + HttpUtility.UrlEncode(Request.QueryString["page"]) + "&";
            }
            if (type == 2 && temp != "")
            {
                parame += "display=" + temp + "&";
            }
            else
            {
                parame += Request.QueryString["display"] == null ? "" : "display=" + HttpUtility.UrlEncode(Request.QueryString["display"]) + "&";
            }
            if (type == 3 && temp != "")
            {
                parame += "OrderSort=" + temp;
            }
            else
            {
                parame += Request.QueryString["OrderSort"] == null ? "" : "OrderSort=" + HttpUtility.UrlEncode(Request.QueryString["OrderSort"]);
            }
            // The trailing & left by the last added pair is removed before the query is attached.
            if (parame.Substring(parame.Length - 1, 1) == "&")
            {
                parame = parame.Remove(parame.Length - 1, 1);
            }
            Url += parame == "" ? "" : "?" + parame;
            return Url;
        }
    }
}
