/*
 * Shows a paged list of new products. Page_Load loads the settings and, when caching is on, makes
 * the output publicly cacheable, tied to two marker files and varied by every query parameter. The
 * markup calls BindProductList, which does four things in turn: it reads the page number and sort
 * code, fetches one page through getSort and GetProducts, builds numbered links with getUrl, and
 * fills the pager labels. The other public helpers format fields of each listed item.
 */
using System;
using System.IO;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;

namespace MeltaRo.WebUI
{
	public class NewProducts : Page 
	{
		public ConfigDetails config=new ConfigDetails();
		protected System.Web.UI.WebControls.DataList dlProducts;
		protected System.Web.UI.WebControls.Label lbPage;
		protected Label lblPagerInfo;
		protected HtmlForm Form1;

		private void Page_Load(object sender, System.EventArgs e)
		{
			//获取系统设置
			ConfigDB configDB=new ConfigDB();
			this.config=configDB.GetSystemConfig();

			if(this.config.UseCache)
			{
				string filePath=AppDomain.CurrentDomain.BaseDirectory+System.Configuration.ConfigurationSettings.AppSettings["CachePath"]+"allpages.txt";
				string filePath1=AppDomain.CurrentDomain.BaseDirectory+System.Configuration.ConfigurationSettings.AppSettings["CachePath"]+"Products.txt";

				// Creates Products.txt holding the current time when missing, so both dependencies
				// below name an existing file; changing either file drops the cached page.
				if (!File.Exists(filePath1) )
				{
					FileStream aFile = new FileStream(filePath1, FileMode.OpenOrCreate, FileAccess.Write);
					BinaryWriter br = new BinaryWriter(aFile);
					br.Write(DateTime.Now.ToString());
					br.Close();
					aFile.Close();
				}				
				Response.AddFileDependency(filePath.Replace("/","\\"));
				Response.AddFileDependency(filePath1.Replace("/","\\"));
				Response.Cache.SetExpires(System.DateTime.Now.AddSeconds(this.config.CacheTime));//秒后到期
				Response.Cache.SetCacheability(HttpCacheability.Public);

				// Cached copies last CacheTime seconds; this makes the cache ignore client
				// Cache-Control headers that would invalidate them sooner.
				Response.Cache.SetValidUntilExpires(true);//禁用向上过期

				//返回可变参数数据。这使您可以缓存网页的多个版本，每个页面均对应一个可变参数数据值。
				Response.Cache.VaryByParams["*"] = true; 
			}

		}


		public string GetResourceString(string str)
		{
			return WebUtils.GetString(str);
		}


		public string GetFrameCss(string cssMember,string defaultCss)//样式表
		{
			return (cssMember.Trim()=="")?defaultCss:cssMember;
		}

		public string GetTitlePic(string picMember,string title)//标题图片
		{
			// With no picture the title shows as text in a span; otherwise it becomes the image's
			// alt text.
			return (picMember.Trim()=="")?"<span class=tt>"+title+"</span>":"<img src="+picMember+" border=0 alt="+title+">";
		}


		public string GetAliPayButton(string pid)
		{
			if(config.AliPayOpen)
			{
				return "<a href='AliPay.aspx?Pid="+pid+"' target=_blank><img src='upload/alipay_buttons/"+config.AliPayButtonImage+"' border=0></a>";
			}
			else
			{
				return "";
			}
		}


		//数据绑定DataList
		public void BindProductList(string dID,int count)
		{
			int pageSize=count;

			/*
			 * 当前显示记录范围文字：注意修改资源文件
			 * 52 - 100 条，共 301 条
			 */
			string showRecordRange="0 - 0";

			#region PageIndex
			int pageIndex=1;
			// A missing, empty or "0" Page value keeps page 1, as does a value that fails to
			// parse. QueryString keys are case-insensitive, so the lowercase page links from
			// getUrl are read here.
			if (Request.QueryString["Page"]!=null && Request.QueryString["Page"]!="" && Request.QueryString["Page"]!="0")
			{
				try
				{
					pageIndex=int.Parse(Request.QueryString["Page"].Trim());
				}
				catch
				{
					pageIndex=1;
				}
			}
			#endregion

			DataSet products=null;
			string commandname=dID;
			int recordCount=0;
			ProductDB productDB=new ProductDB();
			// Page number and size go to GetProducts, which also returns the total count; a
			// missing or empty OrderSort means code 1.
			products=productDB.GetProducts("","","","0","0","New","",pageIndex,pageSize,getSort((Request.QueryString["OrderSort"]!=null && Request.QueryString["OrderSort"]!="")?Request.QueryString["OrderSort"].ToString():"1"),out recordCount);
			DataTable dt=products.Tables[0];

			int pageCount=GetTotalPage(recordCount,pageSize);//总页数

			DataList dlist=(DataList)this.FindControl(commandname);
			if(dt.Rows.Count!=0)
			{

				// CurrentPageIndex stays on the first page, so at most pageSize rows of the
				// returned table are bound.
				PagedDataSource pds=new PagedDataSource();
				pds.DataSource=dt.DefaultView;
				pds.AllowPaging=true;
				pds.PageSize=pageSize;

				if(dt.Rows.Count!=0)
				{
					// With pageSize 50 and 301 records, page 2 gives "51 - 100" and page 7, the
					// last, gives "301 - 301".
					if(pageIndex*pageSize<recordCount)
						showRecordRange=((pageIndex-1)*pageSize+1).ToString()+" - "+(pageIndex*pageSize).ToString();
					else
						showRecordRange=((pageIndex-1)*pageSize+1).ToString()+" - "+recordCount;
				}

				string pageStr="";
				for(int i=0;i<pageCount;i++)
				{
					if((i+1)==pageIndex)
						pageStr=pageStr+"<b>"+(i+1).ToString()+"</b>  ";
					else
					{
						// From page 3 on, links cover pages pageIndex-2 to pageIndex+2, so page 5
						// shows 3 to 7; on pages 1 and 2 only the first five are linked. The
						// current page is bold text, not a link.
						if (pageIndex>=3)//显示符号
						{
							if (i>(pageIndex-4) && i<(pageIndex+2))
								pageStr=pageStr+"<a href='"+getUrl(1,(i+1).ToString())+"'>"+(i+1).ToString()+"</a>  ";
						}
						else
						{
							if (i<5)
								pageStr=pageStr+"<a href='"+getUrl(1,(i+1).ToString())+"'>"+(i+1).ToString()+"</a>  ";
						}
					}
				}
				lbPage.Text=pageStr;
				dlist.DataSource=pds;
				dlist.DataBind();
			}
			else
			{
				// With no rows the empty table is still bound so the list clears, and the pager
				// shows a single bold 1.
				dlist.DataSource=dt;
				dlist.DataBind();
				lbPage.Text="<b>1</b> ";
			}


			// The resource format receives the current and total page counts, each in a span with
			// an id, then the record range and the total count.
			lblPagerInfo.Text=string.Format(GetResourceString("ProductPagerFormat"),"<span id=\"curpage\">"+pageIndex+"</span>","<span id=\"totalpage\">"+pageCount+"</span>",showRecordRange,recordCount.ToString());

		}

