/*
 * Renders a paged list of news for the category named by CatID. When config.UseCache is on,
 * Page_Load sets public output caching that expires after config.CacheTime seconds. The cache is
 * kept separately for each CatID and Page and is invalidated when allpages.txt under the cache
 * path changes. BindNewsList takes a page size and fetches all of the category's news, pinned
 * items first and then newest. It pages the rows at the Page query value and builds number links,
 * previous and next links, and a summary line. GetNewsCategoryName renders the heading.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Common;
using MeltaRo.Utility;
using System.Configuration;

namespace MeltaRo.WebUI
{
	/// <summary>
	/// 新闻分类列表页
	/// </summary>
	public class NewsCat : WebUIBase
	{
		protected Modules.Header Header1;
		protected Modules.NewsCatNav NewsCatNav1;
		protected DataList dlNewsList;
		protected HyperLink hplPrev;
		protected Label lbPage;
		protected HyperLink hplNext;
		protected Label lblTotalPage;
		protected Label lblCurrentPage;
		protected Modules.Helper Helper1;
		protected Modules.Footer Footer1;
		/// <summary>
		/// Set by BindNewsList so the markup can show the page count.
		/// </summary>
		public string totalPage = "0";

		protected TextBox txtGO;
		protected Button btnGoPage;
		protected Label lblPagerInfo;

		protected void Page_Load(object sender, System.EventArgs e)
		{
			//检查缓存是否已经生成
			if(config.UseCache)
			{
				string cpath=AppDomain.CurrentDomain.BaseDirectory +  ConfigurationSettings.AppSettings["CachePath"]+ "allpages.txt";
				// Slashes become backslashes to form a Windows file path for the dependency.
				Response.AddFileDependency(cpath.Replace("/","\\"));
				Response.Cache.SetExpires(DateTime.Now.AddSeconds(config.CacheTime)); //设置过期时间
				Response.Cache.SetCacheability(HttpCacheability.Public);
				Response.Cache.SetValidUntilExpires(true);
				Response.Cache.VaryByParams["CatID"] = true;
				Response.Cache.VaryByParams["Page"] = true;
			}

			if(!IsPostBack)
			{
			}
		}

		public string GetNewsCategoryName()
		{
			NewsCategoryDB newsCategoryDB = new NewsCategoryDB();
			// int.Parse throws if CatID is missing or not numeric.
			NewsCategoryDetails newsCategoryDetails = newsCategoryDB.GetNewsCategoryDetails(int.Parse(Request.QueryString["CatID"]));
			return  "<span class=tt>" + newsCategoryDetails.CategoryName + "</span>";
		}


		public void BindNewsList(int pageCount)
		{
			string resultString = "0 - 0";
			int currentPage = 1;
			NewsDB newsDB = new NewsDB();
			// All matching rows are loaded; paging is done in memory by the PagedDataSource.
			DataTable dataTable = newsDB.SearchNews("",int.Parse(Request.QueryString["CatID"]),0, 1 ,"Order By IsTop DESC,AddTime DESC").Tables[0];
			if(dataTable.Rows.Count !=0)
			{
				PagedDataSource pds = new PagedDataSource();
				pds.DataSource = dataTable.DefaultView;
				pds.AllowPaging = true;
				pds.PageSize = pageCount;

				if (Request.QueryString["Page"] != null && Request.QueryString["Page"] != "")
				{                
					currentPage = int.Parse(Request.QueryString["Page"].Trim());
				}
				// Page is 1-based and CurrentPageIndex is 0-based, so Page=3 gives index 2.
				pds.CurrentPageIndex = currentPage - 1;

				if (dataTable.Rows.Count != 0)
				{
					// With pageCount 10 and 25 rows, page 2 gives 20 < 25 and "11 - 20". Page 3
					// gives 30 ≥ 25 and "21 - 25".
					if (currentPage * pageCount < dataTable.Rows.Count)
					{
						resultString = ((currentPage - 1) * pageCount + 1).ToString() + " - " + (currentPage * pageCount).ToString();
					}
					else
					{
						resultString = ((currentPage - 1) * pageCount + 1).ToString() + " - " + dataTable.Rows.Count;
					}
				}

				string tmpStr = "";
				int totalPages = GetTotalPage(dataTable.Rows.Count, pageCount);
				totalPage = totalPages.ToString();
				// The current page is always written in bold. Below page 5, links cover pages 1 to
				// 10; otherwise they cover pages currentPage - 4 to currentPage + 5. With page 8
				// that is pages 4 to 13, clipped to totalPages.
				for (int i = 0; i < totalPages; i++)
				{
					if ((i + 1) == currentPage)
					{
						tmpStr = tmpStr + "<b>" + ((i + 1).ToString()) + "</b>  ";
					}
					else
					{
						if (currentPage < 5)
						{
							if (i < 10)
							{
								tmpStr = tmpStr + "<a href='/" + MeltaRo.WebUI.WebUIBase.ShopFolder + "NewsCat.aspx?CatID=" + Request.QueryString["CatID"] + "&Page=" + (i + 1).ToString() + "'>" + (i + 1).ToString() + "</a>  ";
							}
						}
						else
						{
							if (i > (currentPage - 6) && i < ((currentPage + 5)))
							{
								tmpStr = tmpStr + "<a href='/" + MeltaRo.WebUI.WebUIBase.ShopFolder + "NewsCat.aspx?CatID=" + Request.QueryString["CatID"] + "&Page=" + (i + 1).ToString() + "'>" + (i + 1).ToString() + "</a>  ";
							}
						}
					}
				}
				lbPage.Text = tmpStr;

				// The first page gets only a next link, and only if it is not also the last.
				// Middle pages get both links, and the last page gets only a previous link. A
				// single page gets neither.
				if (pds.IsFirstPage)
				{
					if (!pds.IsLastPage)
					{
						hplNext.NavigateUrl = "/" + MeltaRo.WebUI.WebUIBase.ShopFolder + "NewsCat.aspx?CatID=" + Request.QueryString["CatID"] + "&Page=" + Convert.ToString(currentPage + 1);
					}
					else
					{
					}
				}
				else if (!pds.IsFirstPage && !pds.IsLastPage)
				{
					hplPrev.NavigateUrl = "/" + MeltaRo.WebUI.WebUIBase.ShopFolder + "NewsCat.aspx?CatID=" + Request.QueryString["CatID"] + "&Page=" + Convert.ToString(currentPage - 1);
					hplNext.NavigateUrl = "/" + MeltaRo.WebUI.WebUIBase.ShopFolder + "NewsCat.aspx?CatID=" + Request.QueryString["CatID"] + "&Page=" + Convert.ToString(currentPage + 1);
				}
				else
				{
					hplPrev.NavigateUrl = "/" + MeltaRo.WebUI.WebUIBase.ShopFolder + "NewsCat.aspx?CatID=" + Request.QueryString["CatID"] + "&Page=" + Convert.ToString(currentPage - 1);
				}

				dlNewsList.DataSource = pds;
				dlNewsList.DataBind();
			}
			else
			{
				// An empty category binds the empty table and shows just page 1.
				dlNewsList.DataSource = dataTable;
				dlNewsList.DataBind();
				lbPage.Text = "<b>1</b> ";
			}

			// With no rows the range stays "0 - 0" and the total page count is 0.
			lblPagerInfo.Text = string.Format(GetResourceString("NewsPagerFormat"), currentPage, GetTotalPage(dataTable.Rows.Count,pageCount), resultString , dataTable.Rows.Count.ToString());
		}

		/// <summary>
		/// Rounds up: 25 rows at 10 per page leave a remainder and give 3; 20 rows give 2; 0 rows
		/// give 0. A page size of 0 throws DivideByZeroException.
		/// </summary>
		private int GetTotalPage(int count, int page)
		{
			//count:总记录数
			//page:每页的记录数
			int totalPage;
			int x = count;
			if (x % page == 0)
				totalPage = x / page;
			else
				totalPage = x / page + 1;
			return totalPage;
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			base.OnInit(e);
			InitializeComponent();
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
		}
		#endregion
	}
}
