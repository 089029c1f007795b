/*
 * Renders the product list page for a category or brand, plus the page's side helpers. Page_Load
 * loads the system config into the shared config field, sets output caching tied to a cache file,
 * loads the requested category and turns the ad literal on or off. The public helpers return HTML
 * fragments or bind the DataLists, and they read config, so they rely on Page_Load having run
 * first. The query-string values CatID, BrandID, Page, OrderSort and display drive every helper,
 * and getUrl rebuilds them so pager and sort links keep the current filters.
 */
namespace MeltaRo.WebUI
{
	using System;
	using System.Data;
	using System.Drawing;
	using System.Web;
	using MeltaRo.Utility;
	using System.Configuration;
	using System.Data.SqlClient;
	using System.Runtime.CompilerServices;
	using System.Web.UI.HtmlControls;
	using System.Web.SessionState;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.WebControls.WebParts;
	
	public class List : Page
	{
		/// <summary>
		/// Replaced in Page_Load by the stored system configuration; an empty html value makes the
		/// helpers build .aspx links, otherwise static links with that extension.
		/// </summary>
		public ConfigDetails config = new ConfigDetails();

		public CategoryDetails category = new CategoryDetails();

		/// <summary>
		/// Set only on a first (non-postback) request whose CatID names an existing category.
		/// </summary>
		public string categoryname = "";

		protected DataList dlNavList;

		protected DataList dlSubCatList;

		protected DataList dlProducts;

		protected HyperLink hplPrev;

		protected Label lbPage;

		protected HyperLink hplNext;

		protected Label lblTotalPage;
		protected Label lblPagerInfo;

		protected Label lblCurrentPage;

		protected Literal ltrAD;

		protected HtmlForm Form1;

		protected TextBox txtGOPage;

		protected Button btnGo;
		protected Panel plPage;

		protected Panel plNoProduct;

		private void Page_Load(object sender, EventArgs e)
		{
			ConfigDB configDb = new ConfigDB();
			this.config = configDb.GetSystemConfig();
			if (this.config.UseCache)
			{
				// A file dependency on allpages.txt under the configured cache folder evicts the
				// cached page when that file changes; forward slashes are turned into backslashes
				// to give a Windows path.
				string str = AppDomain.CurrentDomain.BaseDirectory + ConfigurationSettings.AppSettings["CachePath"] + "allpages.txt";
				base.Response.AddFileDependency(str.Replace("/", "\\"));
				// Cached output expires CacheTime seconds from now, and SetValidUntilExpires keeps
				// it until then even if the client sends cache-control headers.
				base.Response.Cache.SetExpires(DateTime.Now.AddSeconds((double)this.config.CacheTime));
				base.Response.Cache.SetCacheability(HttpCacheability.Public);
				base.Response.Cache.SetValidUntilExpires(true);
			}
			if (!base.IsPostBack)
			{
				if (base.Request.QueryString["CatID"] != null && base.Request.QueryString["CatID"] != "")
				{
					int i = 0;
					if (base.Request.QueryString["CatID"] != null)
					{
						i = int.Parse(base.Request.QueryString["CatID"]);
						CategoryDB categoryDB = new CategoryDB();
						this.category = categoryDB.GetCategoryDetails(i);
						// A category with no Name is treated as missing: a message linking to the
						// shop's default page is written and Response.End stops the request, so
						// the next line runs only for existing categories.
						if (this.category.Name == null)
						{
							base.Response.Write("对不起，该分类不存在或已经被删除！<a href=\"/" + ConfigurationSettings.AppSettings["ShopFolder"] + "default.aspx\">点击这里返回首页</a>");
							base.Response.End();
						}
						this.categoryname = this.category.Name;
					}
				}
	
				// The license check uses the full request URL; when it fails, the literal gets a
				// script tag carrying the ad type, the URL-encoded template folder, the page name
				// and the current URL.
				LicxDetails licxDetails = configDb.ValidateLicense(base.Request.Url.ToString());
				if (!licxDetails.Licensed)
				{
					this.ltrAD.Visible = true;
					ConfigDB configDB1 = new ConfigDB();
					int adType = configDB1.GetMeltaRoADType();
					string templateFolder = configDB1.GetTemplateFolder();
					this.ltrAD.Text = "<script src=\"http://ads.example/MeltaRoAD.aspx?t=" + adType + "&tf=" + base.Server.UrlEncode(templateFolder) + "&p=list&u=" + base.Request.Url + "\" type=\"text/javascript\"></script>";
				}
				else
				{
                    this.ltrAD.Visible = false;
				}
			}
		}

