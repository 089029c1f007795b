/*
 * Admin list of news articles. The first load fills a category dropdown and a DataGrid filtered by
 * the Status, keyword, CatID and PageSize query parameters. Searching redirects with those values
 * in the URL. Paging, page jumps and deletes rebind through SearchNews, which reruns the query
 * from the current query string. Each delete first logs the article title, then removes the
 * article, its NewsPdt rows and its generated file News_<id> under articles/. PreRender injects a
 * select-all script for the row checkboxes.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using MeltaRo.Utility;
using MeltaRo.Common;
using System.Text;

namespace MeltaRo.Manage
{
	/// <summary>
	/// 文章管理类
	/// </summary>
	public class News : AdminBase
	{
		#region 成员属性

		//文件名
		const string NEWS_FILENAME ="News_";

		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.Button btnDelete;
		protected System.Web.UI.WebControls.TextBox txtKeyword;
		protected System.Web.UI.WebControls.DropDownList ddlCategory;
		protected System.Web.UI.WebControls.TextBox txtPageSize;
		protected System.Web.UI.WebControls.Button btnSearch;
		protected System.Web.UI.WebControls.DataGrid dgNewsList;
		protected System.Web.UI.WebControls.Label lblPager;
		protected System.Web.UI.HtmlControls.HtmlInputHidden controlID;
		protected System.Web.UI.WebControls.TextBox txtPage;
		protected System.Web.UI.WebControls.Button btnJump;
	
	

		#endregion

		#region 页面加载事件
		protected void Page_Load(object sender, System.EventArgs e)
		{
			CheckPower(CurrentAdmin.Powers.Article);
			if(!IsPostBack)
			{
				BindCategories();
				SearchNews();
			}
		}
		#endregion

		#region 绑定新闻类别

		/// <summary>
		/// 绑定新闻类别
		/// </summary>
		private void BindCategories()
		{
			NewsCategoryDB category=new NewsCategoryDB();

			// The list is cleared so rebinding never duplicates entries; the first value, 0,
			// matches the catid default in SearchNews and means all categories.
			ddlCategory.Items.Clear();
			ListItem liAll=new ListItem("所有类别","0");
			ddlCategory.Items.Add(liAll);

			DataTable theData=category.GetSortCategories(true);

			for (int i = 0; i < theData.Rows.Count; i++)
			{
				string preFix="";
				// Indentation follows tree depth: a row with Depth 2 gets two full-width spaces
				// before "├".
				for(int k=0;k<(int)theData.Rows[i]["Depth"];k++)
				{
					preFix+="　";
				}
				ListItem liCategory=new ListItem(preFix+"├"+theData.Rows[i]["CategoryName"].ToString(),theData.Rows[i]["CategoryID"].ToString());
				ddlCategory.Items.Add(liCategory);

				// The CatID parameter preselects its entry; the match is by string, so "05" does
				// not select category 5.
				if(Request.QueryString["CatID"] !=null)
				{
					if(theData.Rows[i]["CategoryID"].ToString()==Request.QueryString["CatID"])
					{
						liCategory.Selected=true;
					}
				}

			}
			theData.Clear();
		}

		#endregion

		#region 查询新闻
		/// <summary>
		/// 查询新闻
		/// </summary>
		private void SearchNews()
		{
			
			// Without a Status parameter, -2 is passed as the display filter.
			int isshow=-2;
			if(!string.IsNullOrEmpty(Request.QueryString["Status"]))
			{
				isshow=int.Parse(Request.QueryString["Status"]);
			}
			string keyword=Request.QueryString["keyword"];
			int catid=0;
			// A missing or empty CatID leaves catid at 0, the all-categories value.
			if(Request.QueryString["CatID"] !="" && Request.QueryString["CatID"] !=null)
			{
				catid=int.Parse(Request.QueryString["CatID"].Trim());
			}		
		
			NewsDB news=new NewsDB();
			// The whole result set is bound and its row count is used as the total, so paging
			// happens in the grid, not in the query.
			DataTable theData=news.SearchNews(keyword,catid,0,isshow,"Order By IsTop DESC,AddTime DESC").Tables[0];

			if(Request.QueryString["PageSize"] !=null)
			{
				// An unparseable PageSize falls back to 20, while the text box still shows the raw
				// value; with no parameter the grid keeps its current page size.
				try
				{
					dgNewsList.PageSize=int.Parse(Request.QueryString["PageSize"]);
				}
				catch
				{
					dgNewsList.PageSize=20;
				}
				txtPageSize.Text=Request.QueryString["PageSize"];
			}
			dgNewsList.DataSource=theData;
			dgNewsList.DataBind();

			// CurrentPageIndex is zero-based, so 1 is added to show a one-based page number.
			SetPagerInfo("dgNewsList",theData.Rows.Count,dgNewsList.CurrentPageIndex+1,dgNewsList.PageSize); //设置分页按钮信息

			//恢复列表右背景色
			for (int i=0;i<dgNewsList.Items.Count;i++)
			{
				// Row attributes can only be added after DataBind has created the items, and they
				// are added again on every bind.
				dgNewsList.Items[i].Attributes.Add("onMouseOver","this.style.backgroundColor='#EDF6FF'");
				dgNewsList.Items[i].Attributes.Add("onMouseOut","this.style.backgroundColor='#ffffff'");
			}
			// The box is filled from the query only when empty, so text typed before a postback is
			// kept.
			if(txtKeyword.Text.Trim()=="")
			{
				txtKeyword.Text=Request.QueryString["keyword"];
			}
		
		}
		#endregion

		#region 设置分页
		
		/// <summary>
		/// 设置分页
		/// </summary>
		/// <param name="controlID">控件ID</param>
		/// <param name="total">总数</param>
		/// <param name="currentPage">当前页</param>
		/// <param name="pagesize">页面容量</param>
		private void SetPagerInfo(string controlID,int total,int currentPage,int pagesize)
		{
			// The grid's ID goes into the hidden field for the page's client-side pager.
			this.controlID.Value=controlID;//将控件ID赋给隐藏域
			// Ceiling division: 45 rows at 20 per page gives 2 with remainder 5, so 3 pages.
			int totalpage=total/pagesize;
			if(total%pagesize !=0)totalpage++;
			lblPager.Text="新闻总数：<font color=blue>"+total+"</font>个，一共<font color=blue>"+totalpage+"</font>页，当前页：<font color=red>"+currentPage+"</font>";
					
		}
		#endregion
								
		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			// InitializeComponent wires the grid's paging and delete events during init, before
			// postback events are raised.
			base.OnInit(e);
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			this.dgNewsList.PageIndexChanged += new System.Web.UI.WebControls.DataGridPageChangedEventHandler(this.dgNewsList_PageIndexChanged);
			this.dgNewsList.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgNewsList_DeleteCommand);

		}
		#endregion

		//修改列表分页事件
		#region dgNewsList_PageIndexChanged

		private void dgNewsList_PageIndexChanged(object source, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
		{
			// The grid does not change pages by itself; setting the index and rebinding shows the
			// new page.
			dgNewsList.CurrentPageIndex = e.NewPageIndex;
			SearchNews();
		}
		#endregion

		//全选

		#region dgNewsList_PreRender
		protected void dgNewsList_PreRender(object sender, System.EventArgs e)
		{
			try
			{
				// A DataGrid's first child control is its table, whose children are the grid
				// items; the loop stops at the header row.
				foreach (DataGridItem dgi in dgNewsList.Controls[0].Controls) 
				{
					if (dgi.ItemType == ListItemType.Header) 
					{ 
						CheckBox chkAll = (CheckBox) dgi.FindControl("chkAll"); 
						StringBuilder checkAll = new StringBuilder("<script language='javascript'> \n"); 
						checkAll.Append("    function checkStatus() { \n"); 
						checkAll.Append("        var bAll = true; \n"); 
						// The script sets every row's checkbox to the header checkbox's state,
						// using ClientIDs of the rows rendered in this request.
						checkAll.Append("        bAll = document.all('" + chkAll.ClientID + "').checked; \n"); 
						for (int i = 0; i < dgNewsList.Items.Count; i ++) 
						{ 
							checkAll.Append("        document.all('" +dgNewsList.Items[i].Cells[0].FindControl("chkItem").ClientID +"').checked = bAll; \n"); 
						} 
						checkAll.Append("    } \n"); 
						checkAll.Append("</script> \n"); 

						// The block is registered once per request under the key "checkStatus".
						if (!this.Page.IsClientScriptBlockRegistered("checkStatus")) 
							this.Page.RegisterClientScriptBlock("checkStatus",checkAll.ToString()); 
						chkAll.Attributes.Add("onclick","checkStatus()"); 
						 
						return; 
					} 
				}
			}
			catch
			{
				// A failure, such as a header without chkAll, shows an alert and sends the browser
				// back one page.
				Response.Write(Utils.ShowMsg("请检查是否输入有误"));
				Response.Write("<script language=javascript>history.back(1)</script>");
			}
		}
		#endregion


		//搜索新闻
		#region btnSearch_Click
		protected void btnSearch_Click(object sender, System.EventArgs e)
		{
			// The redirect starts a fresh GET, so the grid opens on its first page with the new
			// filters.
			Response.Redirect("News.aspx?Status="+Request.QueryString["Status"]+"&keyword="+txtKeyword.Text.Trim()+"&CatID="+ddlCategory.SelectedValue+"&PageSize="+txtPageSize.Text);
		}
		#endregion

		//跳转页面
		#region btnJump_Click
		protected void btnJump_Click(object sender, System.EventArgs e)
		{
			try
			{
				// The entered number is one-based; non-numeric input throws, which the catch turns
				// into a message.
				dgNewsList.CurrentPageIndex = int.Parse(txtPage.Text)-1;
				SearchNews();
			}
			catch
			{
				Utils.ShowMsg2(this,"请输入正确数值");
			}
		}
		#endregion

		//删除按钮
		#region btnDelete_Click
		protected void btnDelete_Click(object sender, System.EventArgs e)
		{
			NewsDB news=new NewsDB();
			NewsCategoryDB category=new NewsCategoryDB();
			string fileName="";
			int deleted=0;
			// DataKeys[i] is aligned with Items[i], so each checked row maps to its article id.
			for (int i = 0; i < dgNewsList.Items.Count; i ++) 
			{
				CheckBox cb =(CheckBox)dgNewsList.Items[i].FindControl("chkItem");
				if(cb.Checked)
				{
					int id=int.Parse(dgNewsList.DataKeys[i].ToString());
                    // The log entry is written before the delete because the title is read from
                    // the article record.
                    new EventLogDB().AddEventLog(CurrentAdmin.AdminID, CurrentAdmin.AdminName,
                        MeltaRo.Entity.EventType.删除, MeltaRo.Entity.EventModel.文章资讯,
                        "删除新闻:" + news.GetNewsDetails(id).Title,
                        Request.UserHostAddress, DateTime.Now);

					news.DeleteNews(id);
					NewsPdtDB newspdt=new NewsPdtDB();
					newspdt.DeleteNewsPdt(id);
					fileName=NEWS_FILENAME+dgNewsList.DataKeys[i].ToString();
					Utils.DeleteFile(fileName,"articles/");
					deleted++;
				}
			}
			// When every row on a later page is deleted, the index steps back one page: deleting
			// all 5 rows on page 3 moves to index 1.
			if(deleted>0 && deleted==dgNewsList.Items.Count && dgNewsList.CurrentPageIndex>0)
			{
				dgNewsList.CurrentPageIndex--;
			}
			SearchNews();
		}
		#endregion

		#region dgNewsList_DeleteCommand
		protected void dgNewsList_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			NewsDB news=new NewsDB();
			NewsCategoryDB category=new NewsCategoryDB();
			// The clicked row's ItemIndex selects its key from DataKeys.
			int id=int.Parse(dgNewsList.DataKeys[e.Item.ItemIndex].ToString());

            new EventLogDB().AddEventLog(CurrentAdmin.AdminID, CurrentAdmin.AdminName,
                MeltaRo.Entity.EventType.删除, MeltaRo.Entity.EventModel.文章资讯,
                "删除新闻:" + news.GetNewsDetails(id).Title,
                Request.UserHostAddress, DateTime.Now);

			news.DeleteNews(id);
			NewsPdtDB newspdt=new NewsPdtDB();
			newspdt.DeleteNewsPdt(id);
			string fileName=NEWS_FILENAME+id;
			Utils.DeleteFile(fileName,"articles/");
			
			// Removing the only row on a later page steps back one page before rebinding.
			if(dgNewsList.Items.Count==1 && dgNewsList.CurrentPageIndex>0)
			{
				dgNewsList.CurrentPageIndex--;
			}
			SearchNews();
		}
		#endregion

	}
}
