/*
 * Renders a paged list of recommended products and lets ASP.NET output-cache the rendered page.
 * Page_Load loads the system config into the shared `config` field. When caching is enabled,
 * Page_Load also ties the cached output to two marker files and to the paging and sorting query
 * values. BindProductList asks ProductDB for one page of "Commend" products, sorted by the SQL
 * clause from getSort, and binds it to a named DataList. It also builds the numbered page links
 * through getUrl and fills the pager labels. The remaining public helpers turn per-item values
 * into HTML fragments or prices, and the AliPay helper reads the `config` that Page_Load loaded.
 */
using System;
using System.IO;
using System.Web;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Configuration;
using System.Text;
using Discuz.Forum;

using MeltaRo.Utility;

namespace MeltaRo.WebUI
{
	/// <summary>
	/// 推荐商品前台展示类.
	/// </summary>
	public class CommendProducts :System.Web.UI.Page
	{ 
		#region 控件声明

		protected System.Web.UI.WebControls.DataList dlProducts;
		protected System.Web.UI.WebControls.Label lbPage;
		protected System.Web.UI.WebControls.Label lblPagerInfo;

		#endregion

		#region 变量声明

		/// <summary>
		/// Starts as an empty ConfigDetails and is replaced in Page_Load, so the helpers that read
		/// it (such as GetAliPayButton) see the real settings only after Load has run.
		/// </summary>
		public MeltaRo.Utility.ConfigDetails config = new ConfigDetails();
		
		#endregion

		#region 自动生成代码段

		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		#endregion

		#region Page_Load 事件：页面载入时调用的方法，用于绑定数据，初始化画面
		/// <summary>
		/// 页面载入时调用的方法，用于绑定数据，初始化画面。
		/// </summary>
		/// <param name="sender">系统参数</param>
		/// <param name="e">系统参数</param>
		/// <returns>无返回值</returns>
		private void Page_Load(object sender, System.EventArgs e)
		{
			ConfigDB objConfig = new ConfigDB();
			config = objConfig.GetSystemConfig();
			//是否开启缓存
			if (config.UseCache) {
				// Both paths join the application base directory with the CachePath app setting;
				// only the products marker file is created below, allpages.txt is not.
				string cachefile = AppDomain.CurrentDomain.BaseDirectory + ConfigurationSettings.AppSettings["CachePath"] + "allpages.txt";//检查文件是否存在
				string cacheproduct = AppDomain.CurrentDomain.BaseDirectory + ConfigurationSettings.AppSettings["CachePath"] + "Products.txt";//检查缓存文件是否存在
				// A file dependency needs an existing file to watch, so a missing marker is
				// created holding the current time as its content.
				if (!File.Exists(cacheproduct)) {
					FileStream fs = new FileStream(cacheproduct,FileMode.OpenOrCreate,FileAccess.Write);
					BinaryWriter bw = new BinaryWriter(fs);
					bw.Write(System.DateTime.Now.ToString());
					bw.Close();
					fs.Close();
				}
				// Backslashes give Windows path separators; writing to either file later evicts
				// every cached copy of this page.
				Response.AddFileDependency(cachefile.Replace("/","\\")); 
				Response.AddFileDependency(cacheproduct.Replace("/","\\"));			
				// Cached output expires CacheTime seconds from now; SetValidUntilExpires(true)
				// stops client cache-control headers from invalidating it early.
				Response.Cache.SetExpires(System.DateTime.Now.AddSeconds(config.CacheTime)); 
				Response.Cache.SetCacheability(HttpCacheability.Public); 
				Response.Cache.SetValidUntilExpires(true);
				// One cached copy is kept for each distinct combination of 'page', 'CatID',
				// 'display' and 'OrderSort' query values.
				Response.Cache.VaryByParams["page"] =true;
				Response.Cache.VaryByParams["CatID"] =true;
				Response.Cache.VaryByParams["display"] =true;
				Response.Cache.VaryByParams["OrderSort"] =true;
				
			}

		}