		public string GetResourceString(string str)
		{
            return WebUtils.GetString(str);
		      	
		}

		/// <summary>
		/// Returns a link to AliPay.aspx for the product, using the configured button image, or an
		/// empty string when AliPay is switched off.
		/// </summary>
		public string GetAliPayButton(string pid)
		{
			if (this.config.AliPayOpen)
			{
				return "<a href='/" + ConfigurationSettings.AppSettings["ShopFolder"] + "AliPay.aspx?Pid=" + pid + "' target=_blank><img src='/" + ConfigurationSettings.AppSettings["ShopFolder"] + "upload/alipay_buttons/" + this.config.AliPayButtonImage + "' border=0></a>";
			}
			return "";
		}


		/// <summary>
		/// The listed category starts as the brand's first category when BrandID is given; a
		/// non-empty, non-zero CatID overrides it, and with neither the id stays 0. If that
		/// category has no children, its parent's children are bound instead, so a leaf category
		/// still shows its siblings.
		/// </summary>
		public void BindSubCatList()
		{
			int i = 0;
			if (base.Request.QueryString["BrandID"] != null)
			{
				i = (new CatProductDB()).GetFirstBrandCategoryID(int.Parse(base.Request.QueryString["BrandID"].ToString()));
			}
			if (base.Request.QueryString["CatID"] != null && base.Request.QueryString["CatID"] != "0" && base.Request.QueryString["CatID"] != "")
			{
				i = int.Parse(base.Request.QueryString["CatID"].Trim());
			}
			CategoryDB categoryDB = new CategoryDB();
			SqlDataReader subCategories = categoryDB.GetSubCategories(i);
			if (subCategories.HasRows)
			{
				this.dlSubCatList.DataSource = subCategories;
				this.dlSubCatList.DataBind();
			}
			else
			{
				i = categoryDB.GetCategoryDetails(i).ParentID;
				SqlDataReader subCategories1 = categoryDB.GetSubCategories(i);
				if (subCategories1.HasRows)
				{
					this.dlSubCatList.DataSource = subCategories1;
					this.dlSubCatList.DataBind();
				}
				// Each reader is closed only after DataBind has read it through.
				subCategories1.Close();
			}
			subCategories.Close();
		}


