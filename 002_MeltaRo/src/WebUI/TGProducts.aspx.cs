/*
 * Lists products twelve to a page, with an optional Number query value as a filter, and builds the
 * page-number links and a summary line. Page_Load reads the system configuration and, when caching
 * is on, sets public output caching that expires by time and depends on a file. BindProductList
 * reads Page and Number from the query string, fetches one page of rows and the total count, and
 * fills dlProducts, lbPage and lblPagerInfo. BindNumberList fills dlNumber from a data reader. The
 * public fields totalpage and numberParameter hold values that BindProductList sets for use after
 * it runs.
 */
using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace MeltaRo.WebUI
{
	/// <summary>
	/// TGProducts 的摘要说明。
	/// </summary>
	public class TGProducts : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.DataList dlProducts;
		protected System.Web.UI.WebControls.DataList dlNumber;
		protected System.Web.UI.WebControls.Label lbPage;
		public MeltaRo.Utility.ConfigDetails config=new MeltaRo.Utility.ConfigDetails();
		protected System.Web.UI.WebControls.Label lblPagerInfo;
		/// <summary>
		/// Total page count as text; it stays "0" until BindProductList runs.
		/// </summary>
		public string totalpage="0";
		/// <summary>
		/// Query prefix such as "Number=5&amp;" placed before Page= in every page link, so paging
		/// keeps the filter; it is empty when no Number is given.
		/// </summary>
		public string numberParameter="";

		protected System.Web.UI.HtmlControls.HtmlForm Form1;
	
		private void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面
			MeltaRo.Utility.ConfigDB configDB=new MeltaRo.Utility.ConfigDB();
			config=configDB.GetSystemConfig();

			// When WebUtils.Tuangou rejects the request URL, a script that closes the window is
			// written, but the rest of the page still runs.
			if(!WebUtils.Tuangou(Request.Url.ToString()))
				Response.Write("<script>window.opener=null;window.close();</script>");

			if(config.UseCache)
			{
				// A write to allpages.txt in the configured cache folder evicts the cached output;
				// slashes become backslashes to form a Windows file path.
				string path=AppDomain.CurrentDomain.BaseDirectory+System.Configuration.ConfigurationSettings.AppSettings["CachePath"]+"allpages.txt";
				Response.AddFileDependency(path.Replace("/","\\"));

				//Cache the results for X seconds
				Response.Cache.SetExpires(DateTime.Now.AddSeconds(config.CacheTime));
				Response.Cache.SetCacheability(HttpCacheability.Public);
				// The cached copy is served until it expires, even if a client sends a no-cache
				// request.
				Response.Cache.SetValidUntilExpires(true);
				// A separate cached copy is kept for each value of Number and Page.
				Response.Cache.VaryByParams["Number"] = true;
				Response.Cache.VaryByParams["Page"] = true;
			}
	
		}
	
		public String GetResourceString(String str)
		{
			return WebUtils.GetString(str);
		}



		public void BindNumberList()
		{
			MeltaRo.Utility.NewNumberDB numberDB=new MeltaRo.Utility.NewNumberDB();
			// The reader is closed in the finally block even if DataBind throws.
			System.Data.SqlClient.SqlDataReader objReader=numberDB.GetNewNumbers();
			try
			{
				dlNumber.DataSource=objReader;
				dlNumber.DataBind();
			}
			finally
			{
				objReader.Close();
			}
		}

		public void BindProductList()
		{
			MeltaRo.Utility.NewProductDB productDB=new MeltaRo.Utility.NewProductDB();
			
			int pagesize=12;

			//当前页的记录范围
			string PageRecords="0 - 0";
			//当前页码
			int curpage=1;
			//团购内容
			string number="0";

			//获取当前页码
			if(Request.QueryString["Page"]!=null && Request.QueryString["Page"].ToString()!="" && Request.QueryString["Page"].ToString()!="0")
				curpage=int.Parse(Request.QueryString["Page"].Trim());

			//获取团购内容
			if(Request.QueryString["Number"]!=null && Request.QueryString["Number"].ToString()!="" && Request.QueryString["Number"].ToString()!="0")
			{
				number=Request.QueryString["Number"].ToString();
				// When Number is rejected, the message and redirect scripts are written and
				// binding stops, so both the list and the pager stay empty.
				if(!WebUtils.filter(number))
				{
					Response.Write(WebUtils.ShowMsg("此链接存在安全隐患！请访问其它链接"));
					Response.Write(WebUtils.Redirect("/"+System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"]));
					return;
				}
				numberParameter="Number="+number+"&";
			}


			//获得产品列表
			int count=0;
			// The call returns only the rows for curpage and fills count with the total number of
			// matching rows; a non-numeric Page has already made int.Parse throw.
			DataTable productdt=productDB.GetNewProductsTable(2,curpage,pagesize,number,ref count);

			//获得总页数
			int allpage=GetTotalPage(count,pagesize);
			totalpage=allpage.ToString();

			// With count 30, page 2 shows "13 - 24" and page 3 shows "25 - 30", because the last
			// page ends at count.
			if(productdt.Rows.Count!=0)
			{
				PagedDataSource objPDS;
				objPDS = new PagedDataSource();
				// The rows already form one page, so the PagedDataSource, at its default page
				// index of zero, shows the twelve rows returned.
				objPDS.DataSource = productdt.DefaultView; //存储的数据
				objPDS.AllowPaging = true;
				objPDS.PageSize = pagesize; //每页的商品条数

			
				//获取当前页的产品记录范围
				if(productdt.Rows.Count!=0)
					if(curpage*pagesize<count)
						PageRecords=((curpage-1)*pagesize+1).ToString()+" - "+(curpage*pagesize).ToString();
					else PageRecords=((curpage-1)*pagesize+1).ToString()+" - "+count;


				//当前页
				string _curPage="";
				//输出页码
				for(int i=0;i<allpage;i++)
					if(i+1==curpage)
						_curPage+="<b>"+(i+1).ToString()+"</b>  ";
					else if(curpage>=5)
					{
						// From page 5 on, links cover page numbers curpage-4 to curpage+5, so page
						// 7 lists pages 3 to 12, capped by allpage.
						if(i>curpage-6 && i <curpage+5)
							_curPage+="<a href='TGProducts.aspx?"+numberParameter+"Page="+(i+1).ToString()+"'>"+(i+1).ToString()+"</a>  ";
					}
					else if(i<10)
						_curPage+="<a href='TGProducts.aspx?"+numberParameter+"Page="+(i+1).ToString()+"'>"+(i+1).ToString()+"</a>  ";

			
				lbPage.Text=_curPage;

				dlProducts.DataSource=objPDS;
				dlProducts.DataBind();
			}
			else
			{
				dlProducts.DataSource=productdt;
				dlProducts.DataBind();
				// An empty result still shows a bold page 1, while totalpage becomes "0".
				lbPage.Text="<b>1</b> ";
			}

			//显示栏目的统计信息
			lblPagerInfo.Text=string.Format(GetResourceString("ProductPagerFormat"),"<span id=\"curpage\">"+curpage+"</span>","<span id=\"totalpage\">"+allpage+"</span>",PageRecords,count.ToString());
		}


		public String GetRemainingTime(string time)
		{
			String str=this.GetResourceString("ThisProductHasExpired");
			// The end time is compared with one day before now, so for a midnight end time, 10:00
			// on that date gives 14 hours.
			TimeSpan ts=DateTime.Parse(time)-DateTime.Now.AddDays(-1);
			if(ts.Days>0 || ts.Hours>0 ||ts.Minutes>0 ||ts.Seconds>0)
			{
				str="";
				if(ts.Days>0)
					if(ts.Days>1)
						str+=ts.Days.ToString()+this.GetResourceString("Days");
					else str+=ts.Days.ToString()+this.GetResourceString("Day");
				if(ts.Hours>0)
					if(ts.Hours>1)
						str+=ts.Hours.ToString()+this.GetResourceString("Hours");
					else str+=ts.Hours.ToString()+this.GetResourceString("Hour");
				// Seconds are never appended, so when less than a minute remains the result is an
				// empty string.
				if(ts.Minutes>0)
					str+=ts.Minutes.ToString()+this.GetResourceString("Minutes");
			}
			return str;
		}

		private int GetTotalPage(int count,int page)
		{	
			int allpage;
			int _sumcount=count;
			// Ceiling division: 25 rows at 12 per page give 2 with remainder 1, so 3 pages; 0 rows
			// give 0 pages.
			if(_sumcount%page==0)
				allpage=_sumcount/page;
			else allpage=_sumcount/page+1;
			return allpage;
	
		}


		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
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
		#endregion
	}
}
