using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using MeltaRo.WebUI.Modules;
using System.Text;
using MeltaRo.Utility;
using MeltaRo.Common;

namespace MeltaRo.WebUI
{
	public class PMProducts : WebUIBase
	{
		protected MeltaRo.WebUI.Modules.Header Header1;
		protected System.Web.UI.UserControl LeftNavPM01;
		protected System.Web.UI.UserControl LeftNavPM11;
		protected System.Web.UI.UserControl LeftNavPM21;
		protected System.Web.UI.WebControls.DataList dlNumber;
		protected System.Web.UI.WebControls.DataList dlProducts1;
		protected System.Web.UI.WebControls.DataList dlProducts2;
		protected System.Web.UI.WebControls.DataList dlProducts3;
		protected System.Web.UI.WebControls.Label lblPagerInfo;
		protected System.Web.UI.WebControls.Label lbPage;
		protected MeltaRo.WebUI.Modules.Helper Helper1;
		protected MeltaRo.WebUI.Modules.Footer Footer1;
		protected System.Web.UI.WebControls.Panel plPage;
		protected System.Web.UI.WebControls.Panel plNoProduct;
	
		protected void Page_Load(object sender, System.EventArgs e)
		{
			if(config.UseCache)
			{
				//将一些缓存的表进行依赖设置,当这些表修改后,缓存会更新
				string strPath= System.AppDomain.CurrentDomain.BaseDirectory+System.Configuration.ConfigurationSettings.AppSettings["CachePath"]+@"allpages.txt";
				Response.AddFileDependency(strPath.Replace("/",@"\"));

				Response.Cache.SetExpires(System.DateTime.Now.AddSeconds(config.CacheTime));  //时间
				Response.Cache.SetCacheability(HttpCacheability.Public); // Cache-Control: public

				Response.Cache.SetValidUntilExpires(true); // 忽略用户强制刷新
				Response.Cache.VaryByParams["Number"] = true;  //启用的参数		
				Response.Cache.VaryByParams["Page"] = true;
			}
		}


		//绑定期刊
		public void BindNumberList()
		{
			NewNumberDB  Det = new NewNumberDB();
			SqlDataReader sdr = Det.GetNewNumbers();
			dlNumber.DataSource=sdr;
			dlNumber.DataBind();
			sdr.Close();
		}

		//dID 数据区 Count 记录数

		public void BindProductList(string dID,int count)
		{				
			try
			{
				int intPageSize = count;
				string pagerInfo="0 - 0";//分页信息
				int currentPage =1;//当前页
				string numberID="0";
				int status=1;
				//获取当前页次
				if (Request.QueryString["Page"]!=null && Request.QueryString["Page"].ToString() != "" && Request.QueryString["Page"].ToString() != "0")
				{
					currentPage = int.Parse(Request.QueryString["Page"].Trim());
				}
			
				if(Request.QueryString["Number"] != null && Request.QueryString["Number"].ToString() != "" && Request.QueryString["Number"].ToString() != "0")
				{
					numberID = Request.QueryString["Number"].ToString();
					if(!Utils.filter(numberID))
					{
						Response.Write(Utils.ShowMsg("此链接存在安全隐患！请访问其它链接"));                
						Response.Write(Utils.Redirect("/"+ShopFolder));
						return;
					}
				}

				if(Request.QueryString["Status"]!=null && Request.QueryString["Status"].ToString()!="")
				{
					status = int.Parse(Request.QueryString["Status"]);
				}

				int iCount=0;

				//排序
				string strOrder = getSort(Request.QueryString["OrderSort"]!=null && Request.QueryString["OrderSort"]!="" ?Request.QueryString["OrderSort"].ToString():"0");
                    
				NewProductDB Det = new NewProductDB();            
				DataTable dt = Det.GetNewProductsTable(1,currentPage, intPageSize,numberID,strOrder,status,ref iCount);
                        
				if(iCount!=0)
				{
					//计算总页数
					int totalPage = GetTotalPage(iCount,intPageSize);
					if(currentPage*intPageSize<iCount)
					{
						pagerInfo=((currentPage-1)*intPageSize+1).ToString()+" - "+(currentPage*intPageSize).ToString();
					}
					else
					{
						pagerInfo=((currentPage-1)*intPageSize+1).ToString()+" - "+iCount;
					}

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
								pagerPageHTML+= "<a href='"+getUrl(1,(i+1).ToString())+"'>"+(i+1).ToString()+"</a>  ";                                
							}
						}
						else
							
						{
							//如果当前页次大于5，则显示前后5共10页
							if(i >currentPage-6 && i < currentPage+5)
							{
                                pagerPageHTML+="<a href='"+getUrl(1,(i+1).ToString())+"'>"+(i+1).ToString()+"</a>  ";                                
							}
						}
	
					}//end for 
					lbPage.Text=pagerPageHTML;				  
			
					PagedDataSource pdsPager = new PagedDataSource();
					pdsPager.DataSource = dt.DefaultView;
					pdsPager.AllowPaging =true;
					pdsPager.PageSize = intPageSize;

					
					//将各项参数绑定到DataBind
					DataList dl=(DataList)this.FindControl(dID);
					dl.DataSource=pdsPager;
					dl.DataBind();
					
					//生成分页信息
                    lblPagerInfo.Text=string.Format(GetResourceString("ProductPagerFormat"),@"<span id=""curpage"">"+currentPage+"</span>",@"<span id=""totalpage"">"+totalPage+"</span>",pagerInfo,iCount.ToString());
				}
				else
				{
					plPage.Visible=false;
					plNoProduct.Visible=true;
				}
			}
			catch
			{
				plPage.Visible=false;
				plNoProduct.Visible=true;
			}


			
		}

