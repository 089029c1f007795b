/*
 * Admin list of news articles with filtering by keyword and category, adjustable page size,
 * paging, and single or bulk deletion. Search criteria travel in the query string. The search
 * button redirects to this page with keyword, CatID and PageSize, and SearchNews reads them back
 * on every rebind, so paging and deletes keep the current filter. The header select-all script is
 * generated at PreRender from the rows actually bound.
 */
namespace MeltaRo.WebUI.Admin
{
	using System;
	using System.Data;
    using System.Drawing.Drawing2D;
    using System.Drawing.Text;
    using System.Web;
    using System.Web.SessionState;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
	using System.Text;
	using MeltaRo.Utility;

	/// <summary>
	///		News 的摘要说明。
	/// </summary>
	public class News : Page
	{
		#region 表单控件

		protected System.Web.UI.WebControls.Button btnDelete;
		protected System.Web.UI.WebControls.TextBox txtKeyword;
		protected System.Web.UI.WebControls.DropDownList ddlCategory;
		protected System.Web.UI.WebControls.TextBox txtPageSize;
		protected System.Web.UI.WebControls.Button btnSearch;
		protected System.Web.UI.WebControls.Label lblPager;
		protected System.Web.UI.WebControls.TextBox txtPage;
		protected System.Web.UI.WebControls.Button btnJump;
		protected System.Web.UI.WebControls.DataGrid dgNewsList;
		/// <summary>
		/// Hidden field that SetPagerInfo fills with the ID of the paged grid.
		/// </summary>
		protected System.Web.UI.HtmlControls.HtmlInputHidden controlID;

		#endregion

		// 事件处理程序

		#region Page_Load
		private void Page_Load(object sender, System.EventArgs e)
		{
			if(!IsPostBack)
			{
				BindCategories();
				SearchNews();
			}
		}
		#endregion

		#region BindCategories
		private void BindCategories()
		{
			NewsCategoryDB newsCategoryDB = new NewsCategoryDB();
			ddlCategory.Items.Clear();
			// Value "0" stands for all categories and is always first.
			System.Web.UI.WebControls.ListItem li = new System.Web.UI.WebControls.ListItem("所有类别","0");
			ddlCategory.Items.Add(li);
			DataTable dt = newsCategoryDB.GetSortCategories(true);
			for(int i=0;i<dt.Rows.Count;i++)
			{
				string temp = "";
				// Indents by Depth: a Depth 2 category appears as two full-width spaces, "├" and
				// its name, so the list reads as a tree in the order GetSortCategories returns.
				for(int j=0;j<(int)dt.Rows[i]["Depth"];j++)
				{
					temp += "　";
				}
				System.Web.UI.WebControls.ListItem liItem = new System.Web.UI.WebControls.ListItem(temp + "├" + dt.Rows[i]["CategoryName"].ToString(),dt.Rows[i]["CategoryID"].ToString());
				ddlCategory.Items.Add(liItem);
				// Pre-selects the category named by CatID, so after a search redirect the dropdown
				// matches the active filter.
				if(Request.QueryString["CatID"]!=null &&dt.Rows[i]["CategoryID"].ToString()==Request.QueryString["CatID"])
					liItem.Selected = true;				
			}
			dt.Clear();
		}
		#endregion

		#region SearchNews
		private void SearchNews()
		{
			string keyword = Request.QueryString["keyword"];
			int catID = 0;
			// A missing or empty CatID leaves 0, the all-categories value.
			if(Request.QueryString["CatID"] != "" && Request.QueryString["CatID"] != null)
				catID = int.Parse(Request.QueryString["CatID"].Trim());
			NewsDB newsDB = new NewsDB();
			// Pinned articles (IsTop) come first, then the highest ArticleID. The whole result is
			// bound, and the grid shows only the current page of it.
			DataTable dt = newsDB.SearchNews(keyword,catID,0,"Order By IsTop DESC,ArticleID DESC").Tables[0];
            if (Request.QueryString["PageSize"] != null)
            {
                try
                {
                    // A non-numeric PageSize falls back to 20; without the parameter the grid
                    // keeps its own PageSize.
                    dgNewsList.PageSize = int.Parse(Request.QueryString["PageSize"]);
                }
                catch
                {
                    dgNewsList.PageSize = 20;
                }
                txtPageSize.Text = Request.QueryString["PageSize"];
            }
            dgNewsList.DataSource = dt;
            dgNewsList.DataBind();
            // CurrentPageIndex is 0-based, so 1 is added for display.
            SetPagerInfo("dgNewsList", dt.Rows.Count, dgNewsList.CurrentPageIndex + 1, dgNewsList.PageSize);

            for (int i = 0; i < dgNewsList.Items.Count; i++)
            {
                dgNewsList.Items[i].Attributes.Add("onMouseOver", "this.style.backgroundColor='#EDF6FF'");
                dgNewsList.Items[i].Attributes.Add("onMouseOut", "this.style.backgroundColor='#f3f3f3'");
            }

			// The keyword box is refilled from the query string only when it is empty, so a typed
			// keyword is not replaced.
			if(txtKeyword.Text.Trim()=="")
				txtKeyword.Text = Request.QueryString["keyword"];
		}
		#endregion

