/*
 * Serves the admin product list page and several request endpoints. After the "ProductManage"
 * power check, the first load binds the category dropdown. If the query has a "type", the load
 * dispatches to one handler and ends the response. That handler does a paged search returning
 * JSON, recycle/restore/purge, batch price updates, or batch sort updates. The handlers that
 * change products then clear cache entries through RemoveAllCaches. When config.html is set they
 * also rebuild static HTML pages. The two export buttons post back and stream a CSV of products.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using MeltaRo.Utility;
using MeltaRo.DBUtility;
using System.Text;
using System.IO;

namespace MeltaRo.WebUI.Admin
{
	/// <summary>
	/// Product 的摘要说明。
	/// </summary>
	public class Product : MeltaRo.Utility.AdminBase
	{
		protected System.Web.UI.WebControls.DropDownList ddlCategory;
		public System.Web.UI.WebControls.Button btnOutput;
		public System.Web.UI.WebControls.Button btnOutputAll;
    
		private void Page_Load(object sender, System.EventArgs e)
		{
			AdminDB dbad=new AdminDB();
			if (dbad.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID).Power.IndexOf("ProductManage")<0)
			{
				Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
				Response.Write(WebUtils.Redirect("Main.aspx"));
				Response.End();
			}
			if (!IsPostBack)
			{
				//绑定产品类别
				BindCategories();
				
				
				//执行搜索分页
				if(Request.QueryString["type"]!=null)
				{
					switch(Request.QueryString["type"])
					{
						case "SearchProductsAjax":
							SearchProductsAjax();
							break;
						case "DeleteProduct":
							DeleteProduct();
							break;
						case "UpatePriceAjax":
							UpatePriceAjax();
							break;
						case "UpdateSortAjax":
							UpdateSortAjax();
							break;
					}
					// Ending here means the caller receives only the handler's output; an
					// unrecognised type value returns an empty body.
					Response.End();
				}
			}
		}

		//绑定产品类别
		private void BindCategories()
		{
			this.ddlCategory.Items.Clear();
			ListItem item =new ListItem("全部类别","0");
			this.ddlCategory.Items.Add(item);
			MeltaRo.Utility.CategoryDB category=new CategoryDB();
			// Each row's Depth sets its indentation at one full-width space per level. For
			// example, a depth of 2 puts two such spaces before the branch glyph.
			DataTable dt=category.GetSortCategories(true,false,false,false,false);
			for(int i=0;i<dt.Rows.Count;i++)
			{
				string gap="";
				for(int j=0;j<(int)dt.Rows[i]["Depth"];j++)
				{
					gap+="\u3000";
				}
				ListItem li =new ListItem(gap+"├"+dt.Rows[i]["Name"].ToString(),dt.Rows[i]["CategoryID"].ToString());
				this.ddlCategory.Items.Add(li);
				// The item whose ID string matches the trimmed CatID query value is preselected.
				if(Request.QueryString["CatID"]!=null && dt.Rows[i]["CategoryID"].ToString()==Request.QueryString["CatID"].Trim())
					li.Selected=true;
			}
			dt.Clear();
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
			this.btnOutput.Click += new System.EventHandler(this.btnOutput_Click);
			this.btnOutputAll.Click += new EventHandler(btnOutputAll_Click);
		}
		#endregion
		
		public string GetResourceString(string str)
		{
			return WebUtils.GetString(str);
		}

		/// <summary>
		/// 删除产品  恢复产品 彻底删除产品
		/// </summary>
		private void DeleteProduct()
		{
			int Result=0;
			//执行删除
			if(Request.QueryString["action"]!=null)
			{
				MeltaRo.Utility.ProductDB dbs=new ProductDB();
				
				// PIDs is a comma-separated list of product IDs. Each entry is parsed with
				// int.Parse, so a non-numeric entry throws out of the handler.
				string PIDs=Request.QueryString["PIDs"];
				string[] PID=PIDs.Split(',');
				//删除产品
				if(Request.QueryString["action"]=="toRecycle")
				{
					for(int i=0;i<PID.Length;i++)
					{
						// toRecycle sets status -1 and reuse sets status 1; Result adds up the
						// values returned by each call.
						Result+=dbs.ChangeProductStatus(int.Parse(PID[i]),-1);
						ShoppingCartDB shoppingCart=new ShoppingCartDB();
						// For every recycled product, the loop also removes it from shopping carts
						// and favourites and deletes its static page "Product_<id>" under
						// products/.
						shoppingCart.RemoveItem(int.Parse(PID[i]));

						//删除收藏夹中该商品
						FavoriteDB fav =new FavoriteDB();
						fav.DeleteFavoriteByProductID(int.Parse(PID[i]));

						//删除静态页
						string fileName="Product_"+int.Parse(PID[i]);
						WebUtils.DeleteFile(fileName,"products/");
					}
					


					//系统设置--伪静态--静态页面时,生成页面静态
					if(config.html!="" )
					{
						string folderpath = webSite;

						string urlpath = folderpath+"Price.aspx";
						WebUtils.CreateHtml(urlpath,"Price","");

						urlpath = folderpath+"Default.aspx";
						WebUtils.CreateHtml(urlpath,"Index","");

						urlpath = folderpath+"NewProducts.aspx";
						WebUtils.CreateHtml(urlpath,"NewProducts","");

						urlpath = folderpath+"CommendProducts.aspx";
						WebUtils.CreateHtml(urlpath,"CommendProducts","");

						urlpath = folderpath+"SpecialProducts.aspx";
						WebUtils.CreateHtml(urlpath,"SpecialProducts","");

						urlpath = folderpath+"HotProducts.aspx";
						WebUtils.CreateHtml(urlpath,"HotProducts","");

						urlpath = folderpath+"List.aspx";
						WebUtils.CreateHtml(urlpath,"List","");
						
					}
					
				}
				//彻底删除产品
				else if(Request.QueryString["action"]=="deleteRecycle")
				{
					for(int i=0;i<PID.Length;i++)
					{

						// File errors are swallowed per product, such as a missing file or missing
						// details, so the database delete after the loop still runs for the whole
						// list.
						try
						{
							//删除数据库记录时把数据库中所对应的原图和缩略图文件删除
							ProductDetails pd=dbs.GetProductDetails(int.Parse(PID[i]));
							File.Delete(Server.MapPath("../"+config.Path+"Upload/"+pd.ProductImg));
							File.Delete(Server.MapPath("../"+config.Path+"Upload/"+pd.ThumbnailImg));

							//增加相关产品图片删除
							if(pd.RelatedImgs!="")
							{
								// RelatedImgs holds comma-separated file names that live under
								// Upload/relatedImgs/.
								string[] RelatedImg=pd.RelatedImgs.Split(',');
								for(int j=0;j<RelatedImg.Length;j++)
								{
									File.Delete(Server.MapPath("../"+config.Path+"Upload/relatedImgs/"+RelatedImg[j].ToString()));
								}
							}
							
						}
						catch
						{
						}
						
					}
                    
					// DeleteProduct receives the raw comma list in one call, and its return value
					// replaces Result rather than adding to it.
					Result=dbs.DeleteProduct(PIDs);
				}
				//恢复产品
				else if(Request.QueryString["action"]=="reuse")
				{
					for(int i=0;i<PID.Length;i++)
					{
						Result+=dbs.ChangeProductStatus(int.Parse(PID[i]),1);
					}
				}

			}
			//removeAllCaches
			RemoveAllCaches();

			Response.Write(Result);
		
		

			
		}

		private void SearchProductsAjax()
		{
			
			int pageSize=15;//产品页面大小
			if(Request.QueryString["PageSize"]!=null)
				pageSize=int.Parse(Request.QueryString["PageSize"]);

			//获得关键字
			string keyword=Request.QueryString["keyword"];
			
			int cat =0;//产品种类

			//获得种类
			if(Request.QueryString["CatID"]!="" && Request.QueryString["CatID"]!=null)
			{
				cat=int.Parse(Request.QueryString["CatID"].Trim());
			}

			int currentPage;
			if(Request.QueryString["Page"]!=null)
				currentPage=int.Parse(Request.QueryString["Page"].Trim());
			else
				//页数：如果是程序的第一次启动，那么跳转到程序的第一页；否则为在原来的页面
				currentPage=1;

			// intPage is passed to SearchProducts as a status filter. It is -1, matching the
			// toRecycle status, when ProductType is "-1", and 1 otherwise.
			int intPage =1;
			if(Request.QueryString["ProductType"]!=null && Request.QueryString["ProductType"]=="-1")
				intPage=-1;

            int totalCount=0;

			ProductDB pdb=new ProductDB();
			// SearchProducts fills totalCount by ref with the full match count, while dt holds
			// only the requested page.
			DataTable dt=pdb.SearchProducts(keyword,cat,currentPage,pageSize,ref totalCount,intPage).Tables[0];
			StringBuilder sbReturn=new StringBuilder();
			sbReturn.Append("{");
			sbReturn.Append("\"totalCount\":");
			sbReturn.Append("\""+totalCount+"\",");
			dt.TableName="Product";
			string jsonStr = MeltaRoJson.DtToJSON(dt);
			// The outer braces of the table JSON are stripped so its members join this object
			// after totalCount. For example, {"Product":[...]} becomes
			// {"totalCount":"42","Product":[...]}, with the count written as a string.
			if(jsonStr.Length>0)
			{
				jsonStr = jsonStr.Remove(0,1);
				jsonStr = jsonStr.Remove(jsonStr.Length-1,1);
			}
			sbReturn.Append(jsonStr);
			sbReturn.Append("}");
			Response.Write(sbReturn);
			Response.End();
			
			
		}


		/// <summary>
		///产品市场价 VIP价 备注信息
		/// </summary>
		private void UpatePriceAjax()
		{

			
			string url=webSite;
			string dir="";

			int Result=0;
			string PriceInfo=Request.QueryString["PriceInfo"];
			// PriceInfo entries are separated by '|', and each one is "id,value,value". For
			// example, "12,99.5,88|13,10,9" updates two products. A malformed entry is skipped
			// alone by the empty catch.
			string[] PriceInfos=PriceInfo.Split('|');
			MeltaRo.Utility.ProductDB Price =new ProductDB();
			for(int i=0;i<PriceInfos.Length;i++)
			{
				try
				{
					string[] ss=PriceInfos[i].Split(',');
					Result+=Price.UpdatePrice(int.Parse(ss[0]),decimal.Parse(ss[1]),decimal.Parse(ss[2]));
					if(config.html!="" )
					{
						dir=url+"Show.aspx?PID="+ss[0];
						// The static page for each updated product is rebuilt right away, before
						// the shared listing pages are rebuilt after the loop.
						WebUtils.CreateHtml(dir,"Product_"+ss[0],"products/");
					}
				}
				catch
				{
				}
			}

			if(config.html!="" )
			{
				dir=url+"Price.aspx";
				WebUtils.CreateHtml(dir,"Price","");

				dir=url+"Default.aspx";
				WebUtils.CreateHtml(dir,"Index","");

				dir=url+"NewProducts.aspx";
				WebUtils.CreateHtml(dir,"NewProducts","");

				dir=url+"CommendProducts.aspx";
				WebUtils.CreateHtml(dir,"CommendProducts","");

				dir=url+"SpecialProducts.aspx";
				WebUtils.CreateHtml(dir,"SpecialProducts","");

				dir=url+"HotProducts.aspx";
				WebUtils.CreateHtml(dir,"HotProducts","");

				dir=url+"List.aspx";
				WebUtils.CreateHtml(dir,"List","");
			}

			//removeAllCaches
			RemoveAllCaches();

			
			Response.Write(Result);
		}

		/// <summary>
		/// Ajax更新顺序
		/// </summary>
		private void UpdateSortAjax()
		{
			int Result=0;
			string SortInfo=Request.QueryString["SortInfo"];
			// SortInfo uses the same layout, "id,sort|id,sort"; each bad entry is skipped on its
			// own.
			string[] SortInfos=SortInfo.Split('|');
			ProductDB dbc=new ProductDB();
			for(int i=0;i<SortInfos.Length;i++)
			{
				try
				{
					string[] ss=SortInfos[i].Split(',');
					Result+=dbc.UpdateSort(int.Parse(ss[0]),int.Parse(ss[1]));
				}
				catch
				{
				}
			}
			//removeAllCaches
			RemoveAllCaches();
			Response.Write(Result);
		}

		//部分导出
		private void btnOutput_Click(object sender, System.EventArgs e)
		{
			 // When several checkboxes named chkItem are checked, the posted form value holds
			 // their values joined by commas.
			 string ProductID=Request.Form["chkItem"];
			 MeltaRo.Utility.ProductDB dbc=new ProductDB();
			 DataTable dt=dbc.GetExcelProduct(ProductID,"part");
			 string filename=System.DateTime.Now.ToString("yyyyMMddhhmmss");
			 CreateExcel(dt,filename);			
		}

		//全部导出
		private void btnOutputAll_Click(object sender, EventArgs e)
		{
			string ProductID=Request.Form["chkItem"];
			MeltaRo.Utility.ProductDB dbc=new ProductDB();
			DataTable dt=dbc.GetExcelProduct(ProductID,"all");
			string filename=System.DateTime.Now.ToString("yyyyMMddhhmmss");
			CreateExcel(dt,filename);		
		}

		/// <summary>
		/// 以excel输出
		/// </summary>
		public void CreateExcel(DataTable dt,string FileName)
		{
			System.Web.UI.Page curContext = this.Page;
			// The CSV is written in GB2312. The header row has 21 fixed titles, but each data row
			// writes every column of dt. The table's column order must therefore match these
			// titles.
			curContext.Response.ContentEncoding = System.Text.Encoding.GetEncoding("GB2312");
			curContext.Response.ContentType = "text/csv"; ;
			curContext.Response.AddHeader("Content-Disposition","attachment; filename=" + HttpUtility.UrlEncode(FileName,System.Text.Encoding.UTF8)+ ".csv");
			this.EnableViewState = false;

			string colHeaders ="";
			string ls_item="";
			int j=0;
			DataRow[] myRow=dt.Select("");
			
			colHeaders+="\"产品名称\",\"产品编号\",\"品牌\",\"简单描述\",\"单位\",\"重量\",\"市场价\",\"会员价\",\"详细描述\",\"库存\",\"是否发布\",\"是否推荐\",\"是否是热销产品\",\"是否是特价产品\",\"是否打折\",\"是否可以评论\",\"最低购买数量\",\"所属分类\",\"大图名称\",\"小图名称\",\"库存警告数量\"";

			colHeaders+= "\n";
			curContext.Response.Write(colHeaders);
			foreach(DataRow row in myRow)
			{
				j=0;
				for(;j<dt.Columns.Count;j++)
				{
					// Each field is wrapped in quotes with inner quotes doubled, so 5" bolt
					// becomes "5"" bolt".
					ls_item+="\""+row[j].ToString().Replace("\"","\"\"")+"\",";
				}
				// This drops the trailing comma; ls_item is empty here only when dt has no
				// columns.
				if(ls_item!="")
					ls_item=ls_item.Remove(ls_item.Length-1,1);
                ls_item+= "\n";
				curContext.Response.Write(ls_item);
				ls_item="";

			}

			// Ending the response keeps page markup from being appended to the downloaded file.
			curContext.Response.End();
		}



        #region 系统自动维护 ,删除缓存

        /// <summary>
        /// 系统自动维护 ,删除缓存文件
        /// </summary>
        private void RemoveAllCaches()
        {
            // Every cache entry is enumerated, and any key that IncludeInList accepts is removed.
            // An exception on one entry is ignored.
            System.Collections.IDictionaryEnumerator CacheEnum = Cache.GetEnumerator();
            while (CacheEnum.MoveNext())
            {
                try
                {
                    if (IncludeInList(CacheEnum.Key.ToString()))
                    {
                        Cache.Remove(CacheEnum.Key.ToString());
                    }
                }
                catch
                {
                }
            }
            //生成临时缓存文件
            try
            {
                // The current time is then written to allpages.txt under the CachePath setting.
                // BinaryWriter length-prefixes the string, and OpenOrCreate does not truncate, so
                // only the start of an existing file is overwritten.
                string tempCacheFile = System.AppDomain.CurrentDomain.BaseDirectory + System.Configuration.ConfigurationSettings.AppSettings["CachePath"] + "allpages.txt";
                FileStream fileStream = new FileStream(tempCacheFile, System.IO.FileMode.OpenOrCreate, FileAccess.Write);
                BinaryWriter fileBinaryWriter = new BinaryWriter(fileStream);
                fileBinaryWriter.Write(System.DateTime.Now.ToString());
                fileBinaryWriter.Close();
                fileStream.Close();

            }
            catch
            {
            }
         }


        private bool IncludeInList(string text)
        {
            // Keys that start with "ISAPIWo" or "System", ignoring case, are kept, and every other
            // key is removed. For example, "SystemX" is kept and "ProductList" is removed.
            if (string.Compare(text, 0, "ISAPIWo", 0, 7, true) == 0)
            {
                return false;
            }
            if (string.Compare(text, 0, "System", 0, 6, true) == 0)
            {
                return false;
            }
            return true;
        }
        #endregion
	}
}