		/// <summary>
		/// Builds the breadcrumb, starting with a Home link whose target depends on whether static
		/// pages are used.
		/// </summary>
		public string GetCurrentPosition()
		{
			string str = "";
			if (this.config.html == "")
			{
				str = "<a href=\"/" + ConfigurationSettings.AppSettings["ShopFolder"] + "Default.aspx\">" + this.GetResourceString("Home") + "</a>";
			}
			else
			{
				str = string.Concat(new string[] { "<a href=\"/", ConfigurationSettings.AppSettings["ShopFolder"], "index.", this.config.html, "\">", this.GetResourceString("Home"), "</a>" });
			}
			try
			{
				int num = 0;
				if (base.Request.QueryString["CatID"] != null)
				{
					// A bad CatID or failed lookup is swallowed here, leaving the breadcrumb as
					// far as it was built.
					try
					{
						num = int.Parse(base.Request.QueryString["CatID"].Trim());
						CategoryDB categoryDB = new CategoryDB();
						// ParentPath is a comma-separated chain whose first element is skipped;
						// e.g. ParentPath "0,3,7" for CatID 12 yields links for 3 and 7, and the
						// block below then appends 12.
						string[] strArrays = categoryDB.GetCategoryDetails(num).ParentPath.Split(new char[] { ',' });
						for (int i = 1; i < (int)strArrays.Length; i++)
						{
							if (this.config.html == "")
							{
								str = string.Concat(new string[] { str, " > <a href=\"/", ConfigurationSettings.AppSettings["ShopFolder"], "List.aspx?CatID=", strArrays[i], "\">", categoryDB.GetCategoryNameFromID(int.Parse(strArrays[i])), "</a>" });
							}
							else
							{
								str = string.Concat(new string[] { str, " > <a href=\"/", ConfigurationSettings.AppSettings["ShopFolder"], "Categories/Category_", strArrays[i], ".", this.config.html, "\">", categoryDB.GetCategoryNameFromID(int.Parse(strArrays[i])), "</a>" });
							}
						}
						if (this.config.html == "")
						{
							str = string.Concat(new string[] { str, " > <a href=\"/", ConfigurationSettings.AppSettings["ShopFolder"], "List.aspx?CatID=", num.ToString(), "\">", categoryDB.GetCategoryNameFromID(num), "</a>" });
						}
						else
						{
							str = string.Concat(new string[] { str, " > <a href=\"/", ConfigurationSettings.AppSettings["ShopFolder"], "Categories/Category_", num.ToString(), ".", this.config.html, "\">", categoryDB.GetCategoryNameFromID(num), "</a>" });
						}
					}
					catch
					{
					}
				}
				// For a brand, the breadcrumb follows the brand's first category's path, then adds
				// that category and the brand name as plain text.
				if (base.Request.QueryString["BrandID"] != null)
				{
					int num1 = (new CatProductDB()).GetFirstBrandCategoryID(int.Parse(base.Request.QueryString["BrandID"].Trim()));
					CategoryDB categoryDB1 = new CategoryDB();
					string[] strArrays1 = categoryDB1.GetCategoryDetails(num1).ParentPath.Split(new char[] { ',' });
					for (int j = 1; j < (int)strArrays1.Length; j++)
					{
						if (this.config.html == "")
						{
							str = string.Concat(new string[] { str, " > <a href=\"/", ConfigurationSettings.AppSettings["ShopFolder"], "List.aspx?CatID=", strArrays1[j], "\">", categoryDB1.GetCategoryNameFromID(int.Parse(strArrays1[j])), "</a>" });
						}
						else
						{
							str = string.Concat(new string[] { str, " > <a href=\"/", ConfigurationSettings.AppSettings["ShopFolder"], "Categories/Category_", strArrays1[j], ".", this.config.html, "\">", categoryDB1.GetCategoryNameFromID(int.Parse(strArrays1[j])), "</a>" });
						}
					}
					if (this.config.html == "")
					{
						// An object array is used here because num1 is an int and goes in
						// unconverted.
						object obj = str;
						object[] objArray = new object[] { obj, " > <a href=\"/", ConfigurationSettings.AppSettings["ShopFolder"], "List.aspx?CatID=", num1, "\">", categoryDB1.GetCategoryNameFromID(num1), "</a>" };
						str = string.Concat(objArray);
					}
					else
					{
						object obj1 = str;
						object[] objArray1 = new object[] { obj1, " > <a href=\"/", ConfigurationSettings.AppSettings["ShopFolder"], "Categories/Category_", num1, ".", this.config.html, "\">", categoryDB1.GetCategoryNameFromID(num1), "</a>" };
						str = string.Concat(objArray1);
					}
					str = string.Concat(str, " > ", (new BrandDB()).GetBrandName(int.Parse(base.Request.QueryString["BrandID"].Trim())));
				}
			}
			catch
			{
			}
			return str;
		}


