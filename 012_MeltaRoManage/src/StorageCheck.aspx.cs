using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Common;
using MeltaRo.Utility;

namespace MeltaRo.Manage
{
	/// <summary>
	/// Searches, pages through and deletes stock-check records. Search type, keyword and page
	/// travel in the query string.
	/// </summary>
	public class StorageCheck : MeltaRo.Manage.AdminBase
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.Button btnDelete;
		protected System.Web.UI.WebControls.DropDownList ddlSearchType;
		protected System.Web.UI.WebControls.TextBox txtKeyword;
		protected System.Web.UI.WebControls.DropDownList ddlIssue;
		protected System.Web.UI.WebControls.Button btnSearch;
		protected System.Web.UI.WebControls.DataGrid dgStorageCheckList;
		protected System.Web.UI.WebControls.HyperLink hplPrev;
		protected System.Web.UI.WebControls.Label lbPage;
		protected System.Web.UI.WebControls.HyperLink hplNext;
		protected System.Web.UI.WebControls.Label lblTotalPage;
		protected System.Web.UI.WebControls.Label lblCurrentPage;
		protected System.Web.UI.WebControls.TextBox txtGOPage;
		protected System.Web.UI.WebControls.Button btnGo;

	
		protected System.Web.UI.HtmlControls.HtmlInputHidden controlID;
	
		protected void Page_Load(object sender, System.EventArgs e)
		{
			// Runs on every request, postbacks included, so each delete and search needs the
			// StorageCheck power.
			CheckPower(CurrentAdmin.Powers.StorageCheck);
			if(!IsPostBack)
			{
				btnDelete.Attributes.Add("onclick", "javascript:return confirm('确认要删除选中的记录吗？')");
				BindStorageChecks();

				BindIssue();

				if(Request.QueryString["SearchType"]!=null)
				{
					string st=Request.QueryString["SearchType"].ToString();
					// Restores the search controls from the query. Type 1 has no keyword, type 2
					// picks from the issue list and type 3 is free text.
					switch (st)
					{
						case "1":
							txtKeyword.Visible=false;
							ddlIssue.Visible=false;
							break;
						case "2":
							txtKeyword.Visible=false;
							ddlIssue.Visible=true;
							// Throws if the value is not among the items BindIssue loaded, so
							// BindIssue must run first.
							ddlIssue.SelectedValue=Request.QueryString["Keyword"].ToString();
							break;	
						case "3":
							txtKeyword.Visible=true;
							ddlIssue.Visible=false;
							txtKeyword.Text=Request.QueryString["Keyword"].ToString();
							break;	
					}

					ddlSearchType.SelectedValue=st;
				}
				else
				{
					txtKeyword.Visible=false;
					ddlIssue.Visible=false;
				}
			}
		}