		#region SetPagerInfo
		private void SetPagerInfo(string controlID,int total,int currentPage,int pagesize)
		{
			this.controlID.Value = controlID;
			// Page count is the total divided by the page size, rounded up. For example, 45
			// articles at 20 per page give 2 with a remainder of 5, hence 3 pages.
			int pageCount = total/pagesize;
			if((total % pagesize) != 0)
				pageCount ++;
			lblPager.Text = "新闻总数：<font color=blue>" + total + "</font>个，一共<font color=blue>" + pageCount + "</font>页，当前页：<font color=red>" + currentPage + "</font>";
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
			this.dgNewsList.PageIndexChanged += new System.Web.UI.WebControls.DataGridPageChangedEventHandler(this.dgNewsList_PageIndexChanged);
			this.dgNewsList.PreRender += new System.EventHandler(this.dgNewsList_PreRender);
			this.dgNewsList.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgNewsList_DeleteCommand);
			this.btnJump.Click += new System.EventHandler(this.btnJump_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		#region dgNewsList_PreRender
		private void dgNewsList_PreRender(object sender, System.EventArgs e)
		{
			try{//如果数据绑定出错则执行恢复操作
				// Controls[0] of a DataGrid is its inner table, whose children are the header,
				// item and footer rows; only the header row holds chkAll.
				foreach  (DataGridItem item in this.dgNewsList.Controls[0].Controls)
				{
					if(item.ItemType == ListItemType.Header)
					{
						CheckBox cbx = (CheckBox)item.FindControl("chkAll");
						StringBuilder sb = new StringBuilder("<script language='javascript'> \n");  
						sb.Append("    function checkStatus() { \n");
						sb.Append("        var bAll = true; \n");  
						sb.Append("        bAll = document.all('" + cbx.ClientID + "').checked; \n");
						// One line is written per bound row, setting its chkItem to the header
						// checkbox's state, so the script covers only the rows of the current
						// page.
						for (int j=0; j < this.dgNewsList.Items.Count; j++)
						{
							sb.Append("        document.all('" + this.dgNewsList.Items[j].Cells[0].FindControl("chkItem").ClientID + "').checked = bAll; \n");
						}
						sb.Append("    } \n");
						sb.Append("</script> \n");
						// The script block is registered only once per request under the key
						// checkStatus.
						if(!this.Page.IsClientScriptBlockRegistered("checkStatus"))  this.Page.RegisterClientScriptBlock("checkStatus",sb.ToString());
						cbx.Attributes.Add("onclick", "checkStatus()");
						break;
					} 
				} 
			}
			catch
			{
				// On any failure, shows an alert and sends the browser back one step in its
				// history.
				Response.Write(WebUtils.ShowMsg("请检查是否输入有误"));
				Response.Write("<script language=javascript>history.back(1)</script>");	
			}
		}
		#endregion
    
		#region dgNewsList_PageIndexChanged
		private void dgNewsList_PageIndexChanged(object source, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
		{
			dgNewsList.CurrentPageIndex = e.NewPageIndex;
			// Setting the index alone changes nothing visible; SearchNews rebinds the data with
			// the new index.
			SearchNews();
		}
		#endregion

		#region btnSearch_Click
		private void btnSearch_Click(object sender, System.EventArgs e)
		{
			// Redirects instead of searching directly, so the criteria land in the query string
			// that SearchNews and later postbacks read. The keyword is URL-encoded, so characters
			// such as spaces or & stay part of it.
			Response.Redirect("News.aspx?keyword=" + Server.UrlEncode(txtKeyword.Text.Trim())+"&CatID="+ddlCategory.SelectedValue+"&PageSize="+txtPageSize.Text);
		}
		#endregion

		#region btnJump_Click
		private void btnJump_Click(object sender, System.EventArgs e)
		{
			try
			{
				// The box holds a 1-based page number, so "3" becomes index 2. A non-number, or
				// any exception raised while rebinding, ends in the catch's message.
				dgNewsList.CurrentPageIndex = int.Parse(txtPage.Text) - 1;
				SearchNews();
			}
			catch
			{
				Response.Write(WebUtils.ShowMsg("请输入正确数值"));
			}
		}
		#endregion

		#region btnDelete_Click
		private void btnDelete_Click(object sender, System.EventArgs e)
		{
			NewsDB newsDB = new NewsDB();
			NewsCategoryDB newsCategoryDB = new NewsCategoryDB();
			for(int i=0;i<dgNewsList.Items.Count;i++)
			{
				// Items and DataKeys share index order, so the checkbox of row i belongs to the
				// article in DataKeys[i].
				CheckBox cb = (CheckBox)dgNewsList.Items[i].FindControl("chkItem");
				if(cb.Checked) 
				{
					newsDB.DeleteNews(int.Parse(dgNewsList.DataKeys[i].ToString()));
				}
			}
			// Category data is reset once, after all checked rows are deleted.
			newsCategoryDB.ResetAllNewsCategories();
			// Returns to the first page, since deleting may remove the page that was shown.
			dgNewsList.CurrentPageIndex=0;
			SearchNews();
		}
		#endregion

		#region dgNewsList_DeleteCommand
		private void dgNewsList_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			NewsDB newsDB = new NewsDB();
			NewsCategoryDB newsCategoryDB = new NewsCategoryDB();
			newsDB.DeleteNews(int.Parse(dgNewsList.DataKeys[e.Item.ItemIndex].ToString()));
			newsCategoryDB.ResetAllNewsCategories();
			// If the deleted row was alone on a later page, the grid steps back one page. With 41
			// articles at 20 per page, deleting the single row on index 2 leaves 40 articles and 2
			// pages, so the index moves to 1.
			if(dgNewsList.Items.Count==1 && dgNewsList.CurrentPageIndex>0)
				dgNewsList.CurrentPageIndex--;
			SearchNews();
		}
		#endregion
	}
}
