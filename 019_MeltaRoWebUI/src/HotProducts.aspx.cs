/*
 * Shows products flagged "Hot", one page at a time. When caching is on, Page_Load makes sure
 * Products.txt exists under CachePath, ties the cached output to that file and to allpages.txt,
 * and keeps separate copies per page, CatID, display and OrderSort. BindProductList is called with
 * a DataList id and a page size. It asks ProductDB for the rows and the total count, writes the
 * page-number links and the summary label, then binds the list. getSort turns OrderSort into an
 * ORDER BY clause, and getUrl rebuilds this page's URL, keeping the current query values and
 * replacing one of them.
 */
using System;
using System.Data;
using System.Configuration;
using MeltaRo.Utility;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.IO;

namespace MeltaRo.WebUI
{
    public partial class HotProducts : WebUIBase
    {
        protected Modules.Header Header1;
        protected Modules.NavBar NavBar1;
        protected Modules.SmallCart SmallCart1;
        protected Modules.LeftNav LeftNav1;
        protected DataList dlProducts;
        protected HtmlForm Form1;
        protected HyperLink hplPrev;
        /// <summary>
        /// BindProductList writes the page-number links to lbPage and the summary text to
        /// lblPagerInfo. The other controls here are not touched by this code.
        /// </summary>
        protected Label lbPage;
        protected HyperLink hplNext;
        protected Label lblTotalPage;
        protected Label lblCurrentPage;
        protected TextBox txtGOPage;
        protected Button btnGo;
        protected Modules.Helper Helper1;
        protected Modules.Footer Footer1;
        protected System.Web.UI.WebControls.Label lblPagerInfo;

