/*
 * Runs a product search page whose whole search state lives in the query string. Page_Load loads
 * the system config and the current member, hides the extended-field repeater unless the database
 * type is SqlServer, and binds that category's extended fields on the first request. Markup calls
 * the helper methods to render category and brand dropdowns, navigation, prices and image sizes;
 * BindProductList reads the filters, builds extra SQL conditions from the field selections,
 * fetches one page of products and renders the pager. The two buttons turn posted form values back
 * into a query string and redirect, and getUrl rebuilds that string for paging and sorting links.
 */
using System;
using System.Configuration;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Globalization;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;

namespace MeltaRo.WebUI
{
	public class Search : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.DataList dlTopNav;
		protected System.Web.UI.WebControls.DataList dlLeftNav;
		protected System.Web.UI.WebControls.DataList dlProducts;
		protected System.Web.UI.WebControls.DropDownList ddlCategory;
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.TextBox txtKeyword;
		protected System.Web.UI.WebControls.TextBox txtHighPrice;
		protected System.Web.UI.WebControls.TextBox txtLowPrice;
		protected System.Web.UI.WebControls.Button btnAdSearch;
		protected System.Web.UI.WebControls.Button btnScreening;
		protected System.Web.UI.WebControls.Label lbNoProduct;
		protected System.Web.UI.WebControls.Label lbPage;
        protected System.Web.UI.WebControls.Repeater rptProductFields;
        protected System.Web.UI.WebControls.Label lblPagerInfo;




		/// <summary>
		/// Starts as an empty MemberDetails and is replaced only when WebUtils.CurrentUser is not
		/// null, so markup reading it gets an object even for anonymous visitors.
		/// </summary>
		public MemberDetails user = new MemberDetails();
		/// <summary>
		/// Replaced with the stored system config on every Page_Load; GetAliPayButton reads it, so
		/// that method gives a real answer only after Page_Load has run.
		/// </summary>
		public ConfigDetails config = new ConfigDetails();

		private void Page_Load(object sender, System.EventArgs e)
		{

			ConfigDB conDB = new ConfigDB();
			config = conDB.GetSystemConfig();

			if(WebUtils.CurrentUser!=null)
				user=WebUtils.CurrentUser;

            //显示产品扩展属性栏目
			if(ConfigurationSettings.AppSettings["DbType"].Trim()!="SqlServer")  //如果是Access则不显示
				this.rptProductFields.Visible=false;
		
			// Extended fields are bound only on the first request, not on button postbacks; a cid
			// of "0" means all categories, which have no extended fields, and a non-numeric cid is
			// not caught here.
			if(!IsPostBack)  //用户已提交了商品检索
			{
				if(Request.QueryString["cid"]!=null && Request.QueryString["cid"].ToString()!="0")
					BindProductFields(int.Parse(Request.QueryString["cid"].ToString()));
			}

		}


		/// <summary>
		///  读取资源数据
		/// </summary>
		/// <param name="str">资源字段名</param>
		/// <returns>字段对应的值</returns>
		public string GetResourceString(string str)
		{
			return WebUtils.GetString(str);
		}
		/// <summary>
		/// 支付宝即时到帐支付按钮
		/// </summary>
		/// <param name="pid"></param>
		/// <returns></returns>
		public string GetAliPayButton(string pid)
		{
			// Returns the payment link only when AliPay is switched on in config, otherwise an
			// empty string; pid is inserted into the link as given.
			if(config.AliPayOpen)
				return "<a href='AliPay.aspx?Pid="+pid+"' target=_blank><img src='upload/alipay_buttons/"+config.AliPayButtonImage+"' border=0></a>";
			else return "";
		}



		/// <summary>
		/// 根据cid获取所属类别的扩展属性
		/// </summary>
		/// <param name="cid"></param>
		private void BindProductFields(int cid)
		{
			// Any failure leaves the repeater unbound and shows no error; the reader is closed
			// after DataBind because the repeater reads from it while binding.
			try
			{
				ProductFieldDB pfdb=new ProductFieldDB();
				SqlDataReader pf=pfdb.GetProductFieldsForAdvSearch(cid);
				rptProductFields.DataSource=pf; 
				rptProductFields.DataBind();
				pf.Close();
			}
			catch
			{
			}
		}

