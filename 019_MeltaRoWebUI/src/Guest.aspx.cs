/*
 * Shows customers' written shopping reviews as a paged list, with numbered page links, previous
 * and next links and a summary line. Page_Load loads the system config and, when caching is on,
 * sets public response caching tied to a cache file. BindReviews reads the requested page number
 * from the "Page" query string and binds that page to dlGuest. GetTotalPage does the page-count
 * arithmetic for both the link loop and the summary.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;
using MeltaRo.Common;

namespace MeltaRo.WebUI
{
	/// <summary>
	/// 顾客写的购物的使用感受
	/// </summary>
	public class Guest : WebUIBase
	{
		protected Modules.Header Header1;
		protected Modules.LeftNavTop2Level LeftNavTop2Level1;
		protected DataList dlGuest;
		protected HyperLink hplPrev;
		protected Label lbPage;
		protected HyperLink hplNext;
		protected Label lblPagerInfo;
		protected Modules.Helper Helper1;
		protected Modules.Footer Footer1;
		protected DataList dlTopNav;
		protected DataList dlLeftNav;

		protected void Page_Load(object sender, System.EventArgs e)
		{
			// The config is loaded on every request, postbacks included, because the cache
			// settings below read it.
			ConfigDB confDB = new ConfigDB();
			config=confDB.GetSystemConfig();

			if (config.UseCache)
			{ 
				// An error anywhere in this block is caught and ignored, so the page still
				// renders, just without these cache headers.
				try
				{
					string cachepath=AppDomain.CurrentDomain.BaseDirectory+System.Configuration.ConfigurationSettings.AppSettings["CachePath"]+"allpages.txt";
					// Forward slashes from the setting become backslashes to form a Windows file
					// path; changing allpages.txt invalidates the cached page, and the ETag and
					// Last-Modified headers come from it.
					Response.AddFileDependency(cachepath.Replace("/","\\"));

					Response.Cache.SetExpires(DateTime.Now.AddSeconds(config.CacheTime));
					Response.Cache.SetCacheability(HttpCacheability.Public);
					Response.Cache.SetETagFromFileDependencies();
					Response.Cache.SetLastModifiedFromFileDependencies();
				}
				catch{}
			}

		}
	
		


		public void BindReviews(int pageCount)
		{
			ReviewDB hdb= new ReviewDB();
			DataTable dt=hdb.GetFrontGuest();

			// These defaults remain when the table is empty: range "0 - 0" and page 1.
			string pcount = "0 - 0";
			int pagingnum=1;
			if (dt.Rows.Count != 0)
			{
				try
				{ 
					PagedDataSource pd = new PagedDataSource();
					pd.DataSource=dt.DefaultView;
					pd.AllowPaging=true;
					pd.PageSize=pageCount;
					// A non-numeric "Page" value throws here and is handled by the catch below.
					if(Request.QueryString["Page"]!=null)
						pagingnum=int.Parse(Request.QueryString["Page"].Trim());
					pd.CurrentPageIndex =pagingnum-1;

					if (dt.Rows.Count != 0)
					{
						// With 10 per page and 25 rows, page 2 gives "11 - 20" (20 < 25), and page
						// 3 falls to the else branch and gives "21 - 25".
						if ( pagingnum * pageCount < dt.Rows.Count)
						{
							pcount = ((pagingnum - 1) * pageCount+1).ToString() + " - " + (pagingnum * pageCount).ToString();
						}
						else
						{
							pcount = (((pagingnum-1) * pageCount + 1).ToString()) + " - " + dt.Rows.Count; 						

						}
					}
					string Paging="";//total sum

					for(int i = 0 ; i < GetTotalPage(dt.Rows.Count,pageCount) ; i++)
					{
						if(i+1==pagingnum)  //link for the current page
						{
							Paging=Paging+"<b>"+(i+1).ToString()+"</b>  ";
						}
						else  //link for the other page
						{  
							// The current page is always shown in bold; other links are pages 1 to
							// 10 while the current page is below 5, otherwise pages p-4 through
							// p+5, so p=7 links pages 3 to 12.
							if(pagingnum < 5)   //if the current page < 5 
							{
								if(i < 10)
								{ 
									Paging=Paging+"<a href='Guest.aspx?Page="+(i+1).ToString()+"'>"+(i+1).ToString()+"</a>  ";
								} 
							}
							else
							{
								if( i > pagingnum - 6 && i < pagingnum + 5 )
								{  
									Paging=Paging+"<a href='Guest.aspx?Page="+(i+1).ToString()+"'>"+(i+1).ToString()+"</a>  ";
								}
							}
						}  
					}
					lbPage.Text=Paging;
				
					// A first page that is also the last gets neither link; a middle page gets
					// both; a last page gets only the previous link.
					if( pd.IsFirstPage == true )
					{
						if( pd.IsLastPage == false )
						{
							hplNext.NavigateUrl = "/" + ShopFolder + "Guest.aspx?Page=" + Convert.ToString( pagingnum + 1 );
						}
						else {}
					}
					else if( pd.IsFirstPage == false && pd.IsLastPage == false )
					{
						hplPrev.NavigateUrl = "/" + ShopFolder + "Guest.aspx?Page=" + Convert.ToString( pagingnum - 1 );
						hplNext.NavigateUrl = "/" + ShopFolder + "Guest.aspx?Page=" + Convert.ToString( pagingnum + 1 );
					
					}
					else 
					{
						hplPrev.NavigateUrl = "/" + ShopFolder + "Guest.aspx?Page=" + Convert.ToString( pagingnum - 1 );
					}
					this.dlGuest.DataSource = pd;
					this.dlGuest.DataBind();
				}
				catch
				{
					// Any exception inside the try, such as a bad "Page" value, writes an
					// input-error message through Utils.ShowMsg and a Utils.Redirect back to
					// Guest.aspx with no page number.
					Response.Write(Utils.ShowMsg("输入有误"));
					Response.Write(Utils.Redirect("" + "/" + ShopFolder + "Guest.aspx"));

				}
			}
			else
			{
				this.dlGuest.DataSource = dt;
				this.dlGuest.DataBind();
				lbPage.Text = "<b>1</b> ";
			}
			// This runs after the catch as well; the format receives the current page, total
			// pages, row range and row count, in that order.
			lblPagerInfo.Text=string.Format(GetResourceString("BulletinPagerFormat"),pagingnum,GetTotalPage(dt.Rows.Count,pageCount),pcount, dt.Rows.Count.ToString());
		}

		/// <summary>
		/// 计算总页数
		/// </summary>
		private int GetTotalPage(int count,int page)
		{
			int total;
			int number = count;
			// This is ceiling division: 25 rows at 10 per page give 3 pages, 20 rows give 2, and 0
			// rows give 0.
			if(number % page == 0)
			{
				total=number/page;
			}
			else
			{
				total=number/page+1;
			}
			return total;
		}

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			// 设计器支持所必需的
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
	}
}
