/*
 * Lists special-offer products in pages, sorted by a chosen order. When caching is on, Page_Load
 * sets public output caching tied to two cache files and varied by the list's query values.
 * BindProductList fetches one page of products, sorted as getSort maps OrderSort, and binds it
 * into the DataList whose ID it is given. It builds its page links with getUrl. getUrl rebuilds
 * this page's URL from the current query and replaces the page, display or sort value depending on
 * its type.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;
using MeltaRo.WebUI.Modules;

namespace MeltaRo.WebUI
{
	/// <summary>
	/// SpecialProducts 的摘要说明。
	/// </summary>
	public class SpecialProducts : WebUIBase
	{
		protected MeltaRo.WebUI.Modules.Header Header1;
		protected System.Web.UI.WebControls.DataList dlProducts;
		protected MeltaRo.WebUI.Modules.SmallCart SmallCart1;
		protected MeltaRo.WebUI.Modules.LeftNav LeftNav1;
		protected MeltaRo.WebUI.Modules.NavBar NavBar1;
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.HyperLink hplPrev;
		protected System.Web.UI.WebControls.Label lbPage;
		protected System.Web.UI.WebControls.HyperLink hplNext;
		protected System.Web.UI.WebControls.Label lblTotalPage;
		protected System.Web.UI.WebControls.Label lblCurrentPage;
		protected System.Web.UI.WebControls.TextBox txtGOPage;
		protected System.Web.UI.WebControls.Button btnGo;
		protected MeltaRo.WebUI.Modules.Helper Helper1;
		protected MeltaRo.WebUI.Modules.Footer Footer1;
		protected System.Web.UI.WebControls.Label lblPagerInfo;
		protected void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面		
            if (config.UseCache)
            {
                // Both cache files sit in the CachePath folder under the application base
                // directory.
                string dbFile = AppDomain.CurrentDomain.BaseDirectory + System.Configuration.ConfigurationSettings.AppSettings["CachePath"] + "allpages.txt";
                string Cachefilename = AppDomain.CurrentDomain.BaseDirectory + System.Configuration.ConfigurationSettings.AppSettings["CachePath"] + "Products.txt";
                // When Products.txt does not exist yet, it is created holding the current time,
                // written by BinaryWriter as a length-prefixed string.
                if (!System.IO.File.Exists(Cachefilename))
                {
                    System.IO.FileStream stream = new System.IO.FileStream(Cachefilename, System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.Write);
                    System.IO.BinaryWriter writer = new System.IO.BinaryWriter(stream);
                    writer.Write(DateTime.Now.ToString());
                    writer.Close();
                    stream.Close();
                }
                // Changing either file removes the cached page. The paths use backslashes.
                Response.AddFileDependency(dbFile.Replace("/", "\\"));
                Response.AddFileDependency(Cachefilename.Replace("/", "\\"));
                // Cached copies expire config.CacheTime seconds from now. SetValidUntilExpires
                // keeps them even when a client sends no-cache headers. Each distinct mix of page,
                // CatID, display and OrderSort gets its own copy.
                Response.Cache.SetExpires(DateTime.Now.AddSeconds(config.CacheTime));
                Response.Cache.SetCacheability(HttpCacheability.Public);
                Response.Cache.SetValidUntilExpires(true);
                Response.Cache.VaryByParams["page"] = true;
                Response.Cache.VaryByParams["CatID"] = true;
                Response.Cache.VaryByParams["display"] = true;
                Response.Cache.VaryByParams["OrderSort"] = true;
            }
		}
        #region 绑定列表
        /// <summary>
        /// dID names the DataList to fill and count is the page size. A Page value that is not a
        /// number falls back to page 1 instead of throwing.
        /// </summary>
        public void BindProductList(string dID, int count)
        {
            //每页显示的数量
            int PageRecord = count;
            string tempPage = "0 - 0";

            //转向哪一页
            int page = 1;
            if (Request.QueryString["Page"] != null && Request.QueryString["Page"] != "" && Request.QueryString["Page"] != "0")
            {
                try
                {
                    page = int.Parse(Request.QueryString["Page"].Trim());
                }
                catch
                {
                    page = 1;
                }
            }
            ProductDB dataList = new ProductDB();
            int totalCount = 0;

            // OrderSort defaults to "1" when missing or empty. The total across all pages comes
            // back through totalCount.
            DataTable productTable = dataList.GetProducts("", "", "", "1", "0", "SpecialOffer", "", page, PageRecord, getSort(Request.QueryString["OrderSort"] != null && Request.QueryString["OrderSort"] != "" ? Request.QueryString["OrderSort"].ToString() : "1"), ref totalCount).Tables[0];
            int totalPage = GetTotalPage(totalCount, PageRecord);



            // dID must name a DataList on this page; otherwise the cast or the later DataSource
            // assignment throws.
            DataList datalist = (DataList)FindControl(dID);


            if (productTable.Rows.Count != 0)
            {
                PagedDataSource pds = new PagedDataSource();

                pds.DataSource = productTable.DefaultView;
                pds.AllowPaging = true;
                pds.PageSize = PageRecord;

                if (productTable.Rows.Count != 0)
                {                    
                    // Example: with 12 per page and 30 products, page 2 shows "13 - 24" and page 3
                    // shows "25 - 30".
                    if (page * PageRecord < totalCount)
                    {
                        tempPage = ((page - 1) * PageRecord + 1).ToString() + " - " + (page * PageRecord).ToString();
                    }
                    else
                    {
                        tempPage = ((page - 1) * PageRecord + 1).ToString() + " - " + totalCount;
                    }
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
                        // From page 3 on, pages page-2 to page+2 are linked; on pages 1 and 2,
                        // pages 1 to 5 are. Links go through getUrl(1, ...), so the CatID, display
                        // and OrderSort values stay in the URL.
                        if (page >= 3)
                        {
                            if (i > page - 4 && i < page + 2)
                            {
                                lbPageInfo = lbPageInfo + "<a href='" + getUrl(1, (i + 1).ToString()) + "'>" + (i + 1).ToString() + "</a>  ";
                            }
                        }
                        else
                        {
                            if (i < 5)
                            {
                                lbPageInfo = lbPageInfo + "<a href='" + getUrl(1, (i + 1).ToString()) + "'>" + (i + 1).ToString() + "</a>  ";
                            }
                        }
                    }
                }

                lbPage.Text = lbPageInfo;
                datalist.DataSource = pds;
                datalist.DataBind();
            }
            else
            {
                // With no rows, the empty table is bound and the pager shows a bold 1. The range
                // stays "0 - 0" and totalPage is 0.
                datalist.DataSource = productTable;
                datalist.DataBind();
                lbPage.Text = "<b>1</b> ";

            }

            lblPagerInfo.Text = string.Format(GetResourceString("ProductPagerFormat"), "<span id=\"curpage\">" + page + "</span>", "<span id=\"totalpage\">" + totalPage + "</span>", tempPage, totalCount.ToString());
        }
        #endregion
		#region 得到总页数
		/// <summary>
		/// Ceiling of count divided by the page size page, e.g. 30 and 12 give 3. page must not be
		/// zero.
		/// </summary>
		private int GetTotalPage(int count, int page)
		{
			int totalPage = 0;

			int totalCount = count;

			if(totalCount % page == 0)
				totalPage = totalCount / page;
			else
				totalPage = totalCount / page + 1;

			return totalPage;
		}
		#endregion

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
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
		/// Maps the OrderSort code to an ORDER BY fragment. "3" sorts by price ascending, and "6"
		/// sorts by sale count, then by Sort. "5" and "7" both give oldest first. Any other code
		/// returns an empty string.
		/// </summary>
		private string getSort(string sort)
		{
			string s="";
			switch(sort)
			{
				case "1":
					s=" Order By Sort DESC" ;
					break;
				case "2":
					s=" Order By AddTime DESC";
					break;
				case "3":
					s=" Order By MemberPrice ASC";
					break;
				case "4":
					s=" Order By MemberPrice DESC";
					break;
				case "5":
					s=" Order By AddTime ASC";
					break;
                case "6":
                    s = " Order By SaleNum DESC, Sort DESC";
                    break;
                case "7":
                    s = " Order By AddTime ASC";
                    break;
				default:
					s="";
					break;
			}
			return s;
		}
        /// <summary>
        /// type picks which value temp replaces: 1 sets page, 2 resets page to 1 and sets display,
        /// and 3 sets OrderSort. An empty temp keeps the current value instead, except that type 2
        /// still resets page. Every copied value is URL-encoded, while temp is inserted as given.
        /// </summary>
        public string getUrl(int type, string temp)
        {
            string pageurl = "/"+ShopFolder+"SpecialProducts.aspx";
            string parms = "";

            parms += Request.QueryString["CatID"] == null ? "" : "CatID=" + HttpUtility.UrlEncode(Request.QueryString["CatID"]) + "&";

            if (type == 1 && temp != "")
            {
                parms += "page=" + temp + "&";
            }
            else if (type == 2)
            {
                parms += "page=1&";
            }
            else
            {
                parms += Request.QueryString["page"] == null ? "" : "page=" + HttpUtility.UrlEncode(Request.QueryString["page"]) + "&";
            }

            if (type == 2 && temp != "")
            {
                parms += "display=" + temp + "&";
            }
            else
            {
                parms += Request.QueryString["display"] == null ? "" : "display=" + HttpUtility.UrlEncode(Request.QueryString["display"]) + "&";
            }

            if (type == 3 && temp != "")
            {
                parms += "OrderSort=" + temp;
            }
            else
            {
                parms += Request.QueryString["OrderSort"] == null ? "" : "OrderSort=" + HttpUtility.UrlEncode(Request.QueryString["OrderSort"]);
            }

            // Every part ends with '&' except OrderSort, so a trailing '&' is trimmed, and an
            // empty parameter list leaves the bare path. Example: current query
            // CatID=5&OrderSort=2 with getUrl(1, "3") gives
            // SpecialProducts.aspx?CatID=5&page=3&OrderSort=2 under the shop folder.
            if (parms.Length > 0 && parms.Substring(parms.Length - 1, 1) == "&")
            {
                parms = parms.Remove(parms.Length - 1, 1);
            }

            pageurl += parms == "" ? "" : "?" + parms;

            return pageurl;
        }
	}
}
