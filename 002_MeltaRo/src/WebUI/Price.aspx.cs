/*
 * Lists the products of one category as a price table, 50 per page, with page-number links,
 * previous and next links and a summary line. Page_Load loads the site configuration, optionally
 * turns on public output caching, reads CatID and, on the first request, calls
 * BindSubCatList(int). That method asks ProductDB for one page of rows plus the total count and
 * builds the pager from them. GetPrice, GetCurrency and the title and CSS helpers are public
 * helpers; GetPrice reads config, so it depends on Page_Load having loaded it.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;

namespace MeltaRo.WebUI
{
	/// <summary>
	/// Price 的摘要说明。
	/// </summary>
	public class Price : System.Web.UI.Page
	{
		public ConfigDetails config=new ConfigDetails();
		/// <summary>
		/// Page count as text, set by BindSubCatList(int); it stays "0" when nothing is bound.
		/// </summary>
		public string totalpage="0";
		protected System.Web.UI.WebControls.DataGrid dgList;
		protected System.Web.UI.WebControls.Button btnGo;
		protected System.Web.UI.WebControls.DropDownList ddlCategory;
		protected System.Web.UI.WebControls.HyperLink hplPrev;
		protected System.Web.UI.WebControls.Label lbPage;
		protected System.Web.UI.WebControls.HyperLink hplNext;
		protected System.Web.UI.WebControls.Label lblPagerInfo;
		protected System.Web.UI.WebControls.DataList dlSubCatList;

		private void Page_Load(object sender, System.EventArgs e)
		{
			ConfigDB configDB = new ConfigDB();
			config=configDB.GetSystemConfig();

			if (config.UseCache)
			{
				string file = AppDomain.CurrentDomain.BaseDirectory + ConfigurationSettings.AppSettings["CachePath"] + "allpages.txt";
				// Cached copies depend on allpages.txt under the CachePath setting, so changing
				// that file drops them before CacheTime seconds pass; slashes become backslashes
				// to form a Windows path.
				Response.AddFileDependency(file.Replace("/","\\"));
				Response.Cache.SetExpires(DateTime.Now.AddSeconds(config.CacheTime));
				Response.Cache.SetCacheability(HttpCacheability.Public);
				Response.Cache.SetValidUntilExpires(true);
				//缓存文件会基于查询字符串的值保存多个版本，每个版本对应于与指定的属性值匹配的查询字符串。
				Response.Cache.VaryByParams["CatID"] = true;    //必须设定，否则无法进行正确的分页操作．
				Response.Cache.VaryByParams["Page"] = true;
			}
			
			int catID = 0;
			if (Request.QueryString["CatID"] != null )
			{
				try
				{
					// A CatID that is not a whole number ends the load here, leaving grid and
					// pager unbound; a missing CatID means category 0.
					catID = Int32.Parse(Request.QueryString["CatID"]);
				}
				catch
				{
					return;
				}
			}
			
			if (!IsPostBack)
				BindSubCatList((int)catID);

		}
		public string GetResourceString(string str)
		{
			return WebUtils.GetString(str);
		}

	
		
		public void BindSubCatList(int catID) 
		{
			int pagesize = 50;
			string pagerinfo="0 - 0";            
			int pageindex = 1;
			// Page defaults to 1 when missing, empty or "0"; any other non-numeric value makes
			// Int32.Parse throw.
			if (Request.QueryString["Page"]!=null && Request.QueryString["Page"]!="" && Request.QueryString["Page"]!="0")
				pageindex = Int32.Parse(Request.QueryString["Page"].Trim());

			ProductDB objProduct=new ProductDB();
			int totalproductcount=0;
			DataTable DT=objProduct.GetCategoryProductsTable(catID, pageindex, pagesize,ref totalproductcount);
			// Rounded-up page count, e.g. 120 products at 50 a page gives 3 pages.
			int pagecount=GetTotalPage(totalproductcount,pagesize);
			totalpage=pagecount.ToString();

			if (DT.Rows.Count!=0)
			{
				// For a page past the end this writes a message and a redirect to the .aspx or
				// .html price page, chosen by config.html, but binding still carries on below.
				if(pageindex>pagecount)
				{
					Response.Write(WebUtils.ShowMsg(GetResourceString("InputError")));
					if(config.html=="")
						Response.Write(WebUtils.Redirect("/"+ConfigurationSettings.AppSettings["ShopFolder"]+"Price.aspx"));
					else
						Response.Write(WebUtils.Redirect("/"+ConfigurationSettings.AppSettings["ShopFolder"]+"Price.html"));
				}

				PagedDataSource ds = new PagedDataSource();
				// CurrentPageIndex stays at its default of 0, so the grid shows the first pagesize
				// rows of DT; the page choice itself is passed to GetCategoryProductsTable.
				ds.DataSource = DT.DefaultView;
				ds.AllowPaging = true;
				ds.PageSize = pagesize;
			
				if (DT.Rows.Count!=0)
				{
					// With 120 products, page 2 gives "51 - 100"; on page 3, 150 is not below 120,
					// so it gives "101 - 120".
					if ( (pageindex * pagesize) < totalproductcount)
						pagerinfo = (pageindex - 1) * pagesize + 1 + " - " + (pageindex * pagesize);
					else
						pagerinfo = (pageindex - 1) * pagesize + 1 + " - " + totalproductcount;
			
				}

				//Pager Info
				string appendStr=(Request.QueryString["CatID"]==null)?"":"&";
				string strPageNumbers = "";
				for (int i=0; i<pagecount; i++) 
				{
					if ((i+1) == pageindex)
						strPageNumbers += "<b>" + (i+1).ToString() + "</b>  ";
					else
					{
						// From page 5 on, links cover a window around the current page: i runs
						// from pageindex-5 to pageindex+4, so page 7 links pages 3 to 12. Before
						// page 5 only the first ten pages are linked.
						if(pageindex >=5)
						{							
							if (i > pageindex-6 && i < pageindex+5)
								if (Request.QueryString["CatID"] != null)
									strPageNumbers += "<a href='/" + ConfigurationSettings.AppSettings["ShopFolder"] + "Price.aspx?CatID=" + Request.QueryString["CatID"] + "&Page=" + (i+1).ToString() + "'>" + (i+1).ToString() + "</a>";					
								else
									strPageNumbers += "<a href='/" + ConfigurationSettings.AppSettings["ShopFolder"] + "Price.aspx?Page=" + (i+1).ToString() + "'>" + (i+1).ToString() + "</a>";					
						}
						else
						{
							if (i < 10)
								if (Request.QueryString["CatID"] != null)
									strPageNumbers += "<a href='/" + ConfigurationSettings.AppSettings["ShopFolder"] + "Price.aspx?CatID=" + Request.QueryString["CatID"] + "&Page=" + (i+1).ToString()  + "'>" + (i+1).ToString() + "</a>  ";					
								else
									strPageNumbers += "<a href='/" + ConfigurationSettings.AppSettings["ShopFolder"] + "Price.aspx?Page=" + (i+1).ToString() + "'>" + (i+1).ToString() + "</a>  ";					
						}
					}
				}

				lbPage.Text = strPageNumbers;
			
				// Page 1 gets only a next link, and none if it is the only page; a middle page
				// gets both; the last page gets only a previous link. Each link keeps CatID when
				// the request had one.
				if (pageindex == 1)
				{
					if(pageindex!=pagecount)
						if (Request.QueryString["CatID"] != null)
							hplNext.NavigateUrl = "/" + ConfigurationSettings.AppSettings["ShopFolder"] + "Price.aspx?CatID=" + Request.QueryString["CatID"] + "&Page=" + System.Convert.ToString(pageindex + 1);
						else
							hplNext.NavigateUrl = "/" + ConfigurationSettings.AppSettings["ShopFolder"] + "Price.aspx?Page=" + System.Convert.ToString(pageindex + 1);					
				}
				else if (pageindex != 1 && pageindex != pagecount)
				{
					if (Request.QueryString["CatID"] != null)
					{
						hplPrev.NavigateUrl = "/" + ConfigurationSettings.AppSettings["ShopFolder"] + "Price.aspx?CatID=" + Request.QueryString["CatID"] + "&Page=" + System.Convert.ToString(pageindex - 1);
						hplNext.NavigateUrl = "/" + ConfigurationSettings.AppSettings["ShopFolder"] + "Price.aspx?CatID=" + Request.QueryString["CatID"] + "&Page=" + System.Convert.ToString(pageindex + 1); 
					}
					else
					{
						hplPrev.NavigateUrl = "/" + ConfigurationSettings.AppSettings["ShopFolder"] + "Price.aspx?Page=" + System.Convert.ToString(pageindex - 1);
						hplNext.NavigateUrl = "/" + ConfigurationSettings.AppSettings["ShopFolder"] + "Price.aspx?Page=" + System.Convert.ToString(pageindex + 1);
					}
				}
				else
				{
					if (Request.QueryString["CatID"] != null)
						hplPrev.NavigateUrl = "/" + ConfigurationSettings.AppSettings["ShopFolder"] + "Price.aspx?CatID=" + Request.QueryString["CatID"] + "&Page=" + System.Convert.ToString(pageindex - 1);						 
					else
						hplPrev.NavigateUrl = "/" + ConfigurationSettings.AppSettings["ShopFolder"] + "Price.aspx?Page=" + System.Convert.ToString(pageindex - 1);
				}

				dgList.DataSource = ds;
				dgList.DataBind();
			}
			else
			{
				// With no rows the empty table is bound to clear the grid, the pager shows a bold
				// 1, and the summary keeps "0 - 0" with a page count of 0.
				dgList.DataSource=DT;
				dgList.DataBind();
				lbPage.Text="<b>1</b> ";
			}
			//Display Message
			lblPagerInfo.Text = string.Format(GetResourceString("ProductPagerFormat"),pageindex,pagecount,pagerinfo,totalproductcount.ToString());
		}
		public string GetFrameCss(string cssMember,string defaultCss)
		{
			if(cssMember.Trim()=="")
				return defaultCss;
			else
				return cssMember;
		}
		public string GetTitlePic(string picMember,string title)
		{
			string strTitlePic;
			if(picMember.Trim()=="")
				strTitlePic="<span class=tt>"+title+"</span>";
			else
				strTitlePic="<img src="+picMember+" border=0 alt="+title+">";
			return strTitlePic;
		}
		/// <summary>
		/// Binds the subcategories of the CatID category, or of category 0 when CatID is missing,
		/// empty or "0". When there are none, it shows the subcategories of that category's parent
		/// instead. Each reader is bound before it is closed.
		/// </summary>
		public void BindSubCatList() 
		{
			int catID=0;
			if (Request.QueryString["CatID"] !=null && Request.QueryString["CatID"] !="0" && Request.QueryString["CatID"] !="")
				catID=Int32.Parse(Request.QueryString["CatID"].Trim());
            
			CategoryDB category=new CategoryDB();
			SqlDataReader reader=category.GetSubCategories((int)catID);
			if (reader.HasRows)
			{
				dlSubCatList.DataSource=reader;
				dlSubCatList.DataBind();
			}
			else
			{
				//没有找到子类，要么就是父类不存在，要么就是没有子类,则取其父类的其他子类
				catID=category.GetCategoryDetails(catID).ParentID;
				SqlDataReader reader2=category.GetSubCategories((int)catID);
				if (reader2.HasRows)
				{
					dlSubCatList.DataSource=reader2;
					dlSubCatList.DataBind();
				}		
				reader2.Close();
			}
			reader.Close();
		}
		public string GetPrice(string price,string id)
		{
			// price arrives as a string, which the {0:c} specifier does not format, so strPrice
			// starts as the text passed in.
			string strPrice=String.Format("{0:c}", price);
			//检查产品库存
			ProductDB productDB=new ProductDB();
			MeltaRo.Utility.ProductDetails pd=productDB.GetProductDetails(int.Parse(id));
			// Each call loads the product by id. A product not for sale always shows the
			// out-of-stock text; one for sale shows it only when StorageAlert is 2 and Storage is
			// at most 0.
			if(!pd.IsForSale)
			{
				strPrice="缺货";
			}
			else
			{
				if(config.StorageAlert==2)
				{
					if(pd.Storage<=0)
						strPrice="缺货";
				}
			}
			return strPrice;
		}
		//显示货币符号
		public string GetCurrency()
		{
			CurrencyDB currencyDB=new CurrencyDB();
			return currencyDB.GetDefaultCurrencySign();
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
			this.dgList.ItemDataBound += new System.Web.UI.WebControls.DataGridItemEventHandler(this.dgList_ItemDataBound);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		/// <summary>
		/// Replaces the header texts of the first five columns with resource strings, so the grid
		/// needs at least five columns; other item types keep their bound content.
		/// </summary>
		private void dgList_ItemDataBound(object sender, System.Web.UI.WebControls.DataGridItemEventArgs e)
		{
			ListItemType lit = e.Item.ItemType;
			switch(lit)
			{
				case ListItemType.Header:           
					e.Item.Cells[0].Text = GetResourceString("ProductName");
					e.Item.Cells[1].Text = GetResourceString("ProductNo");
					e.Item.Cells[2].Text = GetResourceString("ShortDesc");
					e.Item.Cells[3].Text = GetResourceString("Search_Price");
					e.Item.Cells[4].Text = GetResourceString("Remark");
					break;
			}
		}
		/// <summary>
		/// Divides rounding up: 100 items at 50 a page give 2 pages, 101 give 3, and 0 give 0.
		/// </summary>
		private int GetTotalPage(int count,int page) 
		{
			//得到总页数
			int intPageCount;
			int intCount=count;
			if (intCount % page == 0) intPageCount = intCount / page;
			else intPageCount = intCount / page + 1;

			return intPageCount;
		}
	}
}
