/*
 * Shows the purchase history of one product, picked by the PID query value. On the first request
 * Page_Load loads that product into the public product field. GetCurrentPosition reads the field
 * to build a breadcrumb, and GetCategoryNo reads it to return the category number. BindList
 * fetches one page of purchase records, builds numbered page links and a summary line, and binds
 * the grid.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Common;
using MeltaRo.Utility;

namespace MeltaRo.WebUI
{
	/// <summary>
	/// BuyRecord 的摘要说明。
	/// </summary>
	public class BuyRecord : WebUIBase
	{
		protected System.Web.UI.WebControls.DataGrid dgList;
		protected System.Web.UI.WebControls.Label lbPage;
		protected System.Web.UI.WebControls.Label lblTotalPage;
		protected System.Web.UI.WebControls.Label lblPagerInfo;
		protected System.Web.UI.WebControls.Panel plPage;
		protected System.Web.UI.WebControls.Panel plNoProduct;
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
	/// <summary>
     /// 商品描述类对象
	 /// </summary>
        private ProductDB productDB = new ProductDB();
        /// <summary>
        /// Stays an empty ProductDetails on postback or when PID is missing, so anything read from
        /// it then has default values.
        /// </summary>
        public ProductDetails product = new ProductDetails();
		protected void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面

			if(!IsPostBack)
			{
                if (Request.QueryString["PID"] != null)
                {
                    // A PID that is not an integer makes int.Parse throw.
                    int PID = int.Parse(Request.QueryString["PID"].Trim());
                    product = productDB.GetProductDetails(PID);
                }
			}
		}
		#region Web 窗体设计程序生成的代码
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计程序所必需的。
			//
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
		#endregion

        /// <summary>
        /// Builds the breadcrumb HTML: Home, then category links, a brand link when the product has
        /// a brand name, the product name and the purchase-record label. Without PID only the Home
        /// link is returned.
        /// </summary>
        public string GetCurrentPosition()
        {
            string PositionHtml = "<a href=\"/" + ShopFolder + "Default.aspx\">" + GetResourceString("Home") + "</a>";
            int CategoryID = 0;
            if (Request.QueryString["PID"] != null)
            {
                CategoryID = product.CategoryID;
                try
                {
                    CategoryDB category = new CategoryDB();
                    decimal CategoryNo = category.GetCategoryNo(CategoryID);
                    string htmlStr = "";
                    // Each pass links the category for the current number, then replaces the
                    // number with its whole quotient by Utils.MAX_VALUE. Links are prepended, so
                    // the string runs from the shortest number to the full one. The loop stops
                    // once the number is no larger than Utils.MAX_VALUE.
                    while (CategoryNo > Utils.MAX_VALUE)
                    {
                        string categoryName = category.GetCategoryName(decimal.Parse(CategoryNo.ToString("f0")));
                        htmlStr = "&nbsp;&gt;&nbsp;<a href=\"/" + ShopFolder + "Categorys-" + category.GetCategoryID(decimal.Parse(CategoryNo.ToString("f0"))) + "-0-0-2-1-1-." + config.html + "\">" + categoryName + "</a>" + htmlStr;
                        // Subtracting .5 before rounding to a whole number keeps just the whole
                        // part of a non-whole quotient. Example: 4.7 becomes 4.2, which rounds to
                        // 4.
                        CategoryNo = decimal.Parse(((CategoryNo / Utils.MAX_VALUE) - (decimal).5).ToString("f0"));
                    }
                    // Appended only after the loop finishes. If any lookup throws, the empty catch
                    // leaves the breadcrumb with no category links at all.
                    PositionHtml += htmlStr;
                }
                catch
                { }
                string tempCat = PositionHtml;
                string tempBrand = product.BrandName == "" ? "" : "&nbsp;&gt;&nbsp;<a href=\"/" + ShopFolder + "Categorys-1-" + product.BrandID + "-0-2-1-0-." + config.html + "\">" + product.BrandName + "</a>";
                PositionHtml = tempCat + tempBrand;
                PositionHtml += "&nbsp;&gt;&nbsp;" + product.ProductName + "&nbsp;&gt;&nbsp;" + "购买记录";
            }
            return PositionHtml;
        }

        /// <summary>
        /// Keeps the first phone.Length - num characters and replaces the last num with '*'.
        /// Example: "12345678" with num 3 gives "12345***". A phone no longer than num is returned
        /// unchanged.
        /// </summary>
        public string CutPhone(string phone, int num)
        {
            string result = phone;
            if (phone.Length > num)
            {
                string realCode = phone.Substring(0, phone.Length - num);
                result = realCode.PadRight(phone.Length, '*');
            }

            return result;
        }

        public string GetCategoryNo()
        {
            string CatNo = "";
            CategoryDB cat = new CategoryDB();
            CatNo = cat.GetCategoryNo(product.CategoryID).ToString();

            return CatNo;
        }

        #region 绑定列表
        /// <summary>
        /// count is the page size. The page number comes from the Page query value and defaults to
        /// 1 when that value is missing, empty or "0". PID must be present and numeric, or
        /// int.Parse throws. GetList returns only the requested page and reports the full record
        /// count through totalCount.
        /// </summary>
        public void BindList(int count)
        {
            //每页显示的数量
            int PageRecord = count;
            string tempPage = "0 - 0";


            //转向哪一页
            int page = 1;
            int search=int.Parse(Request.QueryString["PID"]);
            if (Request.QueryString["Page"] != null && Request.QueryString["Page"] != "" && Request.QueryString["Page"] != "0")
            {
                page = int.Parse(Request.QueryString["Page"].Trim());
            }
            BuyRecoredDB dataList = new BuyRecoredDB();
            int totalCount = 0;

            DataTable productTable = dataList.GetList(search, "", page, count, ref totalCount).Tables[0];

            if (totalCount == 0)
            {
                plPage.Visible = false;
                plNoProduct.Visible = true;
            }
            else
            {
                int totalPage = GetTotalPage(totalCount, PageRecord);

                // A page past the last one writes an error message and returns without binding the
                // grid.
                if (page > totalPage && page > 1)
                {
                    Response.Write(Utils.ShowMsg(GetResourceString("InputError")));
                    return;
                }
                else
                {


                    // Range label example: with 10 per page and 25 records, page 2 shows "11 -
                    // 20", and page 3 is capped at "21 - 25".
                    if (page * PageRecord < totalCount)
                    {
                        tempPage = ((page - 1) * PageRecord + 1).ToString() + " - " + (page * PageRecord).ToString();
                    }
                    else
                    {
                        tempPage = ((page - 1) * PageRecord + 1).ToString() + " - " + totalCount;
                    }

                    string lbPageInfo = "";
                    for (int i = 0; i < totalPage; i++)
                    {
                        if (i + 1 == page)
                        {
                            lbPageInfo = lbPageInfo + "<b>" + (i + 1).ToString() + "</b>  ";
                        }
                        else
                        {
                            // From page 3 on, the links cover pages page-2 to page+2, so page 5
                            // links 3 to 7. On pages 1 and 2 they cover pages 1 to 5. The current
                            // page is shown bold and unlinked.
                            if (page >= 3)
                            {
                                if (i > page - 4 && i < page + 2)
                                {
                                    lbPageInfo = lbPageInfo + "<a href='/" + ShopFolder + "buyrecord-" + search + "-" + (i+1) +"." + config.html + "'>" + (i + 1).ToString() + "</a>  ";
                                }
                            }
                            else
                            {
                                if (i < 5)
                                {
                                    lbPageInfo = lbPageInfo + "<a href='/" + ShopFolder + "buyrecord-" + search + "-" + (i + 1) + "." + config.html + "'>" + (i + 1).ToString() + "</a>  ";
                                }
                            }
                        }
                    }

                    // The table already holds just the requested page, so the paged source shows
                    // its rows from the first one, up to PageSize of them.
                    PagedDataSource pds = new PagedDataSource();

                    pds.DataSource = productTable.DefaultView;
                    pds.AllowPaging = true;
                    pds.PageSize = PageRecord;

                    lbPage.Text = lbPageInfo;
                    dgList.DataSource = pds;
                    dgList.DataBind();

                    // A new GUID key registers the script on every call; it passes totalCount and
                    // totalPage to client script.
                    RegisterStartupScript(Guid.NewGuid().ToString(), "<script type=\"text/javascript\">var totalCount = " + totalCount + ";totalPage = " + totalPage + ";</script>");
                    // Format slots: {0} is the current page and {1} the total pages, each in a
                    // span with a fixed id; {2} is the row range and {3} the record count.
                    lblPagerInfo.Text = string.Format(GetResourceString("BuyRecordPagerFormat"), "<span id=\"curpage\">" + page + "</span>", "<span id=\"totalpage\">" + totalPage + "</span>", tempPage, totalCount.ToString());
                }
            }
        }
        #endregion

        #region 得到总页数
        /// <summary>
        /// Ceiling division of count by the page size page: 25 and 10 give 3, 20 and 10 give 2, and
        /// 0 records give 0. page must not be zero.
        /// </summary>
        private int GetTotalPage(int count, int page)
        {
            int totalPage = 0;

            int totalCount = count;

            if (totalCount % page == 0)
                totalPage = totalCount / page;
            else
                totalPage = totalCount / page + 1;

            return totalPage;
        }
        #endregion

        /// <summary>
        /// Links to the current page of this product's purchase records. The page value is read
        /// from Params as lowercase "page", with 1 when it is absent, and PID comes from the query
        /// string.
        /// </summary>
        public string getUrl()
        {
            string newpage = "";
            newpage = Request.Params["page"] == null ? "1" : Request.Params["page"].ToString();

           return "/"+ShopFolder+"buyrecord-"+Request.QueryString["PID"]+"-"+newpage+"."+config.html;
        }
	}
}
