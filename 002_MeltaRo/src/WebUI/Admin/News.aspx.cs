/*
 * Lists news articles in a paged grid with keyword, category and page-size filters, and deletes
 * them singly or by checked rows. The filters live in the query string. btnSearch_Click only
 * redirects with keyword, CatID and PageSize, and SearchNews reads them back on each bind, so
 * paging, jumping and deleting keep the current filter. Each delete removes the database row and
 * the article's generated file, then rebinds through SearchNews.
 */
using System;
using System.Data;
using System.Web.UI.WebControls;
using System.Text;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;
namespace MeltaRo.WebUI.Admin
{
	/// <summary>
	/// News 的摘要说明。
	/// </summary>
	public class News : AdminBase
	{
		#region 声明控件
		protected System.Web.UI.WebControls.Button btnDelete;
		protected System.Web.UI.WebControls.TextBox txtKeyword;
		protected System.Web.UI.WebControls.DropDownList ddlCategory;
		protected System.Web.UI.WebControls.TextBox txtPageSize;
		protected System.Web.UI.WebControls.Button btnSearch;
		protected System.Web.UI.WebControls.Label lblPager;
		protected System.Web.UI.WebControls.TextBox txtPage;
		protected System.Web.UI.WebControls.Button btnJump;
		protected System.Web.UI.WebControls.DataGrid dgNewsList;
		protected System.Web.UI.HtmlControls.HtmlInputHidden controlID;
		#endregion

		private void Page_Load(object sender, System.EventArgs e)
		{
			if(!IsPostBack)
			{
				BindCategories();
				SearchNews();
			}
		}

		#region 绑定新闻类别
		private void BindCategories()
		{
			NewsCategoryDB newsCategory = new NewsCategoryDB();
			// The list is rebuilt from scratch, and its first item, valued 0, stands for all
			// categories.
			ddlCategory.Items.Clear();

			ListItem lItem = new ListItem("所有类别","0");
			ddlCategory.Items.Add(lItem);

			DataTable dt=newsCategory.GetSortCategories(true);
			for(int i=0; i<dt.Rows.Count; i++)
			{
				string strTemp="";
				// Each level of Depth adds one full-width space before the ├ marker, so a depth-2
				// category shows two spaces, then ├, then its name.
				for(int j=0;j<(int)dt.Rows[i]["Depth"];j++)
				{
					strTemp=strTemp+"　";
				}
				ListItem dItem = new ListItem(strTemp+"├"+dt.Rows[i]["CategoryName"].ToString(),dt.Rows[i]["CategoryID"].ToString());
				ddlCategory.Items.Add(dItem);
				// Preselecting the item whose id equals CatID keeps the dropdown on the filter
				// after the search redirect.
				if(Request.QueryString["CatID"] != null)
				{
					if(dt.Rows[i]["CategoryID"].ToString()==Request.QueryString["CatID"])
						dItem.Selected = true;
				}
			}
			dt.Clear();
		}

		#endregion

		#region 搜索新闻
		private void SearchNews()
		{
			string strKeyword=Request.QueryString["keyword"];
			int iCategoryID=0;
			// An absent or empty CatID leaves 0, the same value as the all-categories item. A
			// non-numeric CatID throws.
			if(Request.QueryString["CatID"]!="" && Request.QueryString["CatID"] != null)
				iCategoryID = int.Parse(Request.QueryString["CatID"].Trim());

			NewsDB newsDB=new NewsDB();

			// Pinned articles come first, then the rest by descending id.
			DataTable dt1=newsDB.SearchNews(strKeyword,iCategoryID,0,"Order By IsTop DESC,ArticleID DESC").Tables[0];
			
			if(Request.QueryString["PageSize"]!=null)
			{
				try
				{
					// A PageSize that fails to parse falls back to 20, but the raw text is still
					// echoed into the box.
					dgNewsList.PageSize=int.Parse(Request.QueryString["PageSize"]);
				}
				catch
				{
					dgNewsList.PageSize=20;
				}
				txtPageSize.Text=Request.QueryString["PageSize"];
			}

			dgNewsList.DataSource=dt1;
			dgNewsList.DataBind();
			// The total is the row count of the whole result, not of one page, and the current
			// page is shown one-based.
			SetPagerInfo("dgNewsList",dt1.Rows.Count,dgNewsList.CurrentPageIndex+1,dgNewsList.PageSize);

			for(int i=0;i<dgNewsList.Items.Count;i++)   
			{
				dgNewsList.Items[i].Attributes.Add("onMouseOver", "this.style.backgroundColor='#EDF6FF'");
				dgNewsList.Items[i].Attributes.Add("onMouseOut", "this.style.backgroundColor='#f3f3f3'");
			}
			if(txtKeyword.Text.Trim()=="")
				this.txtKeyword.Text=Request.QueryString["keyword"]; 
		}
		#endregion

