/*
 * Lists the downloadable software in the category given by the CatID query value, 20 per page,
 * with a window of page-number links and previous/next links. Page_Load does nothing, so the
 * markup calls the binding methods. The subcategory list and HasSubCategory both read the same
 * category query. An invalid CatID falls back to category 0.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using MeltaRo.Utility;
namespace MeltaRo.WebUI
{
	/// <summary>
	///SoftList 的摘要说明。
	/// </summary>
	public class SoftList : WebUIBase
	{
		protected System.Web.UI.UserControl DownCatNav1;
		protected System.Web.UI.UserControl DownHotList1;
		protected System.Web.UI.WebControls.DataList dlSubCatList;
		protected System.Web.UI.WebControls.DataList dlSofts;
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.HyperLink hplPrev;
		protected System.Web.UI.WebControls.Label lbPage;
		protected System.Web.UI.WebControls.HyperLink hplNext;
		protected System.Web.UI.WebControls.Label lblTotalPage;
		protected System.Web.UI.WebControls.Label lblCurrentPage;
		protected System.Web.UI.WebControls.TextBox txtGOPage;
		protected System.Web.UI.WebControls.Button btnGo;
		protected MeltaRo.WebUI.Modules.Header Header1;
		protected MeltaRo.WebUI.Modules.Helper Helper1;
		protected MeltaRo.WebUI.Modules.Footer Footer1;

		protected void Page_Load(object sender, System.EventArgs e)
		{
		}

		/*获取当前位置*/
		public string GetCurrentPosition()
		{
			return "下载中心";
		}

		//绑定子目录
		public void BindSubCatList()
		{
			int catID=0;
			if(Request.QueryString["CatID"] != null)
			{
				// If TryParse fails, catID stays 0.
				int.TryParse(Request.QueryString["CatID"], out catID);
			}
			SoftCategoryDB softCatDB= new SoftCategoryDB();
			SqlDataReader reader=softCatDB.GetSoftCategories(catID);
			dlSubCatList.DataSource=reader;
			dlSubCatList.DataBind();
			reader.Close();
		}
		

		//绑定软件列表
		public void BindSoftList()
		{
			int catID=0;
			if(Request.QueryString["CatID"] != null)
			{
				int.TryParse(Request.QueryString["CatID"].Trim(), out catID);
			}
			SoftInfoDB bookInfoDB= new SoftInfoDB();
			DataTable dt = bookInfoDB.SearchSoftwares("",catID,0,"").Tables[0];
			if(dt.Rows.Count != 0)
			{
				PagedDataSource ResultPds= new PagedDataSource();
				ResultPds.DataSource=dt.DefaultView;
				ResultPds.AllowPaging=true;
				ResultPds.PageSize=20;
				int page=1;
				if(Request.QueryString["Page"] != null)
				{
					// Unlike CatID, Page is parsed with int.Parse.
					page=int.Parse(Request.QueryString["Page"].Trim());
				}
				else
				{
					page=1;
				}

				// Converts the 1-based page in the query to the 0-based index.
				ResultPds.CurrentPageIndex=page-1;
				lblTotalPage.Text="<b>"+GetTotalPage(dt.Rows.Count,20)+"</b> 页,<b>"+dt.Rows.Count.ToString()+"</b> 个商品";
				string disNo="0 - 0";

				if(dt.Rows.Count != 0)
				{
					// The range label for 45 rows: page 2 gives 40 < 45, so "21 - 40"; page 3
					// gives 60 ≥ 45, so "41 - 45".
					if(page*20<dt.Rows.Count)
					{
						disNo=((page-1)*20+1).ToString()+" - "+(page*20).ToString();
					}
					else
					{
						disNo=((page-1)*20+1).ToString()+" - "+dt.Rows.Count;
					}
				}
				lblCurrentPage.Text=disNo;
				string pageList ="";
				// The current page is in bold. From page 5 on, links cover page numbers page-4
				// through page+5, so page 7 links 3 to 12. Below page 5, links cover the first ten
				// pages.
				for(int i=0;i<GetTotalPage(dt.Rows.Count,20);i++)
				{
					if(i+1 == page)
					{
						pageList = pageList+"<b>"+(i+1).ToString()+"</b>  ";
					}
					else
					{
						if(page >=5)
						{
							if( i > page-6 && i< page+5)
							{
								pageList +="<a href='SoftList.aspx?CatID="+Request.QueryString["CatID"]+"&Page="+(i+1).ToString()+"'>"+(i+1).ToString()+"</a>  ";
							}
						}
						else
						{
							if( i<10)
							{
								pageList +="<a href='SoftList.aspx?CatID="+Request.QueryString["CatID"]+"&Page="+(i+1).ToString()+"'>"+(i+1).ToString()+"</a>  ";
							}
						}
					}
				}
				
								
				lbPage.Text=pageList;

				
				//bind pre and next page 
				if(ResultPds.IsFirstPage)
				{
				
					if(!ResultPds.IsLastPage)
					{	
						hplNext.NavigateUrl=Request.Path+"?CatID="+Request.QueryString["CatID"]+"&Page="+Convert.ToString(page+1);
					}
					else
					{
					}
				}
				else if(!ResultPds.IsFirstPage&&!ResultPds.IsLastPage)
				{
					hplPrev.NavigateUrl=Request.Path+"?CatID="+Request.QueryString["CatID"]+"&Page="+Convert.ToString(page-1);
					hplNext.NavigateUrl=Request.Path+"?CatID="+Request.QueryString["CatID"]+"&Page="+Convert.ToString(page+1);
				}
				else
				{
					hplPrev.NavigateUrl=Request.Path+"?CatID="+Request.QueryString["CatID"]+"&Page="+Convert.ToString(page-1);
				}
				dlSofts.DataSource=ResultPds;
				dlSofts.DataBind();
			}
			else
			{
				// An empty result is bound directly and the labels show zero items.
				dlSofts.DataSource=dt;
				dlSofts.DataBind();

				lblCurrentPage.Text="0 - 0";
				lblTotalPage.Text="0"+"页";
				lbPage.Text="<b>1</b> ";
			}
		}

		//计算记录总页数
		private int GetTotalPage(int count,int page)
		{
			int totalPage;
			int howmany=count;
			if(howmany % page==0)
			{
				totalPage=howmany / page;
			}
			else
			{
				totalPage=howmany / page+1;
			}
			return totalPage;
		}

		//是否有下级栏目
		public string HasSubCategory()
		{
			int catID=0;
			if(Request.QueryString["CatID"] != null)
			{
				int.TryParse(Request.QueryString["CatID"], out catID);
			}
			// Returns "none" when the category has no child rows and an empty string otherwise.
			string re="none";
			SoftCategoryDB softCatDB = new SoftCategoryDB();
			SqlDataReader reader=softCatDB.GetSoftCategories(catID);
			if( reader.Read() )
			{
				re = "";
			}
			reader.Close();
			return re;
		}

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			base.OnInit(e);
			InitializeComponent();
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
		}
		#endregion
	}
}
