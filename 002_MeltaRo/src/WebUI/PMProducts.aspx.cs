/*
 * Lists products a page at a time, with query-string paging, a number list and a summary of the
 * current range. Page_Load loads the system config and, when caching is on, caches the whole
 * response per Number and Page value, tied to a cache file. BindNumberList fills dlNumber from a
 * data reader. BindProductList reads Page and Number, fetches one page of rows, and fills
 * dlProducts, lbPage and lblPagerInfo. It also sets the public totalpage and numberParameter
 * fields for the page markup to read.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Configuration;
using MeltaRo.Utility;

namespace MeltaRo.WebUI
{
	/// <summary>
	/// 排名商品
	/// </summary>
	public class PMProducts : System.Web.UI.Page
	{
		protected DataList dlProducts;
		protected DataList dlNumber;
		protected Label lbPage;
		protected Label lblPagerInfo;
		protected HtmlForm Form1;
		/// <summary>
		/// Replaced in Page_Load by the loaded system config, whose UseCache and CacheTime control
		/// output caching.
		/// </summary>
		public ConfigDetails config = new ConfigDetails();
		public string totalpage="0";
		/// <summary>
		/// Set to "Number=&lt;value&gt;&amp;" by BindProductList so pager links keep the selected
		/// number; it stays empty when no Number is given.
		/// </summary>
		public string numberParameter="";

        public PMProducts()
        {
        }

		private void Page_Load(object sender, System.EventArgs e)
		{
			ConfigDB configinfo=new ConfigDB();
			config=configinfo.GetSystemConfig();
            //判读是否存在拍卖商品
            if(!WebUtils.Paimai(Request.Url.ToString()))
                Response.Write("<script>window.opener=null;window.close();</script>"); 
			if(config.UseCache)
			{
				// Any change to allpages.txt under CachePath invalidates the cached output; the
				// slashes are swapped for backslashes to form a Windows path.
				string f1=AppDomain.CurrentDomain.BaseDirectory + ConfigurationSettings.AppSettings["CachePath"] + "allpages.txt";					
				Response.AddFileDependency(f1.Replace("/","\\"));//依赖文件
				Response.Cache.SetExpires(System.DateTime.Now.AddSeconds(config.CacheTime));//页面在config.CacheTime秒后过期
				Response.Cache.SetCacheability(HttpCacheability.Public);//页面缓存策略
				Response.Cache.SetValidUntilExpires(true);//过期后强制刷新
				Response.Cache.VaryByParams["Number"] = true;//按Number参数缓存
				Response.Cache.VaryByParams["Page"] = true;
			}
		}
		public string GetResourceString(string str)
		{
			return WebUtils.GetString(str);
		}
		public void BindNumberList()
		{
			#region 前台词库
			NewNumberDB accountinfo=new NewNumberDB();
			SqlDataReader ads=accountinfo.GetNewNumbers();
			try
			{
				this.dlNumber.DataSource=ads;
				this.dlNumber.DataBind();
			}
			finally
			{
				// Closing in finally releases the reader even if DataBind throws.
				ads.Close();
			}
			#endregion
		}
		public void BindProductList()
		{
			NewProductDB productdb=new NewProductDB();
			int pagesize=12;
			string productcount="0 - 0";
			int  page=1;
			string number="0";
			// A missing, empty or "0" Page keeps page 1; any other non-numeric value makes
			// int.Parse throw.
			if(Request.QueryString["Page"]!=null && Request.QueryString["Page"].ToString()!="" && Request.QueryString["Page"].ToString()!="0")
			{
				page=int.Parse(Request.QueryString["Page"].Trim());
			}
			if(Request.QueryString["Number"]!=null && Request.QueryString["Number"].ToString()!="" && Request.QueryString["Number"].ToString()!="0")
			{
				number=Request.QueryString["Number"].ToString();
                #region 检验是否造假
                // Returning here leaves both DataLists unbound and the pager labels empty.
                if(!WebUtils.filter(number))
                {
                    Response.Write(WebUtils.ShowMsg("此链接存在安全隐患！请访问其它链接"));
                    Response.Write(WebUtils.Redirect("/" + ConfigurationSettings.AppSettings["ShopFolder"]));
                    return;
                }
                #endregion
				numberParameter="Number=" + number + "&";
			}
			#region
			int totalcount=0;
			// totalcount comes back by ref as the total number of matching rows, and the page
			// count is derived from it.
			DataTable dt=productdb.GetNewProductsTable(1,page,pagesize,number,ref totalcount);
			int totalPages=GetTotalPage(totalcount, pagesize);
			totalpage=totalPages.ToString();
			if(dt.Rows.Count!=0)
			{
				System.Web.UI.WebControls.PagedDataSource ps = new PagedDataSource();
				ps.DataSource = dt.DefaultView;
				ps.AllowPaging = true;
				ps.PageSize = pagesize;
				if(dt.Rows.Count!=0)
				{
					// The range is clipped to totalcount: with 30 items, page 2 gives "13 - 24"
					// and page 3 gives "25 - 30".
					if(page*pagesize<totalcount)
						productcount=((page-1)*pagesize+1).ToString()+" - "+(page*pagesize).ToString();
					else
						productcount=((page-1)*pagesize+1).ToString()+" - "+ totalcount;
				}
				string strPager="";
				// Pages 1 to 4 link the first ten pages; from page 5 on, the window is i in
				// (page-6, page+5), so page 7 links pages 3 to 12, and the current page is always
				// shown bold.
				for(int i=0;i<totalPages;i++)
				{
					if(i+1==page)
						strPager+="<b>"+(i+1).ToString()+"</b>  ";
					else
					{
						if(page>=5)
						{
							if((i>(page-6))&&(i<(page+5)))
							{
								strPager+="<a href='PMProducts.aspx?"+numberParameter+"Page="+(i+1).ToString()+"'>"+(i+1).ToString()+"</a>  ";
							}
						}
						else
						{
							if(i<10)
							{
								strPager+="<a href='PMProducts.aspx?"+numberParameter+"Page="+(i+1).ToString()+"'>"+(i+1).ToString()+"</a>  ";
							}
						}
					}
				}
				lbPage.Text=strPager;
				this.dlProducts.DataSource=ps;
				this.dlProducts.DataBind();
			}
			else
			{
				this.dlProducts.DataSource=dt;
				this.dlProducts.DataBind();
				// With no rows, the pager still shows a single bold page 1.
				lbPage.Text="<b>1</b> ";
			}
			lblPagerInfo.Text = string.Format(GetResourceString("ProductPagerFormat"),"<span id=\"curpage\">"+page+"</span>" , "<span id=\"totalpage\">" +totalPages+ "</span>", productcount, totalcount.ToString() );
			#endregion
		}
		public string GetRemainingTime(string time)
		{
			string strRemaining = GetResourceString("ThisProductHasExpired");
			// Subtracting a day from now adds a day to the span: a time two hours ahead gives 1
			// day 2 hours. Seconds keep an item from expiring but are never printed, so a span of
			// under a minute returns an empty string.
			TimeSpan ttSpan = DateTime.Parse(time)-DateTime.Now.AddDays(-1);
			if(ttSpan.Days>0|| ttSpan.Hours>0 || ttSpan.Minutes>0 || ttSpan.Seconds>0)
			{
				strRemaining = "";
				if(ttSpan.Days >0)
					if(ttSpan.Days > 1)
						strRemaining+= ttSpan.Days.ToString()+GetResourceString("Days");
					else
						strRemaining+= ttSpan.Days.ToString()+GetResourceString("Day");
				if(ttSpan.Hours >0)
					if(ttSpan.Hours > 1)
						strRemaining+= ttSpan.Hours.ToString()+GetResourceString("Hours");
					else
						strRemaining+= ttSpan.Hours.ToString()+GetResourceString("Hour");
				if(ttSpan.Minutes>0)
					strRemaining+= ttSpan.Minutes.ToString()+GetResourceString("Minutes");

			}
			return strRemaining;
		}
		/// <summary>
		/// The second argument is the page size, and the result is rounded up: 25 items at 12 per
		/// page give 3 pages, and 0 items give 0.
		/// </summary>
		private int GetTotalPage(int count, int page)
		{
			int totalpage;
			int itemCount = count;
			if(itemCount % page == 0)
			{
				totalpage =  itemCount / page;
			}
			else
			{
				totalpage = itemCount / page + 1;
			}
			return totalpage;
		}

		override protected void OnInit(EventArgs e)
		{
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			InitializeComponent();
			// InitializeComponent runs first so the Load handler is attached before the base class
			// raises page events.
			base.OnInit(e);
		}

		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);

		}
	}
}