		private void BindStorageChecks()
		{
			// 根据搜索条件检索盘点记录并在页面上分页显示
			int size=dgStorageCheckList.PageSize;
			string keyword="";
			int page=1;
			string searchType="1";

			// 如果链接中包含搜索的关键字和搜索的类型，则取出这两个数据
			if(Request.QueryString["keyword"]!=null && Request.QueryString["keyword"] !="")
			{
				keyword=Request.QueryString["keyword"].ToString();
			}
			if(Request.QueryString["Page"]!=null && Request.QueryString["Page"]!="")
			{
				page=int.Parse(Request.QueryString["Page"].Trim());
			}
			if(Request.QueryString["SearchType"]!=null && Request.QueryString["SearchType"]!="")
			{
				searchType=Request.QueryString["SearchType"].Trim();
			}

			int count=0;
			// 检索本页内容和总纪录数
			StorageCheckDB ahdb=new StorageCheckDB();
			// The total row count comes back through count, independent of the page size.
			DataTable dt=ahdb.SearchStorageChecks(keyword,searchType,page,size,ref count).Tables[0];
			int totalPage=GetTotalPage(count,size);

			if(dt.Rows.Count !=0)
			{
				//显示总页数和纪录数
				lblTotalPage.Text="<b>"+totalPage+"</b>页 <b>"+count+"</b>条纪录";

				//显示本页纪录范围
				string currentP="0 - 0";
				if(dt.Rows.Count!=0)
				{
					// Range shown for this page, e.g. page 3, size 10, count 25 gives "21 - 25".
					if(page*size<count)
						currentP=((page-1)*size+1).ToString()+" - "+(page*size).ToString();
					else
						currentP=((page-1)*size+1).ToString()+" - "+count;
				}
				lblCurrentPage.Text=currentP;

				//调用函数显示数字形式的页数
				string pagenum="";
				for(int i=0;i<totalPage;i++)
				{
					if(i+1==page)
					{
						pagenum=pagenum+"<b>"+(i+1).ToString()+"</b>  ";
					}
					else
					{
						// From page 5 on, page links run from page-5 to page+5; before that only
						// the first 10 pages are linked.
						if(page>=5)
						{
							if(i>=page-6 && i<page+5)
							{
								pagenum=pagenum+"<a href='"+HttpUtility.HtmlAttributeEncode(GetPageUrl(Request.QueryString["SearchType"],Request.QueryString["Keyword"],(i+1).ToString()))+"'>"+(i+1).ToString()+"</a>  ";
							}
						}
						else
						{
							if(i<10)							
							{
								pagenum=pagenum+"<a href='"+HttpUtility.HtmlAttributeEncode(GetPageUrl(Request.QueryString["SearchType"],Request.QueryString["Keyword"],(i+1).ToString()))+"'>"+(i+1).ToString()+"</a>  ";
							}
						}
					}
				}
				lbPage.Text=pagenum;

				// 判断显示"下一页"和"上一页"
				if(page==1)
				{
					if(page != totalPage)
					{
						hplNext.NavigateUrl=GetPageUrl(Request.QueryString["SearchType"],Request.QueryString["Keyword"],Convert.ToString(page+1));
					}
				}	
				else
				{
					if(page == 1 || page == totalPage)
					{
						if(page==totalPage)
						{
							hplPrev.NavigateUrl=GetPageUrl(Request.QueryString["SearchType"],Request.QueryString["Keyword"],Convert.ToString(page-1));
						}
					}
					else
					{
						hplPrev.NavigateUrl=GetPageUrl(Request.QueryString["SearchType"],Request.QueryString["Keyword"],Convert.ToString(page-1));
						hplNext.NavigateUrl=GetPageUrl(Request.QueryString["SearchType"],Request.QueryString["Keyword"],Convert.ToString(page+1));
					}
				}

				dgStorageCheckList.DataSource=dt;
				dgStorageCheckList.DataBind();
			}
			else
			{
				dgStorageCheckList.DataSource=dt;
				dgStorageCheckList.DataBind();

				lblCurrentPage.Text="0 - 0";
				lblTotalPage.Text="0页";
				lbPage.Text="<b>1</b> ";
			}
			for(int i=0;i<dgStorageCheckList.Items.Count;i++)
			{
				dgStorageCheckList.Items[i].Attributes.Add("onMouseOver","this.style.backgroundColor='#EDF6FF'");
				dgStorageCheckList.Items[i].Attributes.Add("onMouseOut","this.style.backgroundColor='#ffffff'");

			}

			// Fills the keyword box from the query when it is empty; this can be null when the
			// query has no keyword.
			if(txtKeyword.Text.Trim()=="")
			{
				txtKeyword.Text=Request.QueryString["keyword"];
			}
			
		}


		private void BindIssue()
		{
			StorageCheckDB schdb=new StorageCheckDB();

			System.Data.SqlClient.SqlDataReader dr=schdb.GetIssue();
			while(dr.Read())
			{
				// The first column is both the text and the value, so the issue value itself is
				// the search keyword.
				ListItem li=new ListItem(dr.GetString(0),dr.GetString(0));
				ddlIssue.Items.Add(li);
			}
			dr.Close();
		}

		public string GetGoodsName(string goodsNo)
		{
			return GoodsDB.GetGoodsName(int.Parse(goodsNo));
		}

		/// <summary>
		/// 绑定管理员名称
		/// </summary>
		public string GetAdminName(string adminID)
		{
			return AdminDB.GetAdminNameByAdminID(int.Parse(adminID));
		}

		protected void ddlSearchType_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			string st=ddlSearchType.SelectedValue;

			switch (st)
			{
				case "1":
					txtKeyword.Visible=false;
					ddlIssue.Visible=false;
					break;
				case "2":
					txtKeyword.Visible=false;
					ddlIssue.Visible=true;
					break;	
				case "3":
					txtKeyword.Visible=true;
					ddlIssue.Visible=false;
					break;	
			}