        protected void Page_Load(object sender, EventArgs e)
        {
            //将需要读取的缓存文件加入缓存依赖性   
            if (config.UseCache)
            {
                //更改时间为txt文件的绝对路径                            
                string txtTime;
                txtTime = AppDomain.CurrentDomain.BaseDirectory + System.Configuration.ConfigurationSettings.AppSettings["CachePath"] + "allpages.txt";
                string strFileName;
                strFileName = AppDomain.CurrentDomain.BaseDirectory + System.Configuration.ConfigurationSettings.AppSettings["CachePath"] + "Products.txt";
                // If Products.txt is missing, it is created holding the current time, so the
                // dependency below points at an existing file. BinaryWriter stores the string with
                // a length prefix, and this code never reads the file's content.
                if (!System.IO.File.Exists(strFileName))
                {
                    FileStream fs = new FileStream(strFileName, FileMode.OpenOrCreate, FileAccess.Write);
                    BinaryWriter wirter = new BinaryWriter(fs);
                    wirter.Write(System.DateTime.Now.ToString());
                    wirter.Close();
                    fs.Close();
                }
                Response.AddFileDependency(txtTime.Replace(@"/", @"\"));
                Response.AddFileDependency(strFileName.Replace(@"/", @"\"));

                Response.Cache.SetExpires(System.DateTime.Now.AddSeconds(config.CacheTime));
                Response.Cache.SetCacheability(HttpCacheability.Public);
                Response.Cache.SetValidUntilExpires(true);
                // Each distinct combination of these four query values gets its own cached copy of
                // the page.
                Response.Cache.VaryByParams["page"] = true;
                Response.Cache.VaryByParams["CatID"] = true;
                Response.Cache.VaryByParams["display"] = true;
                Response.Cache.VaryByParams["OrderSort"] = true;
            }
        }
        
        /// <summary>
        /// 绑定图片列表
        /// </summary>
        /// <param name="dID">显示的DateList的ID</param>
        /// <param name="count">显示的数量</param>
        public void BindProductList(string dID,int count)
        {
            // count must be above zero, because GetTotalPage divides by it.
            int pageSize = count;

            string lblPage = "0 - 0";
            int CurrentPage = 1;
            // A missing, empty or "0" Page means page 1. Any other value is trimmed and parsed, so
            // non-numeric text throws, and a negative number passes through unchanged.
            if (Request.QueryString["Page"] != null && Request.QueryString["Page"] != "" && Request.QueryString["Page"] != "0")
            {
                CurrentPage = int.Parse(Request.QueryString["Page"].Trim());
            }

            ProductDB pcAdmin = new ProductDB();
            int QueryTotalCount = 0;
            // The literal arguments select Hot products. OrderSort defaults to "1" when it is
            // missing or empty. QueryTotalCount comes back by ref and holds the number of matching
            // rows across all pages, which drives TotalPage and the range label.
            DataTable dt = pcAdmin.GetProducts("", "", "", "1", "0", "Hot", "", CurrentPage, pageSize, getSort(Request.QueryString["OrderSort"] != null&& Request.QueryString["OrderSort"] != "" ? Request.QueryString["OrderSort"].ToString() : "1"), ref QueryTotalCount).Tables[0];


            int TotalPage = GetTotalPage(QueryTotalCount, pageSize);
            // dID must name a DataList on this page. If FindControl finds nothing, both DataBind
            // calls below fail on the null result.
            DataList DataList_news = (DataList)FindControl(dID);

            if (dt.Rows.Count != 0)
            {
                // CurrentPageIndex is left at 0, so the paged source shows at most the first
                // pageSize rows of dt. The choice of page itself is passed to GetProducts.
                PagedDataSource pds = new PagedDataSource();
                pds.DataSource = dt.DefaultView;
                pds.AllowPaging = true;
                pds.PageSize = pageSize;

                if (dt.Rows.Count != 0)
                {
                    // Worked example with page size 10 and 35 rows in total: page 2 gives 20 < 35,
                    // so the label is "11 - 20"; page 4 gives 40 ≥ 35, so the label is "31 - 35".
                    if (CurrentPage * pageSize < QueryTotalCount)
                    {
                        lblPage = ((CurrentPage - 1) * pageSize + 1).ToString() + " - " + (CurrentPage * pageSize).ToString();
                    }
                    else
                    {
                        lblPage = ((CurrentPage - 1) * pageSize + 1).ToString() + ' ' + "-" + ' ' + QueryTotalCount;
                    }
                }

                #region 设置带链接的页数
                string url = "";
                // i counts from zero, so the page number is i + 1, and the current page is shown
                // bold without a link. From page 3 onward, the links cover pages CurrentPage-2
                // through CurrentPage+2; for example, page 5 shows 3 to 7. On pages 1 and 2, the
                // links cover the first five pages.
                for (int i = 0; i < TotalPage; i++)
                {
                    if (i + 1 == CurrentPage)//如果相符,则设置成无链接的
                    {
                        url += "<b>" + (i + 1).ToString() + "</b>  ";
                    }
                    else
                    {
                        if (CurrentPage >= 3)//如果该页数不是1.则
                        {
                            if (i > (CurrentPage - 4) && i < (CurrentPage + 2))
                            {
                                // getUrl with type 1 sets page to the number and copies CatID,
                                // display and OrderSort from the current request.
                                url += "<a href='" + getUrl(1, (i + 1).ToString()) + "'>" + (i + 1).ToString() + "</a>  ";
                            }
                        }
                        else//否刚
                        {
                            if (i < 5)
                            {
                                url += "<a href='" + getUrl(1, (i + 1).ToString()) + "'>" + (i + 1).ToString() + "</a>  ";
                            }
                        }
                    }
                }
                #endregion

                lbPage.Text = url;

                DataList_news.DataSource = pds;
                DataList_news.DataBind();
            }
            else
            {
                // With no rows, the empty table is still bound, so the list renders empty and the
                // pager shows a single bold 1.
                DataList_news.DataSource = dt;
                DataList_news.DataBind();
                lbPage.Text = "<b>1</b> ";
            }

            // ProductPagerFormat receives four values: the current page and the total pages, each
            // wrapped in a span with the id curpage or totalpage, then the range label and the
            // total row count. With no rows, the label stays "0 - 0" and TotalPage is 0.
            lblPagerInfo.Text = string.Format(GetResourceString("ProductPagerFormat"), "<span id=\"curpage\">" + CurrentPage + "</span>", "<span id=\"totalpage\">" + TotalPage + "</span>", lblPage,QueryTotalCount.ToString());

        }
        /// <summary>
        /// 返回总页数
        /// </summary>
        /// <param name="count"></param>
        /// <param name="page"></param>
        private int GetTotalPage(int count, int page)
        {
            // This is ceiling division. For example, 35 rows at 10 per page give 35 / 10 + 1 = 4,
            // and 30 rows give 3. A count of 0 gives 0, and a page size of 0 throws
            // DivideByZeroException.
            int TotalPage;
            int n = count;

            if (n % page == 0)
            {
                TotalPage = n / page;
            }
            else
            {
                TotalPage = n / page + 1;
            }
            return TotalPage;
        }
        override protected void OnInit(EventArgs e)
        {
            base.OnInit(e);
            InitializeComponent();
        }

        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {

        }

        /// <summary>
        /// The returned clause starts with a space. Values 5 and 7 give the same ordering. Any
        /// value outside "1" to "7" returns an empty string.
        /// </summary>
        private string getSort(string sort)
        {
            string SortString = "";
            switch (sort)
            {
                case "1":
                    SortString = " Order By Sort DESC";
                    break;
                case "2":
                    SortString = " Order By AddTime DESC";
                    break;
                case "3":
                    SortString = " Order By MemberPrice ASC";
                    break;
                case "4":
                    SortString = " Order By MemberPrice DESC";
                    break;
                case "5":
                    SortString = " Order By AddTime ASC";
                    break;
                case "6":
                    SortString = " Order By SaleNum DESC, Sort DESC";
                    break;
                case "7":
                    SortString = " Order By AddTime ASC";
                    break;
                default:
                    SortString = "";
                    break;
            }
            return SortString;
        }
        /// <summary>
        /// 返回带排序或显示数量或页的URL基础URL
        /// </summary>
        /// <param name="type"></param>
        /// <param name="temp"></param>
        /// <returns></returns>
        public string getUrl(int type, string temp)
        {
            // type 1 replaces page with temp. type 2 resets page to 1 and sets display to temp.
            // type 3 sets OrderSort to temp. Every other parameter is copied URL-encoded from the
            // request, while temp itself is added without encoding. For example, with
            // CatID=5&OrderSort=2 in the request, getUrl(1, "3") gives
            // /{ShopFolder}HotProducts.aspx?CatID=5&page=3&OrderSort=2.
            string Url = "/" + ShopFolder + "HotProducts.aspx";

            string qs = "";
            qs += (Request.QueryString["CatID"] == null ? "" : "CatID=" + HttpUtility.UrlEncode(Request.QueryString["CatID"]) + "&");
            //根据type判定
            //1 页面 
            if (type == 1 && temp != "")
            {
                qs += "page=" + temp + "&";
            }
            else if(type==2)
            {
                qs += "page=1&";
            }
            else
            {
                qs += (Request.QueryString["page"] == null ? "" : "page=" + HttpUtility.UrlEncode(Request.QueryString["page"]) + "&");
            }



            //2 显示数量
            if (type == 2 && temp != "")
            {
                qs += "display=" + temp + "&";
            }
            else
            {
                qs += (Request.QueryString["display"] == null ? "" : "display=" + HttpUtility.UrlEncode(Request.QueryString["display"]) + "&");
            }

            //3 OrderSort
            if (type == 3 && temp != "")
            {
                qs += "OrderSort=" + temp;
            }
            else
            {
                qs += (Request.QueryString["OrderSort"] == null ? "" : "OrderSort=" + HttpUtility.UrlEncode(Request.QueryString["OrderSort"]));
            }

            // Only the OrderSort part is added without a trailing &, so when it is absent the last
            // & is removed here.
            if (qs.Substring(qs.Length - 1, 1) == "&")
            {
                qs = qs.Remove(qs.Length - 1, 1);
            }
            Url += qs == "" ? "" : "?" + qs;

            return Url;

        }
    }
}