		/// <summary>
		/// Binds one page of products into the DataList whose ID is dID, with count rows per page,
		/// and fills the pager and range labels.
		/// </summary>
		public void BindProductList(string dID, int count)
		{
			int i = count;
			int num = 0;
			string empty = "0 - 0";
			int num1 = 1;
			string str = "0";
			// A missing, empty, "0" or unparsable Page value means page 1.
			if (base.Request.QueryString["Page"] != null && base.Request.QueryString["Page"] != "" && base.Request.QueryString["Page"] != "0")
			{
				try
				{
					num1 = int.Parse(base.Request.QueryString["Page"].Trim());
				}
				catch
				{
					num1 = 1;
				}
			}
			// CatID "0" counts as absent, leaving num at 0; BrandID defaults to "0".
			if (base.Request.QueryString["CatID"] != null && base.Request.QueryString["CatID"] != "0" && base.Request.QueryString["CatID"] != "")
			{
				num = int.Parse(base.Request.QueryString["CatID"].Trim());
			}
			if (base.Request.QueryString["BrandID"] != null && base.Request.QueryString["BrandID"] != "")
			{
				str = base.Request.QueryString["BrandID"];
			}
			ProductDB productDB = new ProductDB();
			int num2 = 0;
			// getSort turns OrderSort (default "1") into an ORDER BY clause; the total number of
			// matching products comes back in num2.
			DataTable categoryProductsTable = productDB.GetCategoryProductsTable(num, num1, i, this.getSort((base.Request.QueryString["OrderSort"] != null && base.Request.QueryString["OrderSort"] != "" ? base.Request.QueryString["OrderSort"].ToString() : "1")), out num2, str);
			int num3 = this.GetTotalPage(num2, i);
			// With no matching products at all, the pager panel is hidden and the no-product panel
			// shown.
			if (num2 != 0)
			{
				DataList dataList = (DataList)this.FindControl(dID);
				if ((int)categoryProductsTable.Rows.Count != 0)
				{
					// A page number past the last page writes an error message and a redirect to
					// the plain list page (List.aspx, or List.html for static pages).
					if (num1 > num3)
					{
						base.Response.Write(WebUtils.ShowMsg(this.GetResourceString("InputError")));
						if (this.config.html == "")
						{
							base.Response.Write(WebUtils.Redirect(string.Concat("/", ConfigurationSettings.AppSettings["ShopFolder"], "List.aspx")));
						}
						else
						{
							base.Response.Write(WebUtils.Redirect(string.Concat("/", ConfigurationSettings.AppSettings["ShopFolder"], "List.html")));
						}
					}
					// CurrentPageIndex is left at 0, so at most count rows from the start of the
					// returned table are shown.
					PagedDataSource pagedDataSource = new PagedDataSource()
					{
						DataSource = categoryProductsTable.DefaultView,
						AllowPaging = true,
						PageSize = i
					};
					if ((int)categoryProductsTable.Rows.Count != 0)
					{
						// Range text, e.g. count 20 and 45 products: page 2 gives 40 < 45 so "21 -
						// 40"; page 3 gives 60 ≥ 45 so "41 - 45".
						empty = (!(num1 * i < num2) ? string.Concat(((num1 - 1) * i + 1).ToString(), " - ", num2) : ((num1 - 1) * i + 1).ToString() + " - " + (num1 * i).ToString());
					}
					string str2 = "";
					// The current page is bold; from page 3 on, links cover pages num1-2 to num1+2
					// (page 6 of 10 shows 4 5 [6] 7 8), otherwise pages 1 to 5.
					for (int j = 0; j < num3; j++)
					{
						if (j + 1 == num1)
						{
							str2 = str2 + "<b>" + (j + 1).ToString() + "</b>  ";
						}
						else if (num1 >= 3)
						{
							if (j > num1 - 4 && j < num1 + 2)
							{
								str2 = string.Concat(str2, "<a href='", this.getUrl(1, (j + 1).ToString()), "'>", (j + 1).ToString(), "</a>  ");
							}
						}
						else if (j < 5)
						{
							str2 = string.Concat(str2, "<a href='", this.getUrl(1, (j + 1).ToString()), "'>", (j + 1).ToString(), "</a>  ");
						}
					}
					this.lbPage.Text = str2;
					dataList.DataSource = pagedDataSource;
					dataList.DataBind();
				}
				else
				{
					// If the total is non-zero but no rows came back, the empty table is bound and
					// the pager shows just page 1.
					dataList.DataSource = categoryProductsTable;
					dataList.DataBind();
					this.lbPage.Text = "<b>1</b> ";
				}
				Label label = this.lblPagerInfo;
				string productPagerFormat = this.GetResourceString("ProductPagerFormat");
				// ProductPagerFormat receives {0} current page span, {1} total pages span, {2} the
				// range text and {3} the product total.
				object[] objArray = new object[] { string.Concat("<span id=\"curpage\">", num1, "</span>"), string.Concat("<span id=\"totalpage\">", num3, "</span>"), empty, num2.ToString() };
				label.Text = string.Format(productPagerFormat, objArray);
				return;
			}
			this.plPage.Visible = false;
			this.plNoProduct.Visible = true;
		}

		/// <summary>
		/// Ceiling division of count by page size: 45 items at 20 per page give 3, 40 give 2, 0
		/// gives 0.
		/// </summary>
		private int GetTotalPage(int count, int page)
		{
			int num;
			int num1 = count;
			if (num1 % page != 0)
			{
				num = num1 / page + 1;
			}
			else
			{
				num = num1 / page;
			}
			return num;
		}