			txtKeyword.Text="";
		}

		protected void btnSearch_Click(object sender, System.EventArgs e)
		{
			string st=ddlSearchType.SelectedValue;
			//跳转到搜索页面
			string url="";

			switch(st)
			{									
				case "1":		
					url="StorageCheck.aspx?SearchType="+st;
					break;
				case "2":
					url="StorageCheck.aspx?SearchType="+st+"&Keyword="+ddlIssue.SelectedValue;
					break;	
				case "3":
					url="StorageCheck.aspx?SearchType="+st+"&Keyword="+txtKeyword.Text.Trim();
					break;	
			}

			Response.Redirect(url);
		}

		// 按“GO”到相应页
		protected void btnGo_Click(object sender, System.EventArgs e)
		{
			try
			{
				// 判断输入的页是否等于0或超过了总页数，如果是则提示"输入页码有误"
				int size=dgStorageCheckList.PageSize;
				string keyword=Request.QueryString["keyword"];
				// The default is "1", as in BindStorageChecks.
				string searchType="1";
				if(Request.QueryString["SearchType"]!=null && Request.QueryString["SearchType"]!="")
				{
					searchType=Request.QueryString["SearchType"].Trim();
				}

				int count=0;
				StorageCheckDB ahdb=new StorageCheckDB();
				ahdb.SearchStorageChecks(keyword,searchType,1,size,ref count);
			
				// Rejects a page past the total or exactly "0". A non-number or negative value is
				// handled by the catch or passes through.
				if (int.Parse(txtGOPage.Text.Trim())>GetTotalPage(count,size) || txtGOPage.Text.Trim()=="0")
				{
					Response.Write(Utils.ShowMsg(GetResourceString("InputError")));
					Response.Write(Utils.Redirect("StorageCheck.aspx"));
				}
				else
				{
					Response.Write(Utils.Redirect(GetPageUrl(searchType,Request.QueryString["Keyword"],HttpUtility.UrlEncode(txtGOPage.Text.Trim(),Request.ContentEncoding))));
				}
			}
			catch 
			{
				Response.Write(Utils.ShowMsg(GetResourceString("InputError")));
				Response.Write(Utils.Redirect("StorageCheck.aspx"));
			}
		}

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			base.OnInit(e);
			InitializeComponent();
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{   
			this.dgStorageCheckList.PreRender += new System.EventHandler(this.dgStorageCheckList_PreRender);
			this.dgStorageCheckList.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgStorageCheckList_DeleteCommand);

		}
		#endregion

		protected void dgStorageCheckList_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
		{
			StorageCheckDB schdb=new StorageCheckDB();
			//执行删除
			schdb.DeleteStorageCheck(int.Parse(dgStorageCheckList.DataKeys[e.Item.ItemIndex].ToString()));
			//重新绑定
			BindStorageChecks();
		}

		protected void btnDelete_Click(object sender, System.EventArgs e)
		{
			StorageCheckDB schdb=new StorageCheckDB();
			//执行删除
			for(int i=0; i < dgStorageCheckList.Items.Count; i++)
			{
				CheckBox cb=(CheckBox)dgStorageCheckList.Items[i].FindControl("chkItem");
				if(cb.Checked)
				{
					// DataKeys is indexed like Items, so row i maps to key i.
					schdb.DeleteStorageCheck(int.Parse(dgStorageCheckList.DataKeys[i].ToString()));
				}
			}
			//重新绑定
			BindStorageChecks();		
		}
		/// <summary>
		/// Ceiling division: count 25 with size 10 gives 3, and count 0 gives 0. Throws when the
		/// second argument is 0.
		/// </summary>
		private int GetTotalPage(int count,int page)
		{
			int totalPage=0;
			int ttz = count;//总记录数
			if (ttz % page == 0)
			{
				totalPage=ttz/page;
			}
			else
			{
				totalPage=ttz/page+1;
			}
			return totalPage;
		}

		private string GetPageUrl(string searchType,string keyword,string page)
		{
			return "StorageCheck.aspx?SearchType="+HttpUtility.UrlEncode(searchType,Request.ContentEncoding)+"&Keyword="+HttpUtility.UrlEncode(keyword,Request.ContentEncoding)+"&Page="+page;
		}

		protected void dgStorageCheckList_PreRender(object sender,EventArgs e)
		{
			try
			{
				// Only the header row is used. The script ties the chkAll box to each row's
				// chkItem box and is registered once per page.
				foreach(DataGridItem di in dgStorageCheckList.Controls[0].Controls)
				{
					if (di.ItemType==ListItemType.Header)
					{
						CheckBox cbAll = (CheckBox)di.FindControl("chkAll");

						System.Text.StringBuilder sb = new System.Text.StringBuilder("<script language='javascript'> \n");
						sb.Append("    function checkStatus() { \n");
						sb.Append("        var bAll = true; \n");
						sb.Append("        bAll = document.all('" + cbAll.ClientID +"').checked; \n");
						for(int i = 0;i < dgStorageCheckList.Items.Count;i++)
						{
							sb.Append("        document.all('" + dgStorageCheckList.Items[i].Cells[0].FindControl("chkItem").ClientID +"').checked = bAll; \n");
						}
						sb.Append("    } \n");
						sb.Append("</script> \n");
						if(!this.Page.IsClientScriptBlockRegistered("checkStatus")) 
							this.Page.RegisterClientScriptBlock("checkStatus",sb.ToString());
						cbAll.Attributes.Add("onclick","checkStatus()");

						return;
					}
				}
			}
			catch
			{
				Response.Write(Utils.ShowMsg("请检查是否输入有误"));
				Response.Write("<script language=javascript>history.back(1)</script>");
			}
		}
	}
}