		public string GetRemainingTime(string time)
		{
			string retVal=GetResourceString("ThisProductHasExpired");
			TimeSpan ts=DateTime.Parse(time)-DateTime.Now;
			if(ts.Days>0 || ts.Hours>0 || ts.Minutes>0 || ts.Seconds>0)
			{
				retVal="";
				if(ts.Days>0)
				{
					if(ts.Days>1)
					{
						retVal+=ts.Days.ToString()+GetResourceString("Days");
					}
					else
					{
						retVal+=ts.Days.ToString()+GetResourceString("Day");
					}
				}
				if(ts.Hours>0)
				{
					if(ts.Hours>1)
					{
						retVal+=ts.Hours.ToString()+GetResourceString("Hours");	
					}
					else
					{
						retVal+=ts.Hours.ToString()+GetResourceString("Hour");
					}
				}
				if(ts.Minutes>0)
				{
					retVal+=ts.Minutes.ToString()+GetResourceString("Minutes");	
				}
			}
			return retVal;
		}

		/// <summary>
		/// 获得总页数
		/// </summary>
		/// <param name="count">总记录大小</param>
		/// <param name="page">每页大小</param>
		/// <returns>总页数</returns>
		private int GetTotalPage(int count ,int page)
		{
			int retVal;
			int intCount = count;
			if(intCount%page==0)
			{
				retVal = intCount /page;
			}
			else
			{
				retVal =intCount / page + 1;
			}
			return retVal ;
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
		}

		#endregion

		/// <summary>
		/// 获取排序字符串
		/// </summary>
		private string getSort(string sort)
		{
			string temp="";
			switch(sort)
			{
				case "1":
					temp=" Order By TopPrice DESC";
					break;
				case "2":
					temp=" Order By TopPrice ASC";
					break;
				case "3":
					temp=" Order By PeopleSum DESC";
					break;
				case "4":
					temp=" Order By PeopleSum ASC";
					break;
				case "5":
					temp=" Order By DateTo DESC";
					break;
				case "6":
					temp=" Order By DateTo ASC";
					break;
				default:
					temp="";
					break;
			}
			return temp;
		}

		/// <summary>
		/// 获取Url
		/// </summary>
		public string getUrl(int type,string temp)
		{
			string numberID=Request.Params["Number"]==null?"0":Request.Params["Number"].ToString();
			string page=Request.Params["page"]==null?"1":Request.Params["page"].ToString();
			string display=Request.Params["display"]==null?"2":Request.Params["display"].ToString();
			string orderSort=Request.Params["OrderSort"]==null?"0":Request.Params["OrderSort"].ToString();
			string status=Request.Params["status"]==null?"1":Request.Params["status"].ToString();
			if(type == 1 &&temp!="")
			{
				page=temp;
			}
			else if(type == 2)
			{
				page="1";
			}
			if(type == 2 &&temp!="")
			{
				display=temp;
			}
			if(type == 3 &&temp!="")
			{
				orderSort=temp;
			}
            return "/" + ShopFolder + "auction/products-" + numberID + "-" + page + "-" + display + "-" + orderSort + "-" + status + "." + config.html;
		}
		//排序方式
		public string GetSortMode()
		{
			string sort = Request.QueryString["OrderSort"]==null?"0":Request.QueryString["OrderSort"].ToString();
			StringBuilder s = new StringBuilder();
			s.Append(@"<div class=""sort_mode"">价格排序：</div>");
			s.Append(@"<div class=""sort_mode_item"+(sort=="2"?" up_selected":" up")+@"""><a href="""+getUrl(3,"2")+@""">低-高</a></div>");
			s.Append(@"<div class=""sort_mode_item"+(sort=="1"?" down_selected":" down")+@"""><a href="""+getUrl(3,"1")+@""">高-低</a></div>");		
			
			s.Append(@"<div class=""sort_mode"">人气排序：</div>");
			s.Append(@"<div class=""sort_mode_item"+(sort=="4"?" up_selected":" up")+@"""><a href="""+getUrl(3,"4")+@""">低-高</a></div>");
			s.Append(@"<div class=""sort_mode_item"+(sort=="3"?" down_selected":" down")+@"""><a href="""+getUrl(3,"3")+@""">高-低</a></div>");		
			return s.ToString();
		}

		//显示模式
		public string GetDisplayMode()
		{
			string display = Request.QueryString["display"]==null?"2":Request.QueryString["display"].ToString();
			string hList = GetResourceString("HList");
			string wList = GetResourceString("WList");
			string pList = GetResourceString("PList");
			
			StringBuilder s= new StringBuilder();
			s.Append(@"<dl><dt>"+GetResourceString("DisplayMode")+"</dt>");
			s.Append(@"<dd><a title="""+hList+@""" href="""+getUrl(2,"1")+@""" class="""+(display=="1"?"hlist_selected":"hlist")+@""">"+hList+"</a></dd>");
			s.Append(@"<dd><a title="""+wList+@""" href="""+getUrl(2,"2")+@""" class="""+(display=="2"?"wlist_selected":"wlist")+@""">"+wList+"</a></dd>");
			s.Append(@"<dd><a title="""+pList+@""" href="""+getUrl(2,"3")+@""" class="""+(display=="3"?"piclist_selected":"piclist")+@""">"+pList+"</a></dd>");
			s.Append("</dl>");
			return s.ToString();
		}


	}
}