		//获得总页数
		private int GetTotalPage(int count,int page)
		{
			int num;
			int i=count;
			// Rounds up: 301 records at 50 per page is 6 remainder 1, so 7 pages; zero records
			// gives 0.
			if ((i%page)==0)
				num=i/page;
			else
				num=i/page + 1;
			return num;
		}

		//货币符号
		public string GetCurrency()
		{
			CurrencyDB currencyDB=new CurrencyDB();
			return currencyDB.GetDefaultCurrencySign();
		}

		//获取商品会员他价
		public decimal getMemberPrice(string productID)
		{
			ProductDB productDB=new ProductDB();
			ProductDetails productInfo=productDB.GetProductDetails(int.Parse(productID));

			//判断是否是促销商品
			if(productInfo.IsDiscount)
			{
				//判断是否是会员
				if(WebUtils.CurrentUser!=null)
				{
					int discount=100;

					// GroupId "0" means no discount; any other group's Discount is read as a whole
					// percentage, so a MemberPrice of 200 at 85 returns 170.
					if(WebUtils.CurrentUser.GroupId=="0")
					{
						discount=100;
					}
					else
					{
						MemberGroupDB memberGroupDB=new MemberGroupDB();
						MemberGroupDetails groupInfo=memberGroupDB.GetMemberGroupDetails(int.Parse(WebUtils.CurrentUser.GroupId));
						discount=int.Parse(groupInfo.Discount);
					}
					return productInfo.MemberPrice*discount/100;
				}
				else
				{
					return productInfo.MemberPrice;
				}
			}
			else
			{
				return productInfo.MemberPrice;
			}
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

		#region function 方法
		private string getSort(string sort)
		{
			string _orderType="";
			// Maps OrderSort codes 1 to 7 to an ORDER BY clause passed to GetProducts; any other
			// code yields an empty string.
			switch (sort)
			{
				case "1":
					_orderType=" Order By Sort DESC";
					break;
				case "2":
					_orderType=" Order By AddTime DESC";
					break;
				case "3":
					_orderType=" Order By MemberPrice ASC";
					break;
				case "4":
					_orderType=" Order By MemberPrice DESC";
					break;
				case "5":
					_orderType=" Order By AddTime ASC";
					break;
				case "6":
					_orderType=" Order By SaleNum DESC, Sort DESC";
					break;
				case "7":
					_orderType=" Order By AddTime ASC";
					break;
				default:
					_orderType="";
					break;
			}

			return _orderType;
		}	

		//获取链接
		public string getUrl(int type,string temp)
		{
			// Type 1 sets page to temp, type 2 resets page to 1 and sets display to temp, and type
			// 3 sets OrderSort to temp. Any current CatID, page, display and OrderSort values not
			// replaced are carried over, URL-encoded. For example, getUrl(1,"3") with CatID=5
			// gives NewProducts.aspx?CatID=5&page=3.
			string url="/"+System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"]+"NewProducts.aspx";
			string paras="";

			//是菜单类型
			paras+=Request.QueryString["CatID"]==null?"":"CatID="+HttpUtility.UrlEncode(Request.QueryString["CatID"])+"&";

			//是否是分页类型
			if(type==1 && temp!="")
				paras+="page="+temp+"&";
			else if(type==2)//排序重置翻页到第一页
				paras+="page=1&";
			else
				paras+=Request.QueryString["page"]==null?"":"page="+HttpUtility.UrlEncode(Request.QueryString["page"])+"&";

			//是否是排序类型
			if(type==2 && temp!="")
				paras+="display="+temp+"&";
			else
				paras+=Request.QueryString["display"]==null?"":"display="+HttpUtility.UrlEncode(Request.QueryString["display"])+"&";

			//是否是排序类型
			if(type==3 && temp!="")
				paras+="OrderSort="+temp;
			else
				paras+=Request.QueryString["OrderSort"]==null?"":"OrderSort="+HttpUtility.UrlEncode(Request.QueryString["OrderSort"]);

			//去掉最后一个&
			if(paras.EndsWith("&"))
				paras=paras.Remove(paras.Length-1,1);

			url+=((paras=="")?"":"?"+paras);
			return url;
		}
		#endregion

	}
}