		#endregion

		#region GetResourceString：得到多语言字符串
		/// <summary>
		/// 得到多语言字符串。
		/// </summary>
		/// <param name="str">资源名称</param>
		/// <returns>字符串</returns>
		public string GetResourceString(string str)
		{
			return WebUtils.GetString(str);
		}
		#endregion

		#region GetFrameCss：得到当前页边框的CSS样式
		/// <summary>
		/// 得到当前页边框的CSS样式。
		/// </summary>
		/// <param name="cssMember">当前CSS的字符串</param>
		/// <param name="defaultCss">默认CSS的字符串</param>
		/// <returns>字符串</returns>
		public string GetFrameCss(string cssMember,string defaultCss)
		{
			// A whitespace-only value counts as empty, so the default class is used.
			if (cssMember.Trim() == "") {
				return defaultCss;
			}else {
				return cssMember;
			}
		}
		#endregion

		#region GetTitlePic：得到标题的图片
		/// <summary>
		/// 得到标题的图片。
		/// </summary>
		/// <param name="picMember">当前图片对象</param>
		/// <param name="title">当前标题的字符串</param>
		/// <returns>字符串</returns>
		public string GetTitlePic(string picMember,string title)
		{
			string s;
			// With no picture, the title is shown as styled text instead of an image.
			if (picMember.Trim() != "") {
				s = "<img src=" + picMember + " border=0 alt=" + title + ">";
			}else {
				s = "<span class=tt>" + title + "</span>";
			}
			return s;
		}
		#endregion

		#region GetALiPayButton: 得到支付宝支付按钮
		/// <summary>
		/// 得到支付宝支付按钮。
		/// </summary>
		/// <param name="pid">
		/// 订单号
		/// </param>
		/// <returns>
		/// 安全支付按钮字符串。
		/// </returns>
		public string GetAliPayButton(string pid)
		{
			string aliPayButton = "";
			// When AliPay is switched off in config, an empty string is returned and nothing is
			// rendered.
			if (config.AliPayOpen) {
				aliPayButton = "<a href='AliPay.aspx?Pid=" + pid + "' target=_blank><img src='upload/alipay_buttons/" + config.AliPayButtonImage + "' border=0></a>";
			}
			return aliPayButton;
		}
		#endregion