		#region 分页
		private void SetPagerInfo(string controlID,int total,int currentPage,int pagesize)
		{
			this.controlID.Value=controlID;
			// Pages round up. For example, 45 articles at 20 per page give 2 full pages plus 1 for
			// the remainder, 3 in all, while 40 give exactly 2.
			int pages=total/pagesize;
			if(total%pagesize!=0)
				pages++;
			lblPager.Text="新闻总数：<font color=blue>"+total
				+"</font>个，一共<font color=blue>"+pages		+"</font>页，当前页：<font color=red>"+currentPage+"</font>";
		}
		#endregion 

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
			this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
			this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
			this.dgNewsList.PageIndexChanged += new DataGridPageChangedEventHandler(this.dgNewsList_PageIndexChanged);
			this.dgNewsList.PreRender += new System.EventHandler(this.dgNewsList_PreRender);
			this.dgNewsList.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgNewsList_DeleteCommand);
			this.btnJump.Click += new System.EventHandler(this.btnJump_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		#region 全选按钮
		private void dgNewsList_PreRender(object sender, System.EventArgs e)
		{
			try
			{
				// Controls[0] is the grid's inner table. Only its header row is processed, and the
				// method returns once the script is built.
				foreach(DataGridItem dg in dgNewsList.Controls[0].Controls)
				{
					if(dg.ItemType==ListItemType.Header)
					{
						CheckBox cbAll=(CheckBox)dg.FindControl("chkAll");
						StringBuilder stb=new StringBuilder("<script language='javascript'> \n");
						stb.Append("    function checkStatus() { \n");
						stb.Append("        var bAll = true; \n");
						stb.Append("        bAll = document.all('" + cbAll.ClientID + "').checked; \n");
						for(int i=0;i<dgNewsList.Items.Count;i++)
						{
							// The script gets one line per row on the current page, setting that
							// row's chkItem to the header box's state.
							stb.Append("        document.all('" + ((TableRow)dgNewsList.Items[i]).Cells[0].FindControl("chkItem").ClientID + "').checked = bAll; \n");
						}
						stb.Append("    } \n");
						stb.Append("</script> \n");
						//通知浏览器，客户端脚本的名称是checkStatus 
						if(!Page.IsClientScriptBlockRegistered("checkStatus"))
							Page.RegisterClientScriptBlock("checkStatus", stb.ToString());
						cbAll.Attributes.Add("onclick", "checkStatus()");
						return;
					}
				}
			}
			catch
			{
				Response.Write(WebUtils.ShowMsg("请检查是否输入有误"));
				Response.Write("<script language=javascript>history.back(1)</script>");
			}
		}
		#endregion

		#region 跳页
		private void dgNewsList_PageIndexChanged(object source, DataGridPageChangedEventArgs e)
		{
			dgNewsList.CurrentPageIndex=e.NewPageIndex;
			SearchNews();
		}
		#endregion

		private void btnSearch_Click(object sender, System.EventArgs e)
		{
			Response.Redirect("News.aspx?keyword="+txtKeyword.Text.Trim()+"&CatID="+ddlCategory.SelectedValue+"&PageSize="+txtPageSize.Text);
		}

		private void btnJump_Click(object sender, System.EventArgs e)
		{
			try
			{
				// The box takes a one-based page number, so entering 3 sets index 2. Text that
				// fails to parse lands in the catch and is reported.
				dgNewsList.CurrentPageIndex=int.Parse(txtPage.Text)-1;
				SearchNews();
			}
			catch
			{
				Response.Write(WebUtils.ShowMsg("请输入正确数值"));
			}
		}
		#region 删除按钮
		private void btnDelete_Click(object sender, System.EventArgs e)
		{
			NewsDB myNews = new NewsDB();
			NewsCategoryDB nc = new NewsCategoryDB();
			string strFileName = ""; 
			// Checked rows are matched to DataKeys by their position on the current page.
			for(int i=0;i<dgNewsList.Items.Count;i++)
			{
				CheckBox cb=(CheckBox)dgNewsList.Items[i].FindControl("chkItem");
				if(cb.Checked)
				{
					myNews.DeleteNews(int.Parse(dgNewsList.DataKeys[i].ToString()));
					// The generated file is News_ plus the id, so article 57 maps to News_57 under
					// articles/.
					strFileName="News_"+dgNewsList.DataKeys[i].ToString();
					WebUtils.DeleteFile(strFileName,"articles/");
				}
			}
			// Deletions can shrink the result below the current page, so the grid returns to the
			// first page.
			dgNewsList.CurrentPageIndex=0;
			SearchNews();
		}
		#endregion

		#region 删除
		private void dgNewsList_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			NewsDB myNews = new NewsDB();
			NewsCategoryDB nc = new NewsCategoryDB();
			myNews.DeleteNews(int.Parse(dgNewsList.DataKeys[e.Item.ItemIndex].ToString()));
			string strFileName="News_"+dgNewsList.DataKeys[e.Item.ItemIndex].ToString();
			WebUtils.DeleteFile(strFileName,"articles/");

			// When the only row on a page past the first is deleted, the index steps back so the
			// rebind does not target a page that no longer exists.
			if(dgNewsList.Items.Count==1 && dgNewsList.CurrentPageIndex>0)
				dgNewsList.CurrentPageIndex--;
			SearchNews();
		}

		#endregion

	}
}
