/*
 * Lists the members linked to the signed-in promoter, with a numbered pager built as HTML.
 * Page_Load needs a session user whom AgentDB reports as a promoter, ends the response otherwise,
 * and binds on first load. BindMemberList reads page size, keyword and page number from the
 * request, then gets rows and a total from AgentDB.GetAgentMember. It writes the pager into lbPage
 * and binds the rows, and getUrl builds the pager links so the keyword carries over.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;
using MeltaRo.Common;
using MeltaRo.Logger;

namespace MeltaRo.WebUI
{
	public class MyMember : WebUIBase
	{
		protected MeltaRo.WebUI.Modules.Header Header1;
		protected MeltaRo.WebUI.Modules.MemberMenu MemberMenu1;
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.DataGrid dgMemberList;
		protected System.Web.UI.WebControls.Panel plPage;
		protected System.Web.UI.WebControls.Label lbPage;
		protected System.Web.UI.WebControls.Panel plNoProduct;
		protected MeltaRo.WebUI.Modules.Helper Helper1;
		protected MeltaRo.WebUI.Modules.Footer Footer1;
		protected System.Web.UI.WebControls.DataGrid dgList;
		protected System.Web.UI.WebControls.DropDownList ddlID;
		protected System.Web.UI.WebControls.TextBox txtContent;
		protected System.Web.UI.WebControls.Button btnSent;
		protected System.Web.UI.WebControls.LinkButton lbtnAgent;

		#region 页面加载时
		protected void Page_Load(object sender, System.EventArgs e)
		{
			// The return URL names MyAgent.aspx and appends the current query string, so login
			// returns there rather than to MyMember.aspx.
			string url = "Login.aspx?ReturnUrl=/" + ShopFolder + "MyAgent.aspx" + 
				 (Request.QueryString.ToString()!=""?"?" + Request.QueryString.ToString():"");
			if(CurrentUser == null)
			{
				Response.Write(Utils.ShowMsg("请先登录"));
				Response.Write(Utils.Redirect(url));
				Response.End();
			}
			else
			{
				isAgent = IsAgent();
				if(!isAgent)
				{
					Response.Write(Utils.ShowMsg("你还不是推广员，请先申请为推广员"));
					Response.Write(Utils.Redirect("/" + ShopFolder + "Default.aspx"));
					Response.End();
				}
			}

			if(CurrentUser != null)
			{
				// user takes the session object itself, not a fresh database read.
				user = CurrentUser;
				if (CurrentUser.Name == "anonymous")
				{
					Response.Write(GetResourceString("MsgPleaseSignInFirst"));
					Response.Write(Utils.Redirect("/" + ShopFolder + "index." + config.html));
					Response.End();
				}
			}
			if(!IsPostBack)
			{
				BindMemberList();
			}
		}
		#endregion

		#region 绑定代表的会员
		private void BindMemberList()
		{
			//存储过程分页参数
			int pagesize     = Utils.ReqIntParams("pagesize",30);
			string pagetitle = "0 - 0";
			string keyword = Utils.ReqStrParams("keyword2","");
			int pageNo       = Utils.ReqIntParams("page",1);
			int totalCount   = 0;
			int pageCount    = 0;     //总页数
			int errNum = 0;
			string errMsg = "";

			// totalCount, errNum and errMsg come back by ref. A nonzero errNum skips the pager and
			// the binding and shows errMsg.
			DataTable dt = AgentDB.GetAgentMember(CurrentUser.MemberID,keyword,pagesize,pageNo,ref totalCount,ref errNum,ref errMsg);

			if(errNum == 0)
			{
				if(totalCount == 0)
				{
					plPage.Visible = false;
					plNoProduct.Visible = true;
				}
				
				#region 生成分页条
				string strPageNumber = "";
				string strPageNumber1 = "<span class=\"page-info\">" + pageNo + "/" + totalCount + "</span>";
				bool ShowDot = false;
				if(totalCount > 1)
				{
					// The previous-page control is disabled on page 1 and otherwise links to
					// pageNo - 1.
					if(pageNo == 1)
					{
						strPageNumber += "<span class=\"prev-disabled\">上一页</span>";
						strPageNumber1 += "<span class=\"prev-disabled\">上一页</span>";
					}
					else
					{
						strPageNumber += "<a class=\"prev\" href=\"" + getUrl(1,(pageNo-1).ToString()) + "\">上一页</a>";
						strPageNumber1 += "<a class=\"prev\" href=\"" + getUrl(1,(pageNo-1).ToString()) + "\">上一页</a>";
					}
				}

				//开始循环页面
				for(int j=1;j<=totalCount;j++)
				{
					// One entry is made per value from 1 to totalCount. The current page is bold,
					// and the first, the last and any page within two of the current one are
					// links. Each run of skipped pages becomes a single "...", so with totalCount
					// 10 and pageNo 6 the pager reads 1 ... 4 5 6 7 8 ... 10.
					if(j == pageNo)
					{
						strPageNumber += "<b>" + j + "</b>";
					}
					else
					{
						if(j==1 || j==totalCount)
						{
							strPageNumber += "<a href='"+getUrl(1,j.ToString())+"'>"+j+"</a>";
						}
						else 
						{
							if(j<(pageNo-2))
							{
								if(!ShowDot)
								{
									strPageNumber += "<span class=\"dots\">...</span>";
									ShowDot = true;
								}
							} 
							else if(j>=(pageNo-2) && j<=(pageNo + 2)) 
							{
								strPageNumber += "<a href='"+getUrl(1,j.ToString())+"'>"+j+"</a>";
								if(ShowDot)
								{
									ShowDot = false;
								}
							} 
							else
							{
								if(j<totalCount)
								{
									if(!ShowDot)
									{
										strPageNumber += "<span class=\"dots\">...</span>";
										ShowDot = true;
									}
								}
							}
						}
					}
				}
				if(totalCount > 1)
				{
					// On the last page the next-page control is shown disabled; otherwise it links
					// to pageNo + 1.
					if(pageNo == totalCount)
					{
						if(totalCount != 1)
						{
							strPageNumber += "<span class=\"next-disabled\">下一页</span>";
							strPageNumber1 += "<span class=\"next-disabled\">下一页</span>";
						}
					}
					else
					{
						strPageNumber += "<a class=\"next\" href=\"" + getUrl(1,(pageNo+1).ToString()) + "\">下一页</a>";
						strPageNumber1 += "<a class=\"next\" href=\"" + getUrl(1,(pageNo+1).ToString()) + "\">下一页</a>";
					}
				}

				lbPage.Text = strPageNumber;
				#endregion

                // dt comes from a call that was given pagesize and pageNo. PagedDataSource keeps
                // CurrentPageIndex 0, so at most the first pagesize rows of dt are shown.
                PagedDataSource ps = new PagedDataSource();
				
				ps.DataSource = dt.DefaultView;
				ps.AllowPaging = true;
				ps.PageSize = pagesize;
				this.dgMemberList.DataSource = ps;
				this.dgMemberList.DataBind();
			}
			else
			{
				Response.Write(Utils.ShowMsg(errMsg));
				plPage.Visible = false;
				plNoProduct.Visible = true;
			}

		}
		#endregion

		#region 获取Url

		//获取url(type 1:翻页 2:排序 3:分页大小)
		public string getUrl(int type,string temp)
		{
			// Type 1 with a non-empty temp sets the page to temp, type 2 resets it to "1", and any
			// other type keeps the request's page. For example, getUrl(1, "3") with keyword2=abc
			// gives /{ShopFolder}MyMember.aspx?keyword2=abc&page=3.
			string PageNo          =  Utils.ReqStrParams("page","1");
			string Keyword         =  Utils.ReqStrParams("keyword2","");

			if(type==1 && temp!="")
			{
				PageNo       = temp;
			}
			else if(type ==2)
			{
				PageNo       = "1";
			}

			// Both values are URL-encoded with the request's content encoding, so keyword text
			// outside ASCII is carried in the link.
			string reVal = "/" + WebUIBase.ShopFolder + "MyMember.aspx?keyword2="+HttpUtility.UrlEncode(Keyword, Request.ContentEncoding) + 
				"&page=" + HttpUtility.UrlEncode(PageNo, Request.ContentEncoding);

			return reVal;
		}
		#endregion

		#region 判断该会员是不是推广员
		public bool IsAgent()
		{
			// Returns false without a session user; otherwise AgentDB decides.
			if(this.CurrentUser != null)
			{
				return AgentDB.IsAgent(this.CurrentUser.MemberID);
			}
			else
			{
				return false;
			}
		}
		#endregion

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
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

		}
		#endregion
        public MemberDetails user = new MemberDetails();
		/// <summary>
		/// Page_Load sets this from IsAgent before any binding.
		/// </summary>
		public bool isAgent = false;
    }
}