		#region BindProductList.按类代码,分页显示条数绑定商品列表
		/// <summary>		 
		/// 产品列表绑定方法 
		/// </summary>
		/// <function>
		/// BindProductList()
		/// </function>
		public void BindProductList(string dID, int count)
		{
			int displayNum = count;
			string displayPageCount = "0 - 0";
	
			int currentpage =1;//默认第一页
			// A missing, empty or "0" page value, or one int.Parse rejects, leaves the list on
			// page 1.
			if (Request.QueryString["Page"] != null && Request.QueryString["Page"] != "" && Request.QueryString["Page"].ToString() != "0" ) {
				try {
					currentpage = int.Parse(Request.QueryString["Page"].Trim());
				}catch {
					currentpage = 1;//页数出错，转到第一页
				}
			}
			ProductDB objProduct = new ProductDB();
			int totalCount =0;
			// An absent or empty OrderSort defaults to "1", which getSort maps to the Sort column,
			// descending.
			DataTable dt = objProduct.GetProducts("","","","0","0", "Commend" ,"",currentpage,displayNum,
				getSort((Request.QueryString["OrderSort"] != null && Request.QueryString["OrderSort"] != "" ? Request.QueryString["OrderSort"].ToString() : "1")),
				ref totalCount).Tables[0];
			int totalPage = this.GetTotalPage(totalCount,displayNum);
			
			// dID names the DataList to fill; FindControl's result is cast straight to DataList.
			DataList thelist = (DataList) FindControl(dID);
			if (dt.Rows.Count > 0) {
				PagedDataSource  objPds = new PagedDataSource();
				objPds.DataSource = dt.DefaultView;
				// No CurrentPageIndex is set, so the PagedDataSource stays on index 0 and shows
				// the first displayNum rows of dt.
				objPds.AllowPaging = true;
				objPds.PageSize = displayNum;

				if (dt.Rows.Count > 0)
					if (currentpage * displayNum < totalCount) {
						displayPageCount = ((currentpage - 1) * displayNum + 1) + " - " + (currentpage * displayNum);
					}else {
						displayPageCount = ((currentpage - 1) * displayNum + 1) + " - " + (totalCount);
					}
				//分页
				string pageLink = "";
				for ( int i = 0 ; i < totalPage; i ++ ) {
					if ( i +1 ==currentpage ) {
						pageLink += "<b>" + (i+1) + "</b>  ";
					}else if ( currentpage>=3 ){
						if (i>currentpage-4 && i<currentpage+2 ){
							pageLink += "<a href='" + HttpUtility.HtmlAttributeEncode(getUrl(1,(i+1).ToString())) + "'>" + (i+1) + "</a>  ";
						}
						
					}else if ( i < 5) {
						pageLink += "<a href='" + HttpUtility.HtmlAttributeEncode(getUrl(1,(i+1).ToString())) + "'>" + (i+1) + "</a>  ";
					}
				}
				lbPage.Text = pageLink;
				thelist.DataSource = objPds;
				thelist.DataBind();
			}else {
				// An empty result still binds, so the list renders its empty state; the range
				// label keeps "0 - 0".
				thelist.DataSource = dt;
				thelist.DataBind();
				lbPage.Text = "<b>1</b> ";					
			}
			// The ProductPagerFormat resource receives {0} current page, {1} total pages, {2} item
			// range and {3} total item count.
			lblPagerInfo.Text = string.Format(GetResourceString("ProductPagerFormat"), "<span id=\"curpage\">" + currentpage + "</span>","<span id=\"totalpage\">" + totalPage + "</span>",displayPageCount,totalCount.ToString());
		}
		#endregion

		#region GetTotalPage.得到总页数

		/// <summary>
		/// Ceiling division: 25 items at 10 per page gives 2 remainder 5, so 3 pages; 20 items
		/// gives exactly 2; 0 items gives 0.
		/// </summary>
		private int GetTotalPage(int count, int page)
		{
			int totalPage;
			int intCount = count;

			if (intCount % page == 0) {
				totalPage = intCount / page;
			}else {
				totalPage = intCount / page + 1;
			}
			return totalPage;
		}

		#endregion
		#region GetCurrency 返回当前货币符号
		/// <summary>
		/// 得到当前商品的默认货币符号
		/// </summary>
		/// <returns></returns>
		public string GetCurrency() 
		{
			CurrencyDB objCurrency = new CurrencyDB();
			return objCurrency.GetDefaultCurrencySign();
		}
		#endregion

		#region getMemberPrice
		public decimal getMemberPrice(string productID) 
		{
			ProductDB objProduct = new ProductDB();
			ProductDetails Pinfo = objProduct.GetProductDetails(int.Parse(productID));
			if (Pinfo.IsDiscount) {
				if (WebUtils.CurrentUser != null) {
					// Discount is a percentage of MemberPrice, and 100 means full price.
					int discount = 100;//默认无折扣
	                
					if (WebUtils.CurrentUser.GroupId == "0") {
						discount = 100;
					}else {
						MemberGroupDB objMemberGroup = new MemberGroupDB();
						MemberGroupDetails groupInfo = objMemberGroup.GetMemberGroupDetails(int.Parse(WebUtils.CurrentUser.GroupId));
						discount = int.Parse(groupInfo.Discount);//得到会员折扣
					}
					// For example, a MemberPrice of 200 with a group discount of 85 gives 200 * 85
					// / 100 = 170.
					return Pinfo.MemberPrice * discount / 100;
				}else {
				    // Anonymous visitors, and products without IsDiscount, pay the plain
				    // MemberPrice.
				    return Pinfo.MemberPrice;
				}
			}else {
				return Pinfo.MemberPrice;
			}
		}
		#endregion

