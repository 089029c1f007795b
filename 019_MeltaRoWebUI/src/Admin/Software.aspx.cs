/*
 * Lists software records for administrators, filtered by keyword and category, with paging,
 * per-row delete and delete of checked rows. The filter lives in the query string: btnSearch
 * redirects with keyword, CatID and PageSize, and SearchSoftware reads them back on every rebind.
 * The grid keeps its page index across postbacks. The paging, delete and jump handlers change
 * CurrentPageIndex first and then call SearchSoftware. At PreRender the header's check-all box is
 * wired to a script that sets every row checkbox on the current page.
 */
namespace MeltaRo.WebUI.Admin
{
	using System;
	using System.Data;
	using System.Text;
	using System.Web;
	using System.Web.UI;
	using System.Web.SessionState;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using System.Data.OleDb;
	using MeltaRo.Utility;
	
	public class Software : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Button btnDelete;
		protected System.Web.UI.WebControls.TextBox txtKeyword;
		protected System.Web.UI.WebControls.DropDownList ddlCategory;
		protected System.Web.UI.WebControls.Button btnSearch;
		protected System.Web.UI.WebControls.DataGrid dgSoftwareList;
		protected System.Web.UI.WebControls.Label lblPager;
		protected System.Web.UI.WebControls.TextBox txtPage;
		protected System.Web.UI.WebControls.Button btnJump;
		protected System.Web.UI.WebControls.TextBox txtPageSize;

		protected System.Web.UI.HtmlControls.HtmlInputHidden controlID;
	
		private void Page_Load(object sender, System.EventArgs e)
		{
			if(!IsPostBack)
			{
				BindCategories();
				SearchSoftware();
			}
		}

		/// <summary>
		/// 绑定类别信息
		/// </summary>
		private void BindCategories()
		{
			//*****类型(转换成树形结构在界面显示)*****
			SoftCategoryDB sortDB=new SoftCategoryDB();
			ddlCategory.Items.Clear();
			ListItem firstItem=new ListItem("所有类别","0");
			ddlCategory.Items.Add(firstItem);
			DataTable tree=sortDB.GetSortCategories(true);
			for(int i=0;i<tree.Rows.Count;i++)
				
			{
				string nbsp="";
				// Each level of Depth adds one full-width space. For example, depth 2 gives two
				// spaces followed by "├Name".
				for(int j=0;j<(int)tree.Rows[i]["Depth"];j++)
				{
					nbsp+="　";
				}
				ListItem li=new ListItem(nbsp+"├"+tree.Rows[i]["CategoryName"].ToString(),tree.Rows[i]["CategoryID"].ToString());
				ddlCategory.Items.Add(li);
				// The comparison is on strings, so CatID "05" does not select category "5".
				if(Request.QueryString["CatID"]!=null && tree.Rows[i]["CategoryID"].ToString()==Request.QueryString["CatID"])
				{
					li.Selected=true;
				}
			}
			tree.Clear();
		}

		/// <summary>
		/// 通过关键词找出软件
		/// </summary>
		private void SearchSoftware()
		{
			string keyword=Request.QueryString["keyword"];
			int ctID=0; 
			// A missing or empty CatID leaves ctID at 0, the value of the "所有类别" entry.
			if(Request.QueryString["CatID"]!="" && Request.QueryString["CatID"]!=null)
			{
				ctID=int.Parse(Request.QueryString["CatID"].Trim());
			}
			SoftInfoDB softInfoDB=new SoftInfoDB();
			// The whole result is loaded into one table. Its row count becomes the total shown in
			// the pager text.
			DataTable dtSoftwares=softInfoDB.SearchSoftwares(keyword,ctID,0,"Order By IsCommend DESC,SoftID DESC").Tables[0];
			
			//*****显示相关数量和页码信息*****
			if(Request.QueryString["PageSize"]!=null)
			{
				//非有效值时给默认值20
				try
				{
					// A PageSize that does not parse falls back to 20, but the raw text is still
					// echoed into txtPageSize. With no PageSize parameter, the grid keeps its own
					// setting.
					dgSoftwareList.PageSize=int.Parse(Request.QueryString["PageSize"]);
				}
				catch
				{
					dgSoftwareList.PageSize=20;
				}
				txtPageSize.Text=Request.QueryString["PageSize"];
			}
			dgSoftwareList.DataSource=dtSoftwares;
			dgSoftwareList.DataBind();
			// The page number is passed 1-based for display.
			SetPagerInfo("dgSoftwareList",dtSoftwares.Rows.Count,dgSoftwareList.CurrentPageIndex+1,dgSoftwareList.PageSize);
			
			for(int i=0;i<dgSoftwareList.Items.Count;i++)
			{
				dgSoftwareList.Items[i].Attributes.Add("onMouseOver","this.style.backgroundColor='#EDF6FF'");
				dgSoftwareList.Items[i].Attributes.Add("onMouseOut","this.style.backgroundColor='#f3f3f3'");
			}

			if(txtKeyword.Text.Trim()==""){txtKeyword.Text=Request.QueryString["keyword"];}
		}
		private void SetPagerInfo(string controlID,int total,int currentPage,int pagesize)
		{
			this.controlID.Value=controlID;
			// The page count is rounded up: 45 rows at 20 per page give 2 full pages plus a
			// remainder of 5, so 3 pages. A total of 0 gives 0 pages.
			int pageCount=total/pagesize;
			if((total%pagesize)!=0)
			{
				pageCount+=1;
			}
			this.lblPager.Text="软件总数：<font color=blue>" + total + "</font>个，一共<font color=blue>" + pageCount + "</font>页，当前页：<font color=red>" + currentPage + "</font>";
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
		///		设计器支持所需的方法 - 不要使用代码编辑器修改
		///		此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
			this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
			this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
			this.dgSoftwareList.PageIndexChanged += new System.Web.UI.WebControls.DataGridPageChangedEventHandler(this.dgSoftwareList_PageIndexChanged);
			this.dgSoftwareList.PreRender += new System.EventHandler(this.dgSoftwareList_PreRender);
			this.dgSoftwareList.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgSoftwareList_DeleteCommand);
			this.btnJump.Click += new System.EventHandler(this.btnJump_Click);
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion

		private void dgSoftwareList_PreRender(object sender, System.EventArgs e)
		{
			try
			{
				// The grid's first child control is its inner table, whose children include the
				// header item.
				foreach(DataGridItem dgi in dgSoftwareList.Controls[0].Controls)
				{
					if(dgi.ItemType==ListItemType.Header)
					{
						CheckBox chkAll=(CheckBox)dgi.FindControl("chkAll");

						//数据表中 chkItem为Item里面的复选框
						StringBuilder sb=new StringBuilder("<script language='javascript'> \n");
							sb.Append("    function checkStatus() { \n");
							sb.Append("        var bAll = true; \n");
							// One assignment is emitted per row currently in Items, so check-all
							// reaches only the rows on the page being shown.
							sb.Append("        bAll = document.all('"+chkAll.ClientID+"').checked; \n");

						for(int i=0; i<dgSoftwareList.Items.Count;i++)
						{
							sb.Append("        document.all('"+dgSoftwareList.Items[i].Cells[0].FindControl("chkItem").ClientID+"').checked = bAll; \n");
						}
						sb.Append("    } \n");
						sb.Append("</script> \n");
						if(!this.Page.IsClientScriptBlockRegistered("checkStatus"))
						{
							this.Page.RegisterClientScriptBlock("checkStatus",sb.ToString());
						}
						chkAll.Attributes.Add("onclick","checkStatus()");
						break;
					}
				}
			}
			catch
			{
				// Any exception while building the script shows a message and sends the browser
				// back one page.
				Response.Write(WebUtils.ShowMsg("请检查是否输入有误"));
				Response.Write("<script language=javascript>history.back(1)</script>");
			}
			
		}
		
		private void dgSoftwareList_PageIndexChanged(object source, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
		{
			// 设置当前页
			dgSoftwareList.CurrentPageIndex = e.NewPageIndex;
			SearchSoftware();
			
		}
		private void btnSearch_Click(object sender, System.EventArgs e)
		{
			// Because this is a fresh GET, the grid starts again at its first page with the new
			// filter.
			Response.Redirect("Software.aspx?keyword="+txtKeyword.Text.Trim()+"&CatID="+this.ddlCategory.SelectedValue+"&PageSize="+txtPageSize.Text);
		}

		private void dgSoftwareList_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			int SoftID=int.Parse(this.dgSoftwareList.DataKeys[e.Item.ItemIndex].ToString());
			SoftInfoDB softInfoDB=new SoftInfoDB();
			softInfoDB.DeleteSoftInfo(SoftID);
			// Deleting the only row on a later page would leave the index past the end. For
			// example, on page 3 holding one row, the index steps back to page 2.
			if(dgSoftwareList.Items.Count==1 && dgSoftwareList.CurrentPageIndex>0) dgSoftwareList.CurrentPageIndex--;
			SearchSoftware();
		}

		private void btnDelete_Click(object sender, System.EventArgs e)
		{
			SoftInfoDB softInfoDB=new SoftInfoDB();
			int deleted=0;
			for(int i=0;i<dgSoftwareList.Items.Count;i++)
			{
				CheckBox chkItem=(CheckBox)dgSoftwareList.Items[i].FindControl("chkItem");
				if(chkItem.Checked)
				{
					softInfoDB.DeleteSoftInfo(int.Parse(dgSoftwareList.DataKeys[i].ToString()));
					deleted++;
				}
			}
			// The same step-back happens when every row on a non-first page was checked and
			// deleted.
			if(deleted>0 && deleted==dgSoftwareList.Items.Count && dgSoftwareList.CurrentPageIndex>0) dgSoftwareList.CurrentPageIndex--;
			SearchSoftware();
		}

		private void btnJump_Click(object sender, System.EventArgs e)
		{
			try
			{
				// The page is typed 1-based and converted to the grid's 0-based index. A
				// non-numeric entry lands in the catch.
				dgSoftwareList.CurrentPageIndex=int.Parse(this.txtPage.Text)-1;
				SearchSoftware();
			}
			catch
			{
				Response.Write(WebUtils.ShowMsg("请输入正确数值"));
			}
		}
	}
}