		/// <summary>
		/// Item count in the visitor's current shopping cart, as text.
		/// </summary>
		public string GetTotalQuantity()
		{
			ShoppingCartDB shoppingCartDB = new ShoppingCartDB();
			return shoppingCartDB.GetTotalQuantity(shoppingCartDB.GetShoppingCartId()).ToString();
		}

		/// <summary>
		/// Cart total price formatted with two decimal places.
		/// </summary>
		public string GetTotal()
		{
			ShoppingCartDB shoppingCartDB = new ShoppingCartDB();
			return string.Format("{0:f2}", shoppingCartDB.GetTotalPrice(shoppingCartDB.GetShoppingCartId()));
		}


		/// <summary>
		/// Lists every top-level category (parent id 0) in bold, followed by its child categories,
		/// one line per top-level category.
		/// </summary>
		public string GetNavList()
		{
			string str = "";
			CategoryDB categoryDB = new CategoryDB();
			SqlDataReader subCategories = categoryDB.GetSubCategories(0);
			while (subCategories.Read())
			{
				str = string.Concat(new string[] { str, "<a href='List.aspx?CatID=", subCategories["CategoryID"].ToString(), "'><b>", subCategories["Name"].ToString(), "</b></a> --- " });
				SqlDataReader sqlDataReader = categoryDB.GetSubCategories(int.Parse(subCategories["CategoryID"].ToString()));
				while (sqlDataReader.Read())
				{
					str = string.Concat(new string[] { str, "<a href='List.aspx?CatID=", sqlDataReader["CategoryID"].ToString(), "'>", sqlDataReader["Name"].ToString(), "</a> " });
				}
				sqlDataReader.Close();
				str = string.Concat(str, "<br>");
			}
			subCategories.Close();
			return str;
		}

		/// <summary>
		/// Lists the newest topNumber articles of a category, each with the given icon; titles
		/// longer than titleNumber are cut to that length plus "...", e.g. a 14-character title
		/// with titleNumber 10 keeps 10 characters, while the full title stays in the title
		/// attribute.
		/// </summary>
		public string GetNews(int categoryID, int topNumber, string picUrl, int titleNumber)
		{
			string str = "";
			SqlDataReader news = (new ArticleDB()).GetNews(categoryID, topNumber);
			while (news.Read())
			{
				str = string.Concat(new string[] { str, " <img src='", picUrl, "' border=0><a href='NewsDetail.aspx?nid=", news["ArticleID"].ToString(), "' title='", news["Title"].ToString(), "'>", (news["Title"].ToString().Length > titleNumber ? news["Title"].ToString().Remove(titleNumber, news["Title"].ToString().Length - titleNumber) + "..." : news["Title"].ToString()), "</a><br>" });
			}
			news.Close();
			return str;
		}


		public string GetCurrency()
		{
			return (new CurrencyDB()).GetDefaultCurrencySign();
		}

		/// <summary>
		/// Fits an image under upload/ into a width×height box keeping its aspect ratio, returning
		/// the width when type is 1, otherwise the height. E.g. 400×300 in 200×200 gives 200×150;
		/// 100×400 gives 50×200. If the image cannot be loaded, the box size is returned unchanged.
		/// </summary>
		public string GetStyle(string pic, int type, int width, int height)
		{
			string str = "";
			int num = height;
			int num1 = width;
			try
			{
				string str1 = "upload/";
				System.Drawing.Image image = System.Drawing.Image.FromFile(base.Server.MapPath(str1) + pic);
				int height1 = image.Height;
				int width1 = image.Width;
				// The image is disposed as soon as its size is read, so the file is not held open.
				image.Dispose();
				if (width1 <= width)
				{
					num1 = width1;
					num = height1;
				}
				else
				{
					num = height1 * width / width1;
					num1 = width;
				}
				if (num > height)
				{
					num1 = width1 * height / height1;
					num = height;
				}
			}
			catch
			{
			}
			if (type != 1)
			{
				str = num.ToString();
			}
			else
			{
				str = num1.ToString();
			}
			return str;
		}