		#region OnInit

		/// <summary>
		/// OnInit
		/// </summary>
		/// <param name="e">
		/// e
		/// </param>
		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// InitializeComponent
		/// </summary>
		private void InitializeComponent()
		{
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		#region 得到SQL排序的SQL字符串
		/// <summary>
		/// Maps an OrderSort code to a ready ORDER BY clause that is passed to GetProducts. Codes 5
		/// and 7 give the same order, and any unknown code yields an empty string, so no ordering
		/// is added.
		/// </summary>
		private string getSort(string sort) {
			string mySort = "";
			switch (sort) {
				case("1") : //推荐商品
					mySort = " Order By Sort DESC";
					break;
				case("2") : //最新上架
					mySort = " Order By AddTime DESC";
					break;
				case("3") : //按价位低到高
					mySort = " Order By MemberPrice ASC";
					break;
				case("4") : //按价位高到低
					mySort = " Order By MemberPrice DESC";
					break;
				case("5") : //按上架时间
					mySort = " Order By AddTime ASC";
					break;
				case("6") : //按销售量排序
					mySort = " Order By SaleNum DESC, Sort DESC";
					break;
				case("7") :
					mySort = " Order By AddTime ASC";
					break;
				default :
					mySort = "";
					break;
			}
			return mySort;
		}
		#endregion

		#region 产品列表连接

		/// <summary>
		/// 得到产品列表的路径
		/// </summary>
		/// <function>
		///	getUrl(int Type, string temp)
		///	Type：类型 1当前页 2每页多少
		///	Temp：当前值
		/// </function>
		public string getUrl(int type, string temp) {
			// Rebuilds this page's URL, carrying over CatID, page, display and OrderSort from the
			// current query. type 1 replaces page with temp; type 2 resets page to 1 and sets
			// display to temp; type 3 sets OrderSort to temp. An empty temp falls back to the
			// current value. For example, with CatID=4, type 1 and temp "3", the result is
			// .../CommendProducts.aspx?CatID=4&page=3.
			string url = "/" + ConfigurationSettings.AppSettings["ShopFolder"] + "CommendProducts.aspx" ;
			string strTemp = "";
			strTemp += Request.QueryString["CatID"] == null ? "" : "CatID=" + HttpUtility.UrlEncode(Request.QueryString["CatID"]) + "&";
			if (type == 1 && temp != "")
				strTemp = strTemp + "page=" + HttpUtility.UrlEncode(temp) + "&";
			else if (type == 2)
				strTemp = strTemp + "page=1&";
			else
				strTemp += Request.QueryString["page"] == null ? "" : "page=" + HttpUtility.UrlEncode(Request.QueryString["page"]) + "&";
			if (type == 2 && temp != "")
				strTemp = strTemp + "display=" + HttpUtility.UrlEncode(temp) + "&";
			else
				strTemp += Request.QueryString["display"] == null ? "" : "display=" + HttpUtility.UrlEncode(Request.QueryString["display"]) + "&";
			if (type==3&&temp!="")
			    strTemp = strTemp +"OrderSort=" + HttpUtility.UrlEncode(temp);
			else
				strTemp += Request.QueryString["OrderSort"] == null ? "" : "OrderSort=" + HttpUtility.UrlEncode(Request.QueryString["OrderSort"]);
			// Every appended pair ends with "&" except OrderSort, so a trailing separator is
			// trimmed before "?" is prefixed.
			if (strTemp != "" && strTemp.Substring(strTemp.Length-1,1)=="&")
				strTemp=strTemp.Remove(strTemp.Length-1,1);
			url += strTemp == "" ? "" : "?" + strTemp;
			return url;
		}
		#endregion
	}
}
