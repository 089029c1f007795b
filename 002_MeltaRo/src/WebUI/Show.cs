/*
 * Renders the storefront product detail page and supplies helper methods that its markup calls
 * during rendering. When caching is on, Page_Load first makes the response depend on two marker
 * files, so that changing either file invalidates the cached page. It then loads the product named
 * by the PID query value and binds the custom fields, reviews and choice repeaters. It also counts
 * one hit per browser per day and updates the recently viewed cookie. The public fields config and
 * product are set in Page_Load, and the template helpers called later read them.
 */
namespace MeltaRo.WebUI
{
using System;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using System.Data;
using System.Configuration;
using System.IO;
using System.Web;
using System.Web.UI;
using Discuz.Forum;
using MeltaRo.Utility;

	public class Show : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.DataList dlTopNav;
		protected System.Web.UI.WebControls.DataList dlLeftNav;
		protected System.Web.UI.WebControls.Repeater rptReviews;
		protected System.Web.UI.WebControls.Repeater rptCuetomFields;
		protected System.Web.UI.WebControls.Repeater rptProductFields;
		protected System.Web.UI.WebControls.Repeater rptRelatedProducts;
		protected System.Web.UI.WebControls.Repeater customChoice;
		/// <summary>
		/// Default instances, replaced in Page_Load; the markup reads both fields through the
		/// public helpers.
		/// </summary>
		public MeltaRo.Utility.ConfigDetails config=new MeltaRo.Utility.ConfigDetails(); 
		public MeltaRo.Utility.ProductDetails product=new MeltaRo.Utility.ProductDetails();
		private void Page_Load(object sender, System.EventArgs e)
		{
      
			ConfigDB configDB=new ConfigDB();
			config = configDB.GetSystemConfig();
            	
			if(config.UseCache)
			{
				
			// allpages.txt is the site-wide dependency file, so rewriting it invalidates every
			// cached product page at once.
			string strFile=AppDomain.CurrentDomain.BaseDirectory+System.Configuration.ConfigurationSettings.AppSettings["CachePath"]+"allpages.txt";//缓存依赖文件
			String strFileTory = AppDomain.CurrentDomain.BaseDirectory+System.Configuration.ConfigurationSettings.AppSettings["CachePath"]+"Product_" + Int32.Parse(Request.QueryString["PID"].Trim()).ToString()+ ".txt";
		
				// The per-product marker must exist before it is registered as a dependency, so a
				// missing file is created with the current time as its content.
				if (!System.IO.File.Exists(strFileTory))
				{
					FileStream fs;
					BinaryWriter m_streamWriter;
					fs = new FileStream(strFileTory, FileMode.OpenOrCreate, FileAccess.Write);
					m_streamWriter = new BinaryWriter(fs);           
					m_streamWriter.Write(DateTime.Now.ToString());    
					m_streamWriter.Close();
					fs.Close();
				}	
				// Forward slashes from the configured path become backslashes so the dependency
				// paths are Windows file paths.
				Response.AddFileDependency(strFile.Replace("/","\\"));
				Response.AddFileDependency(strFileTory.Replace("/","\\"));
				Response.Cache.SetExpires(System.DateTime.Now.AddSeconds(config.CacheTime)); //设置过期时间
				Response.Cache.SetCacheability(HttpCacheability.Public);
				// With this set, client cache-control headers cannot expire the server copy before
				// CacheTime seconds have passed.
				Response.Cache.SetValidUntilExpires(true);
			}

			if (!IsPostBack)
			{
				// When the license check fails, the ad literal is shown with a script tag built
				// from the ad type, the template folder and the page URL; otherwise it is hidden.
				MeltaRo.Utility.LicxDetails licxDetails=configDB.ValidateLicense(Request.Url.ToString());

				if(!licxDetails.Licensed) 
				{
					ltrAD.Visible=true;
					ConfigDB adConfigDB=new ConfigDB();
					int meltaRoADType=adConfigDB.GetMeltaRoADType();
					string templateFolder=adConfigDB.GetTemplateFolder();
					ltrAD.Text="<script src=\"http://ads.shopvendor.example/ShopAD.aspx?t="+meltaRoADType+"&tf="+Server.UrlEncode(templateFolder)+"&p=show&u="+Request.Url+"\" type=\"text/javascript\"></script>";
				}
				else
				ltrAD.Visible=false;

				if(Request.QueryString["PID"] !=null)
				{  
					ProductDB products=new ProductDB();
					
					product =products.GetProductDetails(Int32.Parse(Request.QueryString["PID"].Trim()));

					// A null Name means no product was found; Response.End stops the page after
					// the message and link are written.
					if(product.Name==null)
					{
						Response.Write("对不起，该商品不存在或已经被删除！<a href=\"/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "default.aspx\">点击这里返回首页</a>");
						Response.End();
					}
					CategoryDB categoryDB=new CategoryDB();
					CatProductDB catProductDB=new CatProductDB();
						// A status of -1 or a product not for sale writes a message and a redirect
						// script. The target is Default.aspx when config.html is empty, and
						// Index.html otherwise.
						if (product.Status==-1 || !product.IsForSale)
					{
						Response.Write(WebUtils.ShowMsg(GetResourceString("ProductNotExist")));
						if(config.html=="")
							Response.Write(WebUtils.Redirect("/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "Default.aspx"));
						else
							Response.Write(WebUtils.Redirect("/"+ System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"]+"Index.html"));
					}

					BindCustomFields(product.ProductID);
					BindReviews(product.ProductID);

					//记录点击数
					if(Request.Cookies["ViewProduct" + Request.QueryString["PID"]]==null)
					{
						// The one-day ViewProduct<PID> cookie limits hit counting to one per
						// browser per product per day.
						HttpCookie cookieViewProduct=new HttpCookie("ViewProduct"+Request.QueryString["PID"]);
						cookieViewProduct.Expires = DateTime.Now.AddDays(1);
						cookieViewProduct.Value = Request.QueryString["PID"];
						Response.Cookies.Add(cookieViewProduct);
						products.UpdateProductHits(Int32.Parse(Request.QueryString["PID"]),1);
					}
					// Any failure to bind, such as a missing table, is swallowed and leaves the
					// repeater empty; the same holds for the choice repeater below.
					try{
						rptProductFields.DataSource=product.CustomFieldValues.DefaultView;
						rptProductFields.DataBind();
					}catch{}

          try
          {
						customChoice.DataSource=product.CustomChoice.DefaultView;
						customChoice.DataBind();
          }
          catch
          {}
					//cookie获取最近浏览的产品
					HttpCookie cookieUserNewlyViewProduct=new HttpCookie("UserNewlyViewProducts");
					cookieUserNewlyViewProduct.Expires=DateTime.Now.AddYears(1);
					// The cookie holds entries "pid,time" joined by '|'. Entries that contain the
					// current id are dropped and the current id is appended last, so for
					// "5,T1|7,T2" a visit to 5 gives "7,T2|5,T3".
					string searchProductId=Request.QueryString["PID"].ToString();
					if(Request.Cookies["UserNewlyViewProducts"]!=null)
					{
						string str=Request.Cookies["UserNewlyViewProducts"].Value.ToString();
						string[] strs=str.Split('|');
						for(int i=0;i<strs.Length;i++)
						{
							int event_i=strs[i].IndexOf(searchProductId+",");
							if(-1 ==event_i)
								cookieUserNewlyViewProduct.Value=cookieUserNewlyViewProduct.Value+strs[i]+"|";
						}
					}
					cookieUserNewlyViewProduct.Value=cookieUserNewlyViewProduct.Value+searchProductId+","+System.DateTime.Now.ToString("s")+"|";
					// Removes the trailing '|' that the last append always leaves.
					cookieUserNewlyViewProduct.Value=cookieUserNewlyViewProduct.Value.Remove(cookieUserNewlyViewProduct.Value.Length-1,1);
					Response.Cookies.Add(cookieUserNewlyViewProduct);

				}
			
			}
		}

		/// <summary>
		/// Builds the input for choice row i: column 0 is its id, column 1 its label, and column 2
		/// its comma-separated values. Each submitted value has the form "label：value", and a
		/// hidden C_custom_&lt;id&gt; span always carries the first value. Without images the
		/// method emits a select; with images it emits clickable thumbnails plus a hidden input.
		/// </summary>
		public string GetCustomChoice(int i,int fieldID)
		{
			string strm="";
			System.Data.DataTable dtCustom= product.CustomChoice;
			string str=dtCustom.Rows[i][2].ToString();
			string[] strs=str.Split(',');
			if(!IsUseImg(fieldID))
			{
				string hiddenSTR="";
				strm=strm+"<select name='custom_"+dtCustom.Rows[i][0].ToString()+"'>";
				for(int j=0;j<strs.Length;j++)
				{
					if(j==0)
						hiddenSTR=dtCustom.Rows[i][1].ToString()+"："+strs[j].ToString();
					strm=strm+"<option value='"+dtCustom.Rows[i][1].ToString()+"："+strs[j].ToString()+"'>"+strs[j].ToString()+"</option>";
				}

				strm=strm+"</select>";

				strm=strm+"<span id='C_custom_"+dtCustom.Rows[i][0].ToString()+"' style='display:none;'>"+hiddenSTR+"</span>";
			}
			
			else
      {
        // In image mode the row values are matched by position against the field's FieldValues and
        // ProductFieldImgs lists; the local product here is field details, not the page's product.
        strm=strm+"<span id='C_custom_"+dtCustom.Rows[i][0].ToString()+"' style='display:none;'>"+dtCustom.Rows[i][1].ToString()+"："+strs[0].ToString()+"</span>";
				strm=strm+"<div>";
				ProductFieldDB productDB=new ProductFieldDB();
				ProductFieldDetails product=new ProductFieldDetails();
				product=productDB.GetProductFieldDetails(fieldID,-1);
				string productImgs=product.ProductFieldImgs;
				string fieldValues=product.FieldValues;
				if(productImgs!="")
				{
					string[] fieldValue=fieldValues.Split(',');
					string[] strimgs=productImgs.Split(',');
					string strTemp="";
					// For values "Red,Blue", FieldValues "Blue,Red" and images "b.gif,r.gif", this
					// gives "r.gif,b.gif". A value with no match contributes an empty image name,
					// which keeps the positions aligned with strs.
					for(int je=0;je<strs.Length;je++)
					{
						string imgTemp="";
						for(int ie=0;ie<fieldValue.Length && ie<strimgs.Length;ie++)
							if(fieldValue[ie]==strs[je])
							{
								imgTemp=strimgs[ie];
								break;
							}
						strTemp=strTemp+imgTemp+",";

					}
					if(strTemp!="")
						strTemp=strTemp.Remove(strTemp.Length-1,1);
					string[] strTempv=strTemp.Split(',');
					for(int le=0;le<strs.Length;le++)
						strm=strm+"<div class='choiceItem'><img class='choiceImg' onclick=changeCustom('custom_"+dtCustom.Rows[i][0].ToString()+"','"+dtCustom.Rows[i][1].ToString()+"："+strs[le].ToString()+"') src='/"+System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"]+"upload/productFiled/"+strTempv[le]+"' alt='"+strs[le].ToString()+"' border='0' width='25' height='25' />"+(le==0 ? "<div class=\"checked\" ></div>":"")+"</div>";
					strm=strm+"<input type='hidden' name='custom_"+dtCustom.Rows[i][0].ToString()+"' id='custom_"+dtCustom.Rows[i][0].ToString()+"' value='"+dtCustom.Rows[i][1].ToString()+"："+strs[0].ToString()+"' width='20px'/>";
				}
				strm=strm+"</div>";
      }
				
     
			return strm;
		}

		/// <summary>
		/// 这个字段可否以图片显示
		/// </summary>
		public bool IsUseImg(int fieldID)
		{
			ProductFieldDB productDB=new ProductFieldDB();
			return productDB.IsUseImg(fieldID);
		}

		public string GetResourceString(string str)
		{
			return WebUtils.GetString(str);
		}


		/// <summary>
		/// The reader is closed after DataBind because binding reads it to the end; BindReviews
		/// does the same with the top ten reviews.
		/// </summary>
		private void BindCustomFields(int productID)
		{
			ProductDB products=new ProductDB();
			SqlDataReader reader=products.GetProductCustomFields(productID.ToString());
			rptCuetomFields.DataSource=reader;
			rptCuetomFields.DataBind();
			reader.Close();
		}
		public DataTable GetFieldItems(string fieldID)
		{
			ProductDB products=new ProductDB();
			return products.GetFieldItems(int.Parse(fieldID));
		}

		/// <summary>
		/// Returns text that is placed inside a type='...' attribute. With one item or none it
		/// returns radio' style='display:none, which closes the quote and hides the lone radio
		/// button; otherwise it returns checkbox for multiple-choice fields and radio for the rest.
		/// </summary>
		public string GetButtonType(string fieldID)
		{
			ProductDB products=new ProductDB();
			DataTable dtFieldItems=products.GetFieldItems(int.Parse(fieldID));
			if(dtFieldItems.Rows.Count<=1)
				return "radio\' style=\'display:none";
			else
			{
				if(products.IsFieldMultiple(int.Parse(fieldID)))
					return "checkbox";
				else
					return "radio";
			}
		}
		private void BindReviews(int productID)
		{
			ReviewDB reviews=new ReviewDB();
			SqlDataReader reader=reviews.GetTop10ProductReviews(productID);
			rptReviews.DataSource=reader;
			rptReviews.DataBind();
			reader.Close();
		}
		public void BindTopNav()
		{
			CategoryDB categories=new CategoryDB();
			SqlDataReader reader=categories.GetCategoriesInBar();
			dlTopNav.DataSource=reader;
			dlTopNav.DataBind();
			reader.Close();
		}
		/// <summary>
		/// An empty or blank url falls back to the category list page; the hover handlers call menu
		/// scripts with the category id.
		/// </summary>
		public string GetNavLink(string categoryID,string categoryName,string url)
		{
			if (url.Trim()=="")
				url="List.aspx?CatID=" + categoryID;
			return "<a href='"+url+"'  onmouseover='showmenu(event," + categoryID + ",1,false)' onmouseout='delayhidemenu()' >"+categoryName+"</a>";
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
			if(picMember.Trim()!="")
				return "<img src="+picMember+" border=0 alt="+title+">";
			else
				return "<span class=tt>"+title+"</span>";
		}
		/// <summary>
		/// The table is cleared only after DataBind, which has already built the DataList items
		/// from it.
		/// </summary>
		public void BindLeftNav()
		{
			CategoryDB categories=new CategoryDB();

			DataTable reader=categories.GetSortCategories(false,false,true,true,false);
			dlLeftNav.DataSource=reader.DefaultView;
			dlLeftNav.DataBind();
			reader.Clear();
		}
		public string  GetTotalQuantity()
		{
			ShoppingCartDB shoppingcart=new ShoppingCartDB();
			string cartId=shoppingcart.GetShoppingCartId();
			return shoppingcart.GetTotalQuantity(cartId).ToString();
		}
		public string  GetTotal()
		{
			ShoppingCartDB shoppingcart=new ShoppingCartDB();
			string cartId=shoppingcart.GetShoppingCartId();
			// The f2 format gives two decimals, for example 12.5 becomes "12.50".
			return string.Format("{0:f2}",shoppingcart.GetTotalPrice(cartId));
		}
		/// <summary>
		/// Writes each top-level category (parent 0) in bold, followed by its direct children, with
		/// one line per top-level category.
		/// </summary>
		public string GetNavList()
		{
			string navList="";
			CategoryDB categories=new CategoryDB();
			SqlDataReader reader=categories.GetSubCategories(0);
			while (reader.Read())
			{
				navList=navList+"<a href='List.aspx?CatID="+reader["CategoryID"].ToString()+"'><b>"+reader["Name"].ToString()+"</b></a> --- ";
				SqlDataReader readerSub=categories.GetSubCategories(int.Parse(reader["CategoryID"].ToString()));
				while(readerSub.Read())
				{
					navList=navList+"<a href='List.aspx?CatID="+readerSub["CategoryID"].ToString()+"'>"+readerSub["Name"].ToString()+"</a> ";
				}
				readerSub.Close();
				navList=navList+"<br>";
			} 
			reader.Close();
			return navList;
		}
		/// <summary>
		/// Explicit related product ids take priority. Otherwise topNum random products are drawn
		/// from the product's parent categories, excluding this product, and any error leaves the
		/// repeater unbound.
		/// </summary>
		public void BindRelatedProducts(int topNum)
		{
			try
			{
				ProductDB products=new ProductDB();
				if(product.RelatedProductIDs.Trim()!="")
				{
					rptRelatedProducts.DataSource=products.GetRelatedProducts(product.RelatedProductIDs);
					rptRelatedProducts.DataBind();
				}
				else
				{
					CatProductDB catProducts=new CatProductDB();
					string catProductsParentIDs=catProducts.GetProductParentIDs(product.ProductID);
					rptRelatedProducts.DataSource= products.SearchProductsRandom(catProductsParentIDs,topNum,product.ProductID);
					rptRelatedProducts.DataBind();
				}
			}
			catch{}
		}
		/// <summary>
		/// The main image always comes first and is marked active. Related image names follow,
		/// split on commas and trimmed, and are read from the relatedImgs folder.
		/// </summary>
		public string BindRelatedImgs()
		{
			string RelatedImgs="";
			RelatedImgs=RelatedImgs+"<li class=\"thumbnail_li active\"><img class=\"related_img\" src=\"/"+System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"]+"upload/"+product.ProductImg+"\" /></li>";
			try
			{
				if(product.RelatedImgs!="")
				{
					string[] Imgs=product.RelatedImgs.Split(',');
					for(int i=0;i<Imgs.Length;i++)
					{
						RelatedImgs=RelatedImgs+"<li class=\"thumbnail_li\"><img class=\"related_img\" src=\"/"+System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"]+"upload/relatedImgs/"+Imgs[i].Trim()+"\" /></li>";
					}
				}
			}
			catch{}
			return RelatedImgs;
		}
		/// <summary>
		/// Emits one star image per point of the average score; a score of 4 gives four images. Any
		/// failure, including score text that int.Parse rejects, returns an empty string.
		/// </summary>
		public string GetRating()
		{
			string Rating="";
			int productID=Int32.Parse(Request.QueryString["PID"]);
			ReviewDB reviews=new ReviewDB();
			try
			{
				string rs=reviews.GetAVGProductReviewsScore(productID).ToString();
				if(int.Parse(rs)>0)
					for(int i=0;i<int.Parse(rs);i++)
						Rating=Rating+"<IMG src='/"+System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"]+"images/start.gif'>";
			}
			catch{}
			return Rating;
		}
		public string GetNews(int categoryID,int topNumber,string picUrl,int titleNumber)
		{
			string strOut="";
			ArticleDB articles=new ArticleDB();
			SqlDataReader reader=articles.GetNews(categoryID,topNumber);
			while(reader.Read())
			{
				// A title longer than titleNumber keeps its first titleNumber characters plus
				// "...": with 10, a 14-character title shows 10 characters and the ellipsis. The
				// full title stays in the title attribute.
				strOut=strOut+" <img src='"+picUrl+"' border=0><a href='NewsDetail.aspx?nid="+reader["ArticleID"].ToString()+"' title='"+reader["Title"].ToString()+"'>"+(reader["Title"].ToString().Length >titleNumber?reader["Title"].ToString().Remove(titleNumber,reader["Title"].ToString().Length-titleNumber)+"...":reader["Title"].ToString())+"</a><br>";

			}
			reader.Close();
			return strOut;
		}
		public string GetAliPayButton(string pid)
		{
			if(config.AliPayOpen)
				return "<a href='AliPay.aspx?Pid="+pid+"' target=_blank><img src='upload/alipay_buttons/"+config.AliPayButtonImage+"' border=0></a>";
			else 
				return "";
		}
		/// <summary>
		/// Starts from the product's first category in font2 and climbs at most two parents. Each
		/// step prefixes the parent name and " &gt;&gt; " and wraps the earlier text in font1,
		/// giving A &gt;&gt; B &gt;&gt; C for a category three levels deep.
		/// </summary>
		public string GetCategoryName(string font1,string font2)
		{
			string catNav="";
			CategoryDB categories=new CategoryDB();
			CatProductDB catProducts=new CatProductDB();
			int categoryID=catProducts.GetFirstProductCategoryID(int.Parse(Request.QueryString["PID"].Trim()));
			CategoryDetails cat=categories.GetCategoryDetails(categoryID);
			catNav="<font color='"+font2+"'>"+cat.Name+"</font>";
			if(cat.ParentID!=0)
			{
				cat=categories.GetCategoryDetails(cat.ParentID);
				catNav=cat.Name+" >> <font color='"+font1+"'>"+catNav+"</font>";
			}
			if(cat.ParentID!=0)
			{
				cat=categories.GetCategoryDetails(cat.ParentID);
				catNav=cat.Name+" >> <font color='"+font1+"'>"+catNav+"</font>";
			}
			return catNav;
		}
		/// <summary>
		/// Returns a row break when the index is a multiple of 6, so indexes 0, 6 and 12 all start
		/// a new table row.
		/// </summary>
		public string showtr(string num)
		{
			string rst="";
			if(int.Parse(num)%6==0)
				rst="</tr><tr>";
			return rst;
		}
		/// <summary>
		/// The discount applies only to a discounted product with a signed-in user. Group "0" pays
		/// full price; any other group pays its Discount percent, so 200 at "85" gives 200*85/100 =
		/// 170.
		/// </summary>
		public decimal getMemberPrice(string memberPrice)
		{
      if(product.IsDiscount)
      {
        if(WebUtils.CurrentUser!=null)
        {
          int per=100;
          if(WebUtils.CurrentUser.GroupId=="0")
            per=100;
          else
          {
            MemberGroupDB memberGroupDB=new MemberGroupDB();
            MemberGroupDetails mgd=memberGroupDB.GetMemberGroupDetails(int.Parse(WebUtils.CurrentUser.GroupId));
            per=int.Parse(mgd.Discount);
          }
          return decimal.Parse(memberPrice)*per/100;
        }
        else
          return decimal.Parse(memberPrice);
      }
      else
        return decimal.Parse(memberPrice);
		}
        
        public string GetBrandName()
        {
            string rst = "";
            if (product != null)
            {
                try
                {
                    // A Brand value that is not an integer, or any lookup failure, leaves the
                    // result empty.
                    BrandDetails bd = new BrandDB().GetBrandDetails(int.Parse(product.Brand));
                    if (bd != null)
                        rst = bd.BrandName;
                }
                catch {}
            }
            return rst;
        }

		/// <summary>
		/// The links use .aspx pages when config.html is empty, and static pages with that
		/// extension otherwise. The trail is home, then each ancestor in ParentPath after its first
		/// element, then the product's first category, then the product. For a path 0,3,8 the loop
		/// links categories 3 and 8, and it relies on product having been loaded by Page_Load.
		/// </summary>
		public string GetCurrentPosition()
		{
			string catPath="";
			if(config.html=="")
				catPath="<a href=\"/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "Default.aspx\">"+GetResourceString("Home")+"</a>";
			else
				catPath="<a href=\"/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "index."+config.html+"\">"+GetResourceString("Home")+"</a>";
			int categoryID=0;
			if(Request.QueryString["PID"] !=null)
			{
				CatProductDB catProducts= new CatProductDB();
				ProductDB products= new ProductDB();
				categoryID=catProducts.GetFirstProductCategoryID(Int32.Parse(Request.QueryString["PID"].Trim()));
				CategoryDB categories=new CategoryDB();
				string path=categories.GetCategoryDetails(categoryID).ParentPath;
				string pid=Request.QueryString["PID"].Trim();
				string[] paths=path.Split(',');
				for(int i=1;i<paths.Length;i++)
					if(config.html=="")
					catPath=catPath+" > <a href=\"/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "List.aspx?CatID=" +paths[i] + "\">"+ categories.GetCategoryNameFromID(Int32.Parse(paths[i])) +"</a>";
					else
					catPath=catPath+" > <a href=\"/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "Categories/Category_"+paths[i]+"." + config.html + "\">"+ categories.GetCategoryNameFromID(Int32.Parse(paths[i])) +"</a>";
				if(config.html=="")
					catPath=catPath+ " > <a href=\"/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "List.aspx?CatID="+ categoryID +"\">"+categories.GetCategoryNameFromID(categoryID) +"</a>";
				else
					catPath=catPath+ " > <a href=\"/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "Categories/Category_"+categoryID+"."+config.html+"\">"+categories.GetCategoryNameFromID(categoryID) +"</a>";
				if(config.html=="")
					catPath=catPath+ " > <a href=\"/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "Show.aspx?PID="+ pid +"\">"+product.Name +"</a>";
				else
					catPath=catPath+ " > <a href=\"/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "products/product_"+ pid + "." +config.html+ "\">"+ product.Name +"</a>";
			}
			return catPath;
		}


		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// InitializeComponent runs before base.OnInit, so Page_Load is attached before any
			// page event fires.
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

    /// <summary>
    /// Holds the ad script tag when the license check fails.
    /// </summary>
    protected Literal ltrAD;
	}
}
