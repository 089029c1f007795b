using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.SessionState;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Configuration;

using MeltaRo.Common;
using MeltaRo.Utility;
using MeltaRo.WebUI.Modules;

namespace MeltaRo.WebUI
{
	public class Price : WebUIBase
	{
        public string totalpage = "0";
		protected MeltaRo.WebUI.Modules.Header Header1;
		protected MeltaRo.WebUI.Modules.LoginForm LoginForm1;
		protected System.Web.UI.WebControls.DataGrid dgList;
		protected System.Web.UI.WebControls.Label lblTotalPage;
		protected System.Web.UI.WebControls.Label lblCurrentPage;
		protected MeltaRo.WebUI.Modules.Helper Helper1;
		protected MeltaRo.WebUI.Modules.Footer Footer1;
		protected System.Web.UI.WebControls.Button btnGo;
		protected System.Web.UI.WebControls.DropDownList ddlCategory;
		protected System.Web.UI.WebControls.HyperLink hplPrev;
		protected System.Web.UI.WebControls.Label lbPage;
		protected System.Web.UI.WebControls.HyperLink hplNext;
		protected System.Web.UI.WebControls.Label lblPagerInfo;
        protected DataList dlSubCatList;

		/// <summary>
		/// 页面载入事件
		/// </summary>
		protected void Page_Load(object sender, System.EventArgs e)
		{
            //进行缓存设置
            if (config.UseCache)
            {
                //将一些缓存的表进行依赖设置,当这些表修改后,缓存会更新
                string strPath = System.AppDomain.CurrentDomain.BaseDirectory + ConfigurationSettings.AppSettings["CachePath"] + @"allpages.txt";
                Response.AddFileDependency(strPath.Replace("/", @"\"));

                Response.Cache.SetExpires(System.DateTime.Now.AddSeconds(config.CacheTime));  //时间
                Response.Cache.SetCacheability(HttpCacheability.Public); // Cache-Control: public

                Response.Cache.SetValidUntilExpires(true); // 忽略用户强制刷新
                Response.Cache.VaryByParams["CatID"] = true;  //启用的参数		
                Response.Cache.VaryByParams["Page"] = true;
            }

			int iCatID =0;
			if (Request.QueryString["CatID"]!=null)
			{
				try
				{
					iCatID = int.Parse(Request.QueryString["CatID"]);
				}
				catch
				{
					return;
				}
			}

			if (!IsPostBack)
			{				
				BindSubCatList(iCatID);										
			}			
		}
		/// <summary>
		/// 绑定产品
		/// </summary>
		/// <param name="catID">类别编号</param>
		public void BindSubCatList(int catID)
		{			
			const int PAGE = 50;//每页显示的产品数量
			string pagerInfo="0 - 0";//分页信息
			int currentPage =1;//当前页

			//获取当前页次
			if(Request.QueryString["Page"]!=null && Request.QueryString["Page"] != "" && Request.QueryString["Page"] !="0")
			{
				currentPage = int.Parse(Request.QueryString["Page"].Trim());
			}

			ProductDB Det = new ProductDB();
			int count=0 ;
			DataTable pds = Det.GetCategoryProductsTable(catID,currentPage, PAGE,ref count);			
			//计算总页数
			int totalPage = GetTotalPage(count,PAGE);
            totalpage = totalPage.ToString();
			if (pds.Rows.Count != 0)
			{	
                if (currentPage > totalPage)
                {
                    Response.Write(Utils.ShowMsg(GetResourceString("InputError")));
                    if (config.html == "")
                    {
                        Response.Write(Utils.Redirect("/" + ShopFolder + "Price.aspx"));
                    }
                    else
                    {
                        Response.Write(Utils.Redirect("/" + ShopFolder + "Price.html"));
                    }
                }

				PagedDataSource pdsPager = new PagedDataSource();
				pdsPager.DataSource = pds.DefaultView;
				pdsPager.AllowPaging = true;
				pdsPager.PageSize = PAGE;
	
				if(pds.Rows.Count!=0)
				{
					if(currentPage*PAGE<count)
					{
						pagerInfo=((currentPage-1)*PAGE+1).ToString()+" - "+(currentPage*PAGE).ToString();
					}
					else
					{
						pagerInfo=((currentPage-1)*PAGE+1).ToString()+" - "+count;
					}
				}
	
				string param = (Request.QueryString["CatID"]==null)?"":"&";
				//产生HTML
				string pagerPageHTML="";
				for(int i=0;i<totalPage;i++)
				{
					if(i+1==currentPage)
					{
						pagerPageHTML+= "<b>"+(i+1).ToString()+"</b>  ";
					}
					else if(currentPage<5)
					{
						//如果当前页次小于5，则显示前10页
						if(i<10)
						{
							if (Request.QueryString["CatID"] != null)
								pagerPageHTML+= "<a href='/"+ShopFolder+"Price.aspx?CatID="+Uri.EscapeDataString(Request.QueryString["CatID"])+"&Page="+(i+1).ToString()+@"'>"+(i+1).ToString()+"</a>  ";
							else
								pagerPageHTML+= "<a href='/"+ShopFolder+"Price.aspx?Page="+(i+1).ToString()+@"'>"+(i+1).ToString()+"</a>  ";
						}
					}
					else
						
					{
						//如果当前页次大于5，则显示前后5共10页
						if(i >currentPage-6 && i < currentPage+5)
						{
							if (Request.QueryString["CatID"] != null)
								pagerPageHTML+="<a href='/"+ShopFolder+"Price.aspx?CatID="+Uri.EscapeDataString(Request.QueryString["CatID"])+"&Page="+(i+1).ToString()+@"'>"+(i+1).ToString()+"</a>";
							else
								pagerPageHTML+="<a href='/"+ShopFolder+"Price.aspx?Page="+(i+1).ToString()+@"'>"+(i+1).ToString()+"</a>";
						}
					}
	
				}//end for 
				lbPage.Text=pagerPageHTML;
	
				//输出上一页/下一页URL
				if(currentPage==1)
				{
					if(currentPage!=totalPage)
					{
                        if (Request.QueryString["CatID"] != null)
                            hplNext.NavigateUrl = "/" + ShopFolder + "Price.aspx?CatID=" + Request.QueryString["CatID"] + "&Page=" + Convert.ToString(currentPage + 1);
                        else
                            hplNext.NavigateUrl = "/" + ShopFolder + "Price.aspx?Page=" + Convert.ToString(currentPage + 1);
					}
				}
				else if(currentPage==totalPage)
				{
                    if (Request.QueryString["CatID"] != null)
                        hplPrev.NavigateUrl = "/" + ShopFolder + "Price.aspx?CatID=" + Request.QueryString["CatID"] + "&Page=" + Convert.ToString(currentPage - 1);
                    else
                        hplPrev.NavigateUrl = "/" + ShopFolder + "Price.aspx?Page=" + Convert.ToString(currentPage - 1) + "." + config.html;
				}
				else
				{
                    if (Request.QueryString["CatID"] != null)
                    {
                        hplPrev.NavigateUrl = "/" + ShopFolder + "Price.aspx?CatID=" + Request.QueryString["CatID"] + "&Page=" + Convert.ToString(currentPage - 1);
                        hplNext.NavigateUrl = "/" + ShopFolder + "Price.aspx?CatID=" + Request.QueryString["CatID"] + "&Page=" + Convert.ToString(currentPage + 1);
                    }
                    else
                    {
                        hplPrev.NavigateUrl = "/" + ShopFolder + "Price.aspx?Page=" + Convert.ToString(currentPage - 1) + "." + config.html;
                        hplNext.NavigateUrl = "/" + ShopFolder + "Price.aspx?Page=" + Convert.ToString(currentPage + 1) + "." + config.html;
                    }
				}
	
				//将各项参数绑定到DataGrid
				dgList.DataSource=pdsPager;
				dgList.DataBind();
			}
			else
			{
				//将各项参数绑定到DataGrid
				dgList.DataSource=pds;
				dgList.DataBind();
				lbPage.Text = "<b>1</b> ";
			}
		
			
		
			//生成分页信息
            lblPagerInfo.Text = string.Format(GetResourceString("ProductPagerFormat"),currentPage,totalPage,pagerInfo,count.ToString());
		}

        public void BindSubCatList()
		{						
            int catID = 0;
            int brandID = 0;
            DataTable dtCategory = null;
            if (Request.QueryString["CatID"] != null && Request.QueryString["CatID"] != "" && Request.QueryString["CatID"] != "0")
            {
                //根据类别编号查询父类编号取得该类别的兄弟类别数据
                catID = int.Parse(Request.QueryString["CatID"].Trim());
                int iParentID = 0;
                CategoryDB cat = new CategoryDB();
                CategoryDetails details = cat.GetCategoryDetails(catID);
                if (details.Child > 0)
                {
                    iParentID = catID;
                }
                else if (catID == 0)
                {
                    iParentID = 0;
                }
                else
                {
                    //如果该类没有子类，就取得该类的父类编号并根据父类编号取得该类的兄弟类别数据
                    //因为details.Parentno返回的是树型结构编码，所以需要调用GetCategoryID方法来获取类别编号
                    iParentID = cat.GetCategoryID(details.ParentNo);
                }
                dtCategory = cat.GetSortCategories(iParentID, false, false, false, true, false, true);
            }
            else if (Request.QueryString["BrandID"] != null && Request.QueryString["BrandID"] != "")
            {
                //根据品牌编号获取类别数据
                brandID = int.Parse(Request.QueryString["BrandID"]);
                CatProductDB Det = new CatProductDB();
                dtCategory = Det.GetCategoryByBrand(brandID);
            }
            dlSubCatList.DataSource = dtCategory;
            dlSubCatList.DataBind();
		}

        public string GetPrice(string price, string id)
        {
            string result = string.Format("{0:c}", price);
            ProductDB pdb = new ProductDB();
            ProductDetails details = pdb.GetProductDetails(int.Parse(id));
            if (!details.IsForSale)
            {
                result = "缺货";
            }
            if (config.StorageAlert == 2 && details.Storage <= 0)
            {
                result = "缺货";
            }
            return result;
        }
		 
		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			base.OnInit(e);
			InitializeComponent();
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.dgList.ItemDataBound += new System.Web.UI.WebControls.DataGridItemEventHandler(this.dgList_ItemDataBound);

		}
		#endregion
		private void dgList_ItemDataBound(object sender, System.Web.UI.WebControls.DataGridItemEventArgs e)
		{
			ListItemType type =e.Item.ItemType;
			if(type == ListItemType.Header)
			{
				e.Item.Cells[0].Text = GetResourceString("ProductName") ;
				e.Item.Cells[1].Text = GetResourceString("ProductNo");
				e.Item.Cells[2].Text = GetResourceString("ShortDesc");
				e.Item.Cells[3].Text = GetResourceString("Search_Price");
                e.Item.Cells[4].Text = GetResourceString("Remark");
			}
		}
		
		/// <summary>
		/// 获得总页数
		/// </summary>
		/// <param name="count">总记录大小</param>
		/// <param name="page">每页大小</param>
		/// <returns>总页数</returns>
		private int GetTotalPage(int count ,int page)
		{
			int result;
			int intCount = count;
			if(intCount%page==0)
			{
				result = intCount /page;
			}
			else
			{
				result =intCount / page+1;
			}
			return result ;
		}
	}
}