		/// <summary>
		/// Member price for the product: the plain MemberPrice when the product has no discount or
		/// nobody is logged in, otherwise scaled by the user's group Discount percentage (group "0"
		/// means 100). E.g. Discount 80 on 50.00 gives 40.00.
		/// </summary>
		public decimal getMemberPrice(string productID)
		{
			
            ProductDB productDB = new ProductDB();
			ProductDetails productDetail = productDB.GetProductDetails(int.Parse(productID));
			if (!productDetail.IsDiscount)
			{
				return productDetail.MemberPrice;
			}
			if (WebUtils.CurrentUser == null)
			{
				return productDetail.MemberPrice;
			}
			int num = 100;
			if (WebUtils.CurrentUser.GroupId == "0")
			{
				num = 100;
			}
			else
			{
				MemberGroupDetails memberGroupDetail = (new MemberGroupDB()).GetMemberGroupDetails(int.Parse(WebUtils.CurrentUser.GroupId));
				num = int.Parse(memberGroupDetail.Discount);
			}
			return productDetail.MemberPrice * num / 100;
		}

		/// <summary>
		/// Hooks Page_Load to the Load event before the base page initialises.
		/// </summary>
		protected override void OnInit(EventArgs e)
		{
			this.InitializeComponent();
			base.OnInit(e);
		}

		private void InitializeComponent()
		{
			base.Load += new EventHandler(this.Page_Load);
		}
		
		/// <summary>
		/// Maps OrderSort codes 1 to 7 to ORDER BY clauses on Sort, AddTime, MemberPrice or
		/// SaleNum; any other code gives an empty string.
		/// </summary>
		private string getSort(string sort)
		{
			string str = "";
			string str1 = sort;
			if (str1 != null)
			{
				if (str1 != "1")
				{
					if (str1 != "2")
					{
						if (str1 == "3")
						{
							str = " Order By MemberPrice ASC";
						}
						else if (str1 == "4")
						{
							str = " Order By MemberPrice DESC";
						}
						else if (str1 == "5")
						{
							str = " Order By AddTime ASC";
						}
						else if (str1 == "6")
						{
							str = " Order By SaleNum DESC, Sort DESC";
						}
						else if (str1 == "7")
						{
							str = " Order By AddTime ASC";
						}
						else
						{
							str = "";
						}
					}
					else
					{
						str = " Order By AddTime DESC";
					}
				}
				else
				{
					str = " Order By Sort DESC";
				}
			}
			return str;
		}

		/// <summary>
		/// Rebuilds the List.aspx URL from the current CatID, BrandID, page, display and OrderSort
		/// values. A non-empty temp replaces page when type is 1, display when type is 2 and
		/// OrderSort when type is 3. Type 2 always resets page to 1. E.g. CatID=5, type 1, temp "3"
		/// gives List.aspx?CatID=5&amp;page=3.
		/// </summary>
		public string getUrl(int type, string temp)
		{
			string str = "/" + ConfigurationSettings.AppSettings["ShopFolder"] + "List.aspx";
			string str1 = "";
			str1 = str1 + (base.Request.QueryString["CatID"] == null ? "" : "CatID=" + base.Server.UrlEncode(base.Request.QueryString["CatID"]) + "&");
			str1 = str1 + (base.Request.QueryString["BrandID"] == null ? "" : "BrandID=" + base.Server.UrlEncode(base.Request.QueryString["BrandID"]) + "&");
			if (type != 1 || !(temp != ""))
			{
				if (type == 2)
				{
					str1 = str1 + "page=1&";
				}
				else
				{
					str1 = str1 + (base.Request.QueryString["page"] == null ? "" : "page=" + base.Server.UrlEncode(base.Request.QueryString["page"]) + "&");
				}
			}
			else
			{
				str1 = str1 + "page=" + base.Server.UrlEncode(temp) + "&";
			}
			if (type != 2 || !(temp != ""))
			{
				str1 = str1 + (base.Request.QueryString["display"] == null ? "" : "display=" + base.Server.UrlEncode(base.Request.QueryString["display"]) + "&");
			}
			else
			{
				str1 = str1 + "display=" + base.Server.UrlEncode(temp) + "&";
			}
			if (type != 3 || !(temp != ""))
			{
				str1 = str1 + (base.Request.QueryString["OrderSort"] == null ? "" : "OrderSort=" + base.Server.UrlEncode(base.Request.QueryString["OrderSort"]));
			}
			else
			{
				str1 = str1 + "OrderSort=" + base.Server.UrlEncode(temp);
			}
			// Drops the trailing "&" left after the last parameter appended before it.
			if (str1.Substring(str1.Length - 1, 1) == "&")
			{
				str1 = str1.Remove(str1.Length - 1, 1);
			}
			str = str + (str1 == "" ? "" : "?" + str1);
			return str;
		}
	}
}
