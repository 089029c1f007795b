/*
 * Admin page that lists stock-in records with paging and four search modes, all driven by the
 * query string. Page_Load checks the admin's Power string for "Storage". On first load it calls
 * BindStorages and shows the search inputs that match SearchType. Search and the GO box never
 * query directly. They build a Storage.aspx URL with SearchType, Keyword and Page and send the
 * browser there, so BindStorages always reads its filter from the request. Deletes act on the rows
 * bound in the current request and then rebind the grid.
 */
using System;
using System.Data;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;

namespace MeltaRo.WebUI.Admin
{
	/// <summary>
	/// Storage 的摘要说明。
	/// </summary>
	public class Storage : AdminBase
	{
		protected System.Web.UI.WebControls.TextBox txtKeyword;
		protected System.Web.UI.WebControls.DataGrid dgStorageList;
		protected System.Web.UI.WebControls.Button btnSearch;
		protected System.Web.UI.WebControls.Button btnDelete;
		protected System.Web.UI.WebControls.HyperLink hplPrev;
		protected System.Web.UI.WebControls.HyperLink hplNext;
		protected System.Web.UI.WebControls.Label lbPage;
		protected System.Web.UI.WebControls.Label lblTotalPage;
		protected System.Web.UI.WebControls.Label lblCurrentPage;
		protected System.Web.UI.WebControls.TextBox txtGOPage;
		protected System.Web.UI.WebControls.Button btnGo;
		protected System.Web.UI.WebControls.DropDownList ddlSearchType;
		protected System.Web.UI.WebControls.TextBox txtStorageFrom;
		protected System.Web.UI.WebControls.TextBox txtStorageTo;
		protected System.Web.UI.WebControls.Label lblTo;
		protected System.Web.UI.HtmlControls.HtmlInputHidden controlID;
	
		private void Page_Load(object sender, System.EventArgs e)
		{
			AdminDB adminMan = new AdminDB();
			// IndexOf makes this a substring test, so any Power text containing "Storage" passes,
			// including one that only holds "StorageAdd". Response.End stops the request, so
			// nothing below runs for a denied user.
			if(adminMan.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID).Power.IndexOf("Storage")<0)
			{  
				Response.Write( WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
				Response.Write( WebUtils.Redirect("Main.aspx") );
				Response.End();
			}
			
			if(!IsPostBack)
			{
				// When the user cancels the confirm, the script returns false and the postback is
				// cancelled, so btnDelete_Click only runs after the user accepts.
				btnDelete.Attributes.Add("onclick","javascript:return confirm('确认要删除选中的记录吗？')");

                // The grid is bound only on first load; handlers that change data on postback call
                // BindStorages themselves.
                BindStorages();

				if(Request.QueryString["SearchType"]!=null)
				{				  
					// Modes 1, 2 and any unknown value hide every input. Mode 3 shows the keyword
					// box, and mode 4 shows the from/to range boxes.
					switch(Request.QueryString["SearchType"].ToString())		
					{
						case "1":
							txtKeyword.Visible=false;
							txtStorageFrom.Visible=false;
							txtStorageTo.Visible=false;
							lblTo.Visible=false;
							
							break;
						case "2":
							txtKeyword.Visible=false;
							txtStorageFrom.Visible=false;
							txtStorageTo.Visible=false;
							lblTo.Visible=false;
							break;
						case "3":
							txtKeyword.Visible=true;
							txtStorageFrom.Visible=false;
							txtStorageTo.Visible=false;
							lblTo.Visible=false;
							txtKeyword.Text=Request.QueryString["Keyword"].ToString();
							break;
						case "4":
							txtKeyword.Visible=false;
							txtStorageFrom.Visible=true;
							txtStorageTo.Visible=true;
							lblTo.Visible=true;
							// In mode 4, Keyword holds "from^to" as built by btnSearch_Click, so
							// "10^50" fills 10 and 50. A Keyword without '^' makes the [1] index
							// throw, and a missing Keyword throws on ToString.
							txtStorageFrom.Text=Request.QueryString["Keyword"].ToString().Split('^')[0];
							txtStorageTo.Text=Request.QueryString["Keyword"].ToString().Split('^')[1];
							break;
						default:
							txtKeyword.Visible=false;
							txtStorageFrom.Visible=false;
							txtStorageTo.Visible=false;
							lblTo.Visible=false;
							break;

					}
					ddlSearchType.SelectedValue=Request.QueryString["SearchType"].ToString()==""?"1":Request.QueryString["SearchType"].ToString();
				}
				else
				{
					txtKeyword.Visible=false;
					txtStorageFrom.Visible=false;
					txtStorageTo.Visible=false;
					lblTo.Visible=false;
				}
				
			}
		}
	