		/// <summary>
		/// 生成检索扩展属性列表
		/// </summary>
		/// <returns></returns>
		public string GetFieldValues(string values,string isMultiple,string fieldID)
		{

			string strValues=values;
			// Makes one input per comma-separated value, all sharing the name fieldID plus the
			// field ID, so checked boxes post as one comma-joined value; for values "Red,Blue",
			// isMultiple "1" and fieldID "7", both boxes are named fieldID7 and checking both
			// posts "Red,Blue", which btnScreening_Click later splits.
			string[] valuesArr=strValues.Split(',');
			string strReturn="";
			foreach(string str in valuesArr)
			{
				if(isMultiple.Trim()=="1")
					strReturn = strReturn + "<INPUT type=checkbox value="+str +" name=fieldID"+fieldID+" id=fieldID"+fieldID+">"+str ;
				else
					strReturn = strReturn + "<INPUT type=radio value="+str +" name=fieldID"+fieldID+" id=fieldID"+fieldID+">"+str ;

			}			
			return strReturn;
		}
		/// <summary>
		/// 绑定分类列表
		/// </summary>
		/// <returns>以<Option Value="ID">name</Option>形式返回的字符串</returns>	
		public string GetCategories()
		{
			// The select is named cid, so btnAdSearch_Click reads the chosen category from
			// Request.Form["cid"].
			string options = "<select name='cid' id='cid'>";
			CategoryDB cd = new CategoryDB();
			DataTable categories = cd.GetSortCategories(true,false,false,true,false);
			int i;

			// Value 0 stands for all categories, matching the "0" checks in Page_Load and
			// btnScreening_Click and the default cid of 0 in BindProductList.
			options +="<option value='0'>"+GetResourceString("Search_AllCategory")+"</option>";

			for(i=0;i<categories.Rows.Count;i++)
			{
				string strSelected="";
				string str="";
				// Indents each name by one full-width space per Depth level, so a category at
				// Depth 2 shows as two spaces, then ├, then its name.
				for(int j=0;j<(int)categories.Rows[i]["Depth"];j++)
					str+="　";
				// The current cid is compared as a string with each CategoryID to mark the chosen
				// option.
				if(Request.QueryString["cid"]!=null && categories.Rows[i]["CategoryID"].ToString()==Request.QueryString["cid"].ToString())
					strSelected = "selected";
				options += "<option value='"+categories.Rows[i]["CategoryID"].ToString()+"' "+strSelected+">"+ str +"├"+ categories.Rows[i]["Name"].ToString() +"</option>";
			}
			options+="</select>";
			categories.Clear();
			return options;
		}
		public string GetBrands()
		{
			string options = "<select name='bid' id='bid'>";
			// With no cid in the URL, brands are loaded for "0".
			string cid=Request.QueryString["cid"]==null?"0":Request.QueryString["cid"].ToString();

			BrandDB bd=new BrandDB();
			SqlDataReader brand=bd.GetCatBrand(cid);

			options +="<option value='0'>"+GetResourceString("Search_AllBrand")+"</option>";

			while(brand.Read())
			{
				string strSelected="";
				// Marks the brand whose ID matches the bid in the URL, so the dropdown keeps the
				// current brand filter after a redirect.
				if(Request.QueryString["bid"]!=null && brand["BrandID"].ToString()==Request.QueryString["bid"].ToString())
					strSelected = "selected";
				options += "<option value='"+brand["BrandID"].ToString()+"' "+strSelected+">"+ brand["BrandName"].ToString() +"</option>";
			}
			brand.Close();
			options+="</select>";
			return options;
		}
		/// <summary>
		/// 绑定商品检索结果的Web服务器控件
		/// </summary>
		/// <param name="dID">控件ID</param>
		/// <param name="size">产品个数</param>
		public void BindProductList(string dID,int size)
		{
			int pageNum;
			pageNum=size;

			string keyword=Request.QueryString["keyword"]==null?"":Request.QueryString["keyword"].ToString().Trim();
			// A keyword rejected by WebUtils.filter writes a message and a redirect to the shop
			// root and returns before any data is bound.
			if(!WebUtils.filter(keyword))
			{
				Response.Write(WebUtils.ShowMsg("此链接存在安全隐患！请访问其它链接"));
				Response.Write(WebUtils.Redirect("/"+ConfigurationSettings.AppSettings["ShopFolder"]));
				return;
			}

			// Unparsable cid or bid values fall back to 0, which means no category or brand
			// filter.
			int cid=0;
			if(Request.QueryString["cid"]!=null)
			{
				try
				{
					cid=int.Parse(Request.QueryString["cid"].ToString());
				}
				catch{}
			}
			int bid=0;
			if(Request.QueryString["bid"]!=null)
			{
				try
				{
					bid=int.Parse(Request.QueryString["bid"].ToString());
				}
				catch{}
			}
			int currentpage= 1;
			// A missing, empty or "0" page becomes page 1, and so does one that fails to parse.
			if(Request.QueryString["Page"]!=null && Request.QueryString["Page"]!= "" && Request.QueryString["Page"]!="0")
			{
				try
				{
					currentpage = int.Parse(Request.QueryString["Page"].Trim());
				
				}
				catch
				{
					currentpage=1;
				}
			}
			string type="";
			if(Request.QueryString["type"]!=null)
				type=Request.QueryString["type"];
			string highPrice="";
			if(Request.QueryString["highprice"]!=null)
			{
				try
				{
					// Prices are parsed and reformatted with the invariant culture, so "1,200.50"
					// is passed on as "1200.50"; an unparsable price stays empty and sets no price
					// limit.
					highPrice=decimal.Parse(Request.QueryString["highprice"].ToString().Trim(),NumberStyles.Number,CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
				}
				catch{}
			}
			string lowPrice="";
			if(Request.QueryString["lowprice"]!=null)
			{
				try
				{
					lowPrice=decimal.Parse(Request.QueryString["lowprice"].ToString().Trim(),NumberStyles.Number,CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
				}
				catch{}
			}
			// OrderSort defaults to "1"; a value getSort does not know gives an empty order
			// clause.
			string orderSort=getSort((Request.QueryString["OrderSort"]!=null && Request.QueryString["OrderSort"]!="")?Request.QueryString["OrderSort"].ToString():"1");

			// Starts with a space, and every condition added below begins with " AND ", so the
			// whole string can be appended to the product query's conditions.
			string str=" ";
			if(cid!=0)
			{
				ProductFieldDB pfdb = new ProductFieldDB();
				SqlDataReader pf=pfdb.GetProductFieldsForAdvSearch(cid);
				// Columns used per field: 0 is the field ID, 4 is "0" for single choice, and 5 is
				// "0" for a fixed option list rather than a custom one.
				while(pf.Read())
				{
					if(pf.GetValue(5).ToString()=="0") //如果不是自定义选项
					{
						if(pf.GetValue(4).ToString()=="0")//非多选
						{
							// Needs a value that is neither null nor empty; field 7 with value Red
							// adds " AND CHARINDEX('|7|Red', CustomFieldValues) > 0", with single
							// quotes in the value doubled.
							if(Request.QueryString["fieldID"+pf.GetInt32(0).ToString()]!="" & Request.QueryString["fieldID"+pf.GetInt32(0).ToString()]!=null)
								str+=" AND CHARINDEX('|"+pf.GetInt32(0).ToString()+"|"+Request.QueryString["fieldID"+pf.GetInt32(0).ToString()].Trim().Replace("'","''")+"', CustomFieldValues) > 0";
						}
						else
						{
							// Split always yields at least one element, so the length check is
							// always true; fieldID7=Red,Blue adds " AND (CHARINDEX('|7|Red',
							// CustomFieldValues) > 0 OR CHARINDEX('|7|Blue', CustomFieldValues) >
							// 0) ".
							if(Request.QueryString["fieldID"+pf.GetInt32(0).ToString()]!=null)
							{
								string strFieldTag=Request.QueryString["fieldID"+pf.GetInt32(0).ToString()];
								string[] strValues=strFieldTag.Split(',');
								if(strValues.Length>0)
								{
									str+=" AND (CHARINDEX('|"+pf.GetInt32(0).ToString()+"|"+ strValues[0].Trim().Replace("'","''") +"', CustomFieldValues) > 0" ;
									for(int k=1;k<strValues.Length;k++)
									{	str+=" OR CHARINDEX('|"+pf.GetInt32(0).ToString()+"|"+ strValues[k].Trim().Replace("'","''") +"', CustomFieldValues) > 0";
									}
									str+=") ";
								}
							}
						}
					}
					else //如果是自定义选项
					{
						if(pf.GetValue(4).ToString()=="0")//自定义，非多选
						{
							// For custom options, a product matches when CustomChoice contains
							// both the marker "|7^" for field 7 and the chosen text somewhere in
							// the column.
							if(Request.QueryString["fieldID"+pf.GetInt32(0).ToString()]!="" & Request.QueryString["fieldID"+pf.GetInt32(0).ToString()]!=null)
								str+=" AND CHARINDEX('|"+pf.GetInt32(0).ToString()+"^', CustomChoice) > 0 AND CHARINDEX('"+Request.QueryString["fieldID"+pf.GetInt32(0).ToString()].Trim().Replace("'","''")+"', CustomChoice) > 0";
						}
						else
						{
							if(Request.QueryString["fieldID"+pf.GetInt32(0).ToString()]!=null)
							{
								string strFieldTag=Request.QueryString["fieldID"+pf.GetInt32(0).ToString()];
								string[] strValues=strFieldTag.Split(',');
								if(strValues.Length>0)
								{
									// Each value is its own marker-and-text pair, and the pairs
									// are joined with OR inside one parenthesised group.
									str+=" AND (CHARINDEX('|"+pf.GetInt32(0).ToString()+"^', CustomChoice) > 0 AND CHARINDEX('"+ strValues[0].Trim().Replace("'","''") +"', CustomChoice) > 0" ;
									for(int k=1;k<strValues.Length;k++)
									{	str+=" OR (CHARINDEX('|"+pf.GetInt32(0).ToString()+"^', CustomChoice) > 0 AND CHARINDEX('"+ strValues[k].Trim().Replace("'","''") +"', CustomChoice) > 0)";
									}
									str+=") ";
								}
							}
						}
					}
					// Adds each field's query key to the output cache's vary-by list, so responses
					// with different field selections are cached separately.
					Response.Cache.VaryByParams["fieldID" + pf.GetInt32(0).ToString()] = true;
				}
				pf.Close();
			}

			ProductDB products=new ProductDB();
			int ptTotal=0;
			// GetProducts returns only the rows for the requested page and reports the total
			// number of matches through ptTotal.
			DataTable cp=products.GetProducts(keyword,highPrice,lowPrice,cid.ToString(),bid.ToString(),"",str,currentpage,pageNum,orderSort,out ptTotal).Tables[0];
			int TotalPage = GetTotalPage(ptTotal,pageNum);
			string productRangeNumber="0 - 0";

			// The DataList is found by ID; if none is found, the binding below fails and the catch
			// shows the no-products message.
			DataList dlist=(DataList)this.FindControl(dID);
			try
			{
				//如果有检索结果
				if(ptTotal!=0)
				{
					// CurrentPageIndex stays at 0, so the paged source shows the first pageNum
					// rows of cp, which is already the requested page.
					PagedDataSource ps=new PagedDataSource();
					ps.DataSource=cp.DefaultView;
					ps.AllowPaging=true;
					ps.PageSize=pageNum;

					// With page size 10 and 25 results, page 2 gives 20 < 25 and so "11 - 20",
					// while page 3 gives 30 >= 25 and so "21 - 25".
					if(cp.Rows.Count!=0)
						if(currentpage*pageNum<ptTotal)
							productRangeNumber=(((currentpage-1)*pageNum)+1).ToString()+" - " + (currentpage*pageNum).ToString();
						else productRangeNumber=(((currentpage-1)*pageNum)+1).ToString()+" - " + ptTotal;

					string tempStr="";

					// The current page is shown in bold without a link; from page 3 on, links
					// cover pages current-2 to current+2 (page 5 shows 3 to 7), and on pages 1 and
					// 2 they cover pages 1 to 5.
					for(int i=0;i<TotalPage;i++)
					{
						if(i+1 == currentpage)  //如果是当前页则不要 超链接
							tempStr+= "<b>"+(i+1).ToString() + "</b>  ";
						else
						{
							if(currentpage>=3)
							{
								if(i>currentpage-4 && i<currentpage+2)
									tempStr+= "<a href='"+getUrl(1,(i+1).ToString())+"'>"+(i+1).ToString() + "</a>  ";
							}
							else
							{
								if(i<5)
									tempStr+= "<a href='"+getUrl(1,(i+1).ToString())+"'>"+(i+1).ToString() + "</a>  ";
							}
						}

					}
					lbPage.Text=tempStr;
 
					dlist.DataSource=ps;
					dlist.DataBind();

				}
				else
				{
					// With no matches the empty table is bound so the list renders empty, and the
					// pager shows a bold page 1.
					dlist.DataSource=cp;
					dlist.DataBind();
					lbPage.Text="<b>1</b> ";
				}

				// ProductPagerFormat takes four values in order: the current page, the total
				// pages, the range such as "11 - 20", and the total count.
				lblPagerInfo.Text=string.Format(GetResourceString("ProductPagerFormat"),"<span id=\"curpage\">"+currentpage+"</span>","<span id=\"totalpage\">"+TotalPage+"</span>",productRangeNumber,ptTotal.ToString());

			}
			catch
			{
				// Any exception while binding or formatting the pager ends up here and shows only
				// the no-products text.
				lbNoProduct.Visible=true;
				lbNoProduct.Text=GetResourceString("Search_NoProducts");

			}
		}
		
		/// <summary>
		/// 计算总页数
		/// </summary>
		/// <param name="ptTotal">结果总数</param>
		/// <param name="pageSize">每页大小</param>
		/// <returns>页数</returns>
		private int GetTotalPage(int ptTotal,int pageSize)
		{
			// Rounds up: 25 results at 10 per page give 3 pages, 20 give 2, and 0 give 0; pageSize
			// must not be zero.
			int TotalPage;
			if(ptTotal%pageSize==0)
				TotalPage = ptTotal/pageSize;
			else
				TotalPage = ptTotal/pageSize + 1;

			return TotalPage;
		}

		/// <summary>
		/// 绑定顶/底栏导航的Web服务器控件
		/// </summary>
		public void BindTopNav()
		{
			
			CategoryDB CategoryDB=new CategoryDB();
			// The reader is closed only after DataBind, because the DataList reads rows from it
			// while binding.
			SqlDataReader nav=CategoryDB.GetCategoriesInBar();

			dlTopNav.DataSource=nav;
			dlTopNav.DataBind();
			nav.Close();
		}

		/// <summary>
		/// 根据大类名字和ID，返回导航超链接
		/// </summary>
		/// <param name="categoryID"></param>
		/// <param name="categoryName"></param>
		/// <param name="url"></param>
		/// <returns></returns>
		public string GetNavLink(string categoryID,string categoryName,string url)
		{
			// An empty or blank url falls back to the category list page for categoryID; url must
			// not be null.
			if(url.Trim()=="")
				url="List.aspx?CatID="+categoryID;
			return "<a href='" + url +"'>" + categoryName + "</a>";
		}
		/// <summary>
		/// 返回框架的CSS,如果没有定义，则用缺省的CSS
		/// </summary>
		/// <param name="cssMember"></param>
		/// <param name="defaultCss"></param>
		/// <returns></returns>
		public string GetFrameCss(string cssMember,string defaultCss)
		{
			// A blank or whitespace-only value selects the default CSS.
			if(cssMember.Trim()=="")
				return defaultCss;
			else
				return cssMember;
		}
		/// <summary>
		/// 返回框架带超链接的名称，如果存在图标，则显示图标，否则显示文字
		/// </summary>
		/// <param name="picMember"></param>
		/// <param name="title"></param>
		/// <returns></returns>
		public string GetTitlePic(string picMember, string title)
		{
			string titlePic;
			// A non-blank picture path gives an image with title as its alt text; otherwise title
			// is shown as plain text.
			if(picMember.Trim()!="")
				titlePic="<img src=" + picMember +" border=0 alt=" + title +">" ;
			else
				titlePic="<span class=tt>" + title + "</span>";

			return titlePic;
		}

		/// <summary>
		/// 绑定左边栏导航的Web服务器控件
		/// </summary>
		public void BindLeftNav()
		{
			
			CategoryDB CategoryDB=new CategoryDB();
			// The table is cleared after binding, because DataBind has already copied the rows
			// into the list's items.
			DataTable nav=CategoryDB.GetSortCategories(false,false,true,true,false);
			dlLeftNav.DataSource=nav.DefaultView;
			dlLeftNav.DataBind();
			nav.Clear();

		}

		/// <summary>
		/// 返回网站分类列表
		/// </summary>
		/// <returns></returns>
		public string GetNavList()
		{
			string t="";
			
			CategoryDB CategoryDB=new CategoryDB();
			// Builds one line per top-level category (parent 0): a bold link, " --- ", links to
			// its direct children, then a line break, so only two levels appear.
			SqlDataReader cat = CategoryDB.GetSubCategories(0);
			while(cat.Read())
			{
				t+="<a href='List.aspx?CatID="+ cat["CategoryID"].ToString() +"'><b>"+cat["Name"].ToString()+"</b></a> --- ";
				SqlDataReader scat = CategoryDB.GetSubCategories(int.Parse(cat["CategoryID"].ToString()));
				while(scat.Read())
				{
					t+="<a href='List.aspx?CatID="+ scat["CategoryID"].ToString() +"'>"+scat["Name"].ToString()+"</a> " ;
				}
				scat.Close();

				t+="<br>";
			}
			cat.Close();
			
			return t;
		}
		/// <summary>
		/// 内部函数，将特定格式的字符串转换为DataTable
		/// </summary>
		/// <param name="strFieldValues"></param>
		/// <returns></returns>
		public DataTable GetValuesTable(string strFieldValues)
		{
			DataTable values=new DataTable();
			ProductFieldDB pfdb=new ProductFieldDB();
			string strValues=strFieldValues;
			// Each comma item that parses as an integer becomes one row with that number in all
			// three columns; other items are skipped, so "3,x,5" gives rows for 3 and 5.
			string[] valuesArr=strValues.Split(',');
            values.Columns.Add(new DataColumn("FieldID",typeof(int)));
			values.Columns.Add(new DataColumn("FieldName",typeof(string)));
			values.Columns.Add(new DataColumn("FieldValue",typeof(string)));

            for (int i=0;i<valuesArr.Length;i++)
            {
				try
				{
					int fieldID=int.Parse(valuesArr[i].ToString());
                  DataRow dr=values.NewRow();
					dr[0]=fieldID;
					dr[1]=fieldID;
					dr[2]=fieldID;
					values.Rows.Add(dr);
				}
				catch{}
			}

			return values;
		}

		/// <summary>
		/// 返回默认货币符号
		/// </summary>
		/// <returns></returns>
		public string GetCurrency()
		{
			CurrencyDB cdb=new CurrencyDB();
			// Returns whatever CurrencyDB reports as the default currency sign, for markup to put
			// before prices.
			return cdb.GetDefaultCurrencySign();
		}

		/// <summary>
		/// 按最大宽高等比例计算图片的显示宽度或高度
		/// </summary>
		/// <param name="pic">upload目录下的图片文件名</param>
		/// <param name="type">1=返回宽度，其它=返回高度</param>
		/// <param name="width">最大宽度</param>
		/// <param name="height">最大高度</param>
		/// <returns></returns>
		public string GetStyle(string pic,int type,int width,int height)
		{
			// Scales to fit width first and then height, with integer division; an 800x600 image
			// in a 200x200 box becomes 200x150, and a 300x900 one becomes 200x600 and then 66x200.
			string strReturn="";
			int newHeight=height;
			int newWidth=width;
			try
			{
				string path="upload/";
				using(System.Drawing.Image img=System.Drawing.Image.FromFile(Server.MapPath(path)+pic))
				{
					int imgHeight=img.Height;
					int imgWidth=img.Width;
					if(imgWidth>width)
					{
						newHeight=imgHeight*width/imgWidth;
						newWidth=width;
					}
					else
					{
						newWidth=imgWidth;
						newHeight=imgHeight;
					}
					// This second check only runs its branch when the height still exceeds the
					// limit after the width step.
					if(newHeight>height)
					{
						newWidth=imgWidth*height/imgHeight;
						newHeight=height;
					}
				}
			}
			catch
			{
			}
			// If the file cannot be loaded, the catch leaves the maximum width and height, so the
			// requested dimension is returned unchanged.
			if(type==1)
				strReturn=newWidth.ToString();
			else
				strReturn=newHeight.ToString();
			return strReturn;
		}

		/// <summary>
		/// 根据商品id计算商品会员价所用的折扣率
		/// </summary>
		/// <param name="productID"></param>
		/// <returns></returns>
		public decimal getMemberPrice(string productID)
		{
			ProductDB pdb=new ProductDB();
			// productID must be numeric; the member discount applies only when the product allows
			// discounts and a member is logged in, and every other case returns MemberPrice
			// unchanged.
			ProductDetails pd=pdb.GetProductDetails(int.Parse(productID));
			if(pd.IsDiscount)
			{
				if(WebUtils.CurrentUser!=null)
				{
					int rate=100;
					// GroupId "0" means no group and a full 100 percent; otherwise the group's
					// Discount is a whole percentage, so a MemberPrice of 80 with Discount "90"
					// returns 72.
					if(WebUtils.CurrentUser.GroupId=="0")
						rate=100;
					else
					{
						MemberGroupDB mgdb=new MemberGroupDB();
						MemberGroupDetails mgd=mgdb.GetMemberGroupDetails(int.Parse(WebUtils.CurrentUser.GroupId));
						rate=int.Parse(mgd.Discount);
					}
					return pd.MemberPrice*rate/100;
				}
				else
					return pd.MemberPrice;
			}
			else
				return pd.MemberPrice;
		}
		/// <summary>
		/// 内部函数，用来将字符转换为SQL排序语句
		/// </summary>
		/// <param name="sort">排序字符 1=按重要性排序，2=按上架时间排序，3=按价格从低到高排序，4=按价格从高到低排序</param>
		/// <returns></returns>
		private string getSort(string sort)
		{
			string text;

			// Every clause starts with a space so it can be appended to the query; "5" and "7"
			// give the same AddTime ascending order, and any other value gives no ordering.
			switch(sort)
			{
				case "1":
					text=" Order By Sort DESC";
					break;
				case "2":
					text=" Order By AddTime DESC";
					break;
				case "3":
					text=" Order By MemberPrice ASC";
					break;
				case "4":
					text=" Order By MemberPrice DESC";
					break;
				case "5":
					text=" Order By AddTime ASC";
					break;
				case "6":
					text=" Order By SaleNum DESC, Sort DESC";
					break;
				case "7":
					text=" Order By AddTime ASC";
					break;
				default:
					text="";
					break;
			}
			return text;
		}
		/// <summary>
		/// 内部函数，用来生成显示方式，排序方式，页码，价格搜索等参数的URL
		/// </summary>
		/// <param name="type">1=页码,2=显示方式,3=排序方式</param>
		/// <param name="temp">类别参数字符串</param>
		/// <returns></returns>
		public string getUrl(int type,string temp)
		{
			// Carries keyword, price limits and cid over from the current URL; type 1 sets the
			// page to temp, type 2 sets display and resets the page to 1, and type 3 sets
			// OrderSort, so getUrl(1,"3") on ?keyword=tv&cid=4 gives
			// search.aspx?keyword=tv&cid=4&page=3.
			string url="/"+ConfigurationSettings.AppSettings["ShopFolder"]+"search.aspx";
			string param="";
			param+=Request.QueryString["keyword"]==null?"":"keyword="+Server.UrlEncode(Request.QueryString["keyword"])+"&";

			param+=Request.QueryString["lowprice"]==null?"":"lowprice="+Server.UrlEncode(Request.QueryString["lowprice"])+"&";
			param+=Request.QueryString["highprice"]==null?"":"highprice="+Server.UrlEncode(Request.QueryString["highprice"])+"&";

			param+=Request.QueryString["cid"]==null?"":"cid="+Server.UrlEncode(Request.QueryString["cid"])+"&";
			if(type==1 && temp!="")
				param+="page="+temp+"&";
			else
				if(type==2)
				param+="page=1&";
			else
				param+=Request.QueryString["page"]==null?"":"page="+Server.UrlEncode(Request.QueryString["page"])+"&";
			if(type==2 && temp!="")
				param+="display="+temp+"&";
			else
				param+=Request.QueryString["display"]==null?"":"display="+Server.UrlEncode(Request.QueryString["display"])+"&";
			if(type==3 && temp!="")
				param+="OrderSort="+temp;
			else
				param+=Request.QueryString["OrderSort"]==null?"":"OrderSort="+Server.UrlEncode(Request.QueryString["OrderSort"]);

			// Each parameter ends with "&" except OrderSort, so one trailing "&" is removed when
			// OrderSort is absent.
			if(param.Substring(param.Length-1,1)=="&")
				param=param.Remove(param.Length-1,1);

			url+=param==""?"":"?"+param;

			return url;

		}

		#region Web Form Designer generated code
		/// <summary>
		/// InitializeComponent must run before base.OnInit so that the Load and Click handlers are
		/// attached before those events fire.
		/// </summary>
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
			this.btnAdSearch.Click += new System.EventHandler(this.btnAdSearch_Click);
			this.btnScreening.Click += new System.EventHandler(this.btnScreening_Click);
            this.rptProductFields.ItemCreated += new System.Web.UI.WebControls.RepeaterItemEventHandler(this.rptProductFields_ItemCreated);

		}
		#endregion

		/// <summary>
		/// Only the keyword is URL-encoded; the redirect starts a fresh GET, so Page_Load binds the
		/// extended fields for the newly chosen cid.
		/// </summary>
		private void btnAdSearch_Click(object sender, System.EventArgs e)
		{
			string keyWord = Server.UrlEncode(Request.Form["keyword"].ToString().Trim());
			string lowPrice= Request.Form["lowprice"];
			string highPrice=Request.Form["highprice"];
			string cid = Request.Form["cid"];
			Response.Redirect("/"+ConfigurationSettings.AppSettings["ShopFolder"]+"Search.aspx?keyword=" + keyWord + "&cid=" +cid+"&highprice="+highPrice+"&lowprice="+lowPrice);
		}

		/// <summary>
		/// Keeps keyword, prices and cid from the current URL, takes the brand from the posted
		/// form, and adds the posted extended-field values as query parameters.
		/// </summary>
		private void btnScreening_Click(object sender, System.EventArgs e)
		{

			string bid=Request.Form["bid"];
			string kword=Request.QueryString["keyword"]==null? "" : Request.QueryString["keyword"].ToString();
			string lowprice=Request.QueryString["lowprice"]==null? "" : Request.QueryString["lowprice"].ToString();
			string highprice=Request.QueryString["highprice"]==null? "" : Request.QueryString["highprice"].ToString();
			string cid=Request.QueryString["cid"]==null? "0" : Request.QueryString["cid"].ToString();

			string fieldID="";
			if(cid!="0")
			{
				ProductFieldDB pfdb = new ProductFieldDB();
				SqlDataReader pf=pfdb.GetProductFieldsForAdvSearch(int.Parse(cid));
				while(pf.Read())
				{
					// A single-choice value is copied as posted; for multi-choice fields each
					// comma-separated value becomes its own repeated key.
					if(pf.GetValue(4).ToString()=="0")
					{
						if(Request.Form["fieldID"+pf.GetInt32(0).ToString()]!=null)
							if(Request.Form["fieldID"+pf.GetInt32(0).ToString()]!="")
								fieldID+="&fieldID"+pf.GetInt32(0).ToString()+"="+Request.Form["fieldID"+pf.GetInt32(0).ToString()].ToString();
					}
					else
					{
						if(Request.Form["fieldID"+pf.GetInt32(0).ToString()]!=null)
							if(Request.Form["fieldID"+pf.GetInt32(0).ToString()]!="")
							{
								string strFieldTag=Request.Form["fieldID"+pf.GetInt32(0).ToString()];
								string[] strValues=strFieldTag.Split(',');
								if(strValues.Length>0)
								{
									// Posted fieldID7=Red,Blue becomes
									// "&fieldID7=Red&fieldID7=Blue", which BindProductList reads
									// back from QueryString as "Red,Blue".
									for(int k=0;k<strValues.Length;k++)
									{	fieldID+="&fieldID"+pf.GetInt32(0).ToString()+"="+ strValues[k].Trim() ;
									}
								}
							}

					}
				}
				pf.Close();
			}
			Response.Redirect("/"+ConfigurationSettings.AppSettings["ShopFolder"]+"Search.aspx?keyword=" + kword + "&cid=" +cid+"&bid="+bid+"&highprice="+highprice+"&lowprice="+lowprice+fieldID);
		}

        /// <summary>
        /// Attached in InitializeComponent but has an empty body, so created repeater items get no
        /// extra handling.
        /// </summary>
        private void rptProductFields_ItemCreated(object sender, System.Web.UI.WebControls.RepeaterItemEventArgs e)
        {
        }

	}
}