		/// <summary>
		/// Reads keyword, Page and SearchType from the query string, defaulting to "", 1 and "1".
		/// QueryString keys are case-insensitive, so "keyword" and "Keyword" are the same value.
		/// SearchStorages returns one page of rows and sets UserCount to the total match count.
		/// BindStorages uses both to fill the grid, the range label, the numbered page links and
		/// the prev/next links.
		/// </summary>
		private void BindStorages()
		{
			int pageSize=dgStorageList.PageSize;
			string keyword="";
			int currentPageIndex=1;
			string searchType="1";
			if(Request.QueryString["keyword"]!=null && Request.QueryString["keyword"]!="")
				keyword=Request.QueryString["keyword"].ToString();
			if(Request.QueryString["Page"]!=null && Request.QueryString["Page"]!="")
				currentPageIndex=int.Parse(Request.QueryString["Page"].Trim());
			if(Request.QueryString["SearchType"]!=null && Request.QueryString["SearchType"]!="")
				searchType=Request.QueryString["SearchType"].Trim();
			int UserCount=0;
			
			StorageDB storageMan=new StorageDB();
			DataTable tb=storageMan.SearchStorages(keyword,searchType,currentPageIndex,pageSize,ref UserCount).Tables[0];
			int totalPage=GetTotalPage(UserCount,pageSize);
			
			if(tb.Rows.Count!=0)
			{
				lblTotalPage.Text="<b>" + totalPage + "</b>页 <b>" + UserCount + "</b>条纪录";
			
				string tmpStr="0 - 0";
				if(tb.Rows.Count!=0)
				{
					// For example, with pageSize 10 and UserCount 23, page 2 gives "11 - 20". Page
					// 3 gives "21 - 23", because 30 is not below 23.
					if(currentPageIndex*pageSize<UserCount)
						tmpStr = ((currentPageIndex-1)*pageSize+1).ToString() + " - " + (currentPageIndex * pageSize).ToString();
					else
						tmpStr = ((currentPageIndex-1)*pageSize+1).ToString() + " - " + UserCount ;
				}
				lblCurrentPage.Text = tmpStr;

				string PageStr="";
				// The current page is always shown in bold. From page 5 on, links cover i from
				// current-5 to current+4; for current 7 that is pages 3 to 12. Below page 5, only
				// the first ten pages get links.
				for(int i=0;i<totalPage;i++)
				{
					if(i+1==currentPageIndex)
						PageStr += "<b>" + (i+1) + "</b>  " ;
					else if(currentPageIndex>=5)
					{
						// The values are escaped because they sit inside a single-quoted href
						// attribute.
						if(i>currentPageIndex-6 && i<currentPageIndex+5)
							PageStr += "<a href='Storage.aspx?SearchType=" + EncodeQueryValue(Request.QueryString["SearchType"]) + "&Keyword="+EncodeQueryValue(Request.QueryString["Keyword"])+"&Page=" + (i+1).ToString() + "'>" + (i+1) + "</a>  " ;
					}
					else if(i<10)
						PageStr += "<a href='Storage.aspx?SearchType=" + EncodeQueryValue(Request.QueryString["SearchType"]) + "&Keyword="+EncodeQueryValue(Request.QueryString["Keyword"])+"&Page=" + (i+1).ToString() + "'>" + (i+1) + "</a>  " ;

				}
				lbPage.Text= PageStr ;

				// The first page gets only a next link, unless it is also the last page. Middle
				// pages get both links, and the last page gets only a previous link. A Page beyond
				// totalPage also falls into the last branch.
				if(currentPageIndex==1)		//第一页
				{
					if(currentPageIndex!=totalPage)		//下一页
						hplNext.NavigateUrl="Storage.aspx?SearchType=" + Request.QueryString["SearchType"] + "&Keyword="+Request.QueryString["Keyword"]+"&Page="+Convert.ToString(currentPageIndex+1);
				}
				else if(currentPageIndex!=1 && currentPageIndex!=totalPage)	
				{
					hplPrev.NavigateUrl="Storage.aspx?SearchType=" + Request.QueryString["SearchType"] + "&Keyword="+Request.QueryString["Keyword"]+"&Page="+Convert.ToString(currentPageIndex-1);
					hplNext.NavigateUrl="Storage.aspx?SearchType=" + Request.QueryString["SearchType"] + "&Keyword="+Request.QueryString["Keyword"]+"&Page="+Convert.ToString(currentPageIndex+1);
				}
				else
					hplPrev.NavigateUrl="Storage.aspx?SearchType=" + Request.QueryString["SearchType"] + "&Keyword="+Request.QueryString["Keyword"]+"&Page="+Convert.ToString(currentPageIndex-1);
		
				dgStorageList.DataSource=tb;
				dgStorageList.DataBind();
			}
			else
			{
				// An empty table is still bound so that rows from an earlier bind are cleared.
				dgStorageList.DataSource=tb;
				dgStorageList.DataBind();
				lblCurrentPage.Text="0 - 0";
				lblTotalPage.Text="0页";
				lbPage.Text="<b>1</b> " ;
			}
			// Hover colours are added to each row rendered by this bind.
			for(int i=0; i<dgStorageList.Items.Count; i++)
			{
				dgStorageList.Items[i].Attributes.Add("onMouseOver","this.style.backgroundColor='#EDF6FF'");
				dgStorageList.Items[i].Attributes.Add("onMouseOut","this.style.backgroundColor='#f3f3f3'");
			}

			// If the keyword box is empty, it is refilled from the query string so the term stays
			// visible after paging.
			if(txtKeyword.Text.Trim()=="")
				txtKeyword.Text=Request.QueryString["keyword"];

		}

		public string GetProductName(string productNo)
		{
			// A new ProductDB is created on every call, so each row costs its own lookup.
			ProductDB productMan=new ProductDB();
			return productMan.GetProductName(productNo);
		}
		public string GetMemberName(string memberID)
		{
			MemberDB memberMan=new MemberDB();
			// int.Parse throws if memberID is not numeric.
			return memberMan.GetMemberNameByMemberID(int.Parse(memberID));
		}

		public string IsStorageAlert(string productNo)
		{
			ProductDB productMan=new ProductDB();
			// The yes/no marker is returned as coloured HTML, ready to be placed into a cell.
			return (productMan.IsStorageAlert(productNo))?"<font color='red'>[是]</font>":"<font color='green'>[否]</font>";
		}

		/// <summary>
		/// Visibility follows the same mode table as Page_Load. All three inputs are then cleared
		/// so text from the previous mode does not carry into the next search.
		/// </summary>
		private void ddlSearchType_SelectedIndexChanged(object sender, System.EventArgs e)
		{	
			switch(ddlSearchType.SelectedValue)		
			{
				case "1":
					txtKeyword.Visible=false;
					txtStorageFrom.Visible=false;
					txtStorageTo.Visible=false;
					lblTo.Visible=false;
					
					break;
				case "2":
					txtKeyword.Visible=false;
					txtStorageFrom.Visible=false;
					txtStorageTo.Visible=false;
					lblTo.Visible=false;
					break;
				case "3":
					txtKeyword.Visible=true;
					txtStorageFrom.Visible=false;
					txtStorageTo.Visible=false;
					lblTo.Visible=false;
					break;
				case "4":
					txtKeyword.Visible=false;
					txtStorageFrom.Visible=true;
					txtStorageTo.Visible=true;
					lblTo.Visible=true;

					break;

			}
			txtStorageFrom.Text="";
			txtStorageTo.Text="";
			txtKeyword.Text="";
		}

		/// <summary>
		/// Modes 1 and 2 send no keyword. Mode 4 joins the range as from^to, which is the format
		/// Page_Load splits.
		/// </summary>
		private void btnSearch_Click(object sender, System.EventArgs e)
		{
			string searchType=ddlSearchType.SelectedValue;
			string strURL="";
			switch(searchType)		
			{
				case "1":
					strURL="Storage.aspx?SearchType=" + searchType;
					break;
				case "2":
					strURL="Storage.aspx?SearchType=" + searchType;
					break;
				case "3":
					strURL="Storage.aspx?SearchType=" + searchType + "&Keyword="+ txtKeyword.Text.Trim();
					break;
				case "4":
					strURL="Storage.aspx?SearchType=" + searchType + "&Keyword="+ txtStorageFrom.Text.Trim()+"^"+txtStorageTo.Text.Trim();
					break;
			}
			Response.Redirect(strURL);
		}
	

		private void txtGo_Click(object sender, System.EventArgs e)	//GO按钮
		{
			try
			{
				int pageSize=dgStorageList.PageSize;
				string keyword=Request.QueryString["keyword"];
				string searchType="1";
				if(Request.QueryString["SearchType"]!=null && Request.QueryString["SearchType"]!="")
					searchType=Request.QueryString["SearchType"].Trim();
				int UserCount=0;
			
				StorageDB storageMan=new StorageDB();
				// This call is made only to get UserCount for the same filter; the returned rows
				// are discarded.
				storageMan.SearchStorages(keyword,searchType,1,pageSize,ref UserCount);
				int totalPage=GetTotalPage(UserCount,pageSize);
				// Page "0", a page above totalPage and non-numeric input (through the catch) all
				// show the error and return to the unfiltered list.
				if(int.Parse(txtGOPage.Text.Trim())>totalPage || txtGOPage.Text.Trim()=="0")
				{
					Response.Write( WebUtils.ShowMsg(GetResourceString("InputError")));
					Response.Write( WebUtils.Redirect("Storage.aspx") );
				}
				else
					Response.Write( WebUtils.Redirect("Storage.aspx?SearchType=" + searchType + "&Keyword="+Request.QueryString["Keyword"]+"&Page="+txtGOPage.Text.Trim()) );
			}
			catch
			{
				Response.Write( WebUtils.ShowMsg(GetResourceString("InputError")));
				Response.Write( WebUtils.Redirect("Storage.aspx") );
			}
		}

		private void dgStorageList_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			StorageDB storageMan=new StorageDB();
			// DataKeys holds each bound row's key in item order, so ItemIndex selects the clicked
			// row's id.
			storageMan.DeleteStorage(int.Parse(dgStorageList.DataKeys[e.Item.ItemIndex].ToString()));
			BindStorages();
		}

		private void btnDelete_Click(object sender, System.EventArgs e)
		{
			StorageDB storageMan=new StorageDB();
			for(int i=0;i<dgStorageList.Items.Count;i++)
			{
				// Every row must contain a chkItem checkbox; otherwise cb is null and reading
				// Checked throws.
				CheckBox cb=(CheckBox)dgStorageList.Items[i].FindControl("chkItem");
				if(cb.Checked)
					storageMan.DeleteStorage(int.Parse(dgStorageList.DataKeys[i].ToString()));
			}
			BindStorages();
		}

		/// <summary>
		/// This is ceiling division: 23 rows at 10 per page give 3 pages, 20 give 2, and 0 gives 0.
		/// </summary>
		private int GetTotalPage(int count,int page)	//得到总页数
		{
			int totalPage;
			int tmpTotalRows = count;
			if (tmpTotalRows % page == 0)
				totalPage = tmpTotalRows / page ;
			else
				totalPage = tmpTotalRows / page  + 1 ;

			return totalPage ;
		}	

		private string EncodeQueryValue(string value)
		{
			if(value==null)
				return "";
			// UrlEncode leaves the apostrophe as it is, so it is replaced with %27 to keep the
			// single-quoted href closed.
			return HttpUtility.UrlEncode(value).Replace("'","%27");
		}
		public  string GetResourceString(string str)
		{
			return WebUtils.GetString(str);
		}

		
		private void dgStorageList_PreRender(object sender, System.EventArgs e)
		{ 
			//注册Javascript代码,全选或全清CheckBox
			try
			{
				// Controls[0] is the grid's rendered table, and its children are the header, item
				// and footer rows.
				foreach (DataGridItem dg in dgStorageList.Controls[0].Controls) 
				{
					if (dg.ItemType == ListItemType.Header)
					{ 
						CheckBox chkAll	= (CheckBox)dg.FindControl("chkAll");	
						StringBuilder	clientScript	=	new StringBuilder("<script language='javascript'> \n"); 
						clientScript.Append("    function checkStatus() { \n"); 
						clientScript.Append("        var bAll = true; \n"); 
						// The script copies the header checkbox state to every row's chkItem.
						// Because the rows' client ids are written in at render time, the script
						// only covers rows bound in this request.
						clientScript.Append("        bAll = document.all('" + chkAll.ClientID + "').checked; \n"); 
								
						for(int i=0; i<dgStorageList.Items.Count; i++) 
							clientScript.Append("        document.all('" + ((TableCell)(dgStorageList.Items[i].Cells[0])).FindControl("chkItem").ClientID + "').checked = bAll; \n"); 

						clientScript.Append("    } \n"); 
						clientScript.Append("</script> \n"); 
						if	(! this.Page.IsClientScriptBlockRegistered("checkStatus")) 
							this.Page.RegisterClientScriptBlock("checkStatus",clientScript.ToString());
						chkAll.Attributes.Add("onclick", "checkStatus()"); 
						// Only the header row is needed, so the loop stops once it is found.
						return;
					}
					//结束
				}
			}
			catch
			{
				Response.Write(WebUtils.ShowMsg("请检查是否输入有误"));
				Response.Write("<script language=javascript>history.back(1)</script>");
			}

		}

		#region Web 窗体设计器生成的代码
		protected override void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
		
			//
			InitializeComponent();
			// InitializeComponent runs before base.OnInit, so the Load and control handlers are
			// attached before those events fire.
			base.OnInit(e);
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
			this.ddlSearchType.SelectedIndexChanged += new System.EventHandler(this.ddlSearchType_SelectedIndexChanged);
			this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
			this.btnGo.Click += new System.EventHandler(this.txtGo_Click);
			this.dgStorageList.PreRender += new System.EventHandler(this.dgStorageList_PreRender);
			this.dgStorageList.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgStorageList_DeleteCommand);
			this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);

		}
		#endregion

 	}
}
