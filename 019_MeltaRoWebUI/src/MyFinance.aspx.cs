/*
 * Shows a signed-in promoter's commission records and balances, one page at a time. Page_Load
 * turns away visitors who have no user, are not promoters, or are named anonymous; for each it
 * writes a message and a client-side redirect, then ends the response. Only on the first request
 * does it call BindAgentPayList. That method reads page size, issue, flag and page from the query
 * string and fetches rows, a total and three balances through ref outputs. It then builds a
 * numbered pager whose links come from getUrl and binds the rows to one of two grids, chosen by
 * flag.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Common;
using MeltaRo.Utility;

namespace MeltaRo.WebUI
{
	/// <summary>
	/// MyFinance 的摘要说明。
	/// </summary>
	public class MyFinance : WebUIBase
	{
		/// <summary>
		/// Set in Page_Load from IsAgent() before any binding, so it is already filled when the
		/// page renders.
		/// </summary>
		public bool isAgent;
		protected Modules.Header Header1;
		protected Modules.MemberMenu MemberMenu1;
		protected Label lblInfo;
		
		protected HtmlForm Form1;
		protected System.Web.UI.WebControls.DataGrid dgAgentFinanceList1;
		protected System.Web.UI.WebControls.DataGrid dgAgentFinanceList2;
		protected System.Web.UI.WebControls.Panel plPage;
		protected System.Web.UI.WebControls.Label lbPage;
		protected System.Web.UI.WebControls.Panel plNoProduct;
		protected Modules.Helper Helper1;
		protected Modules.Footer Footer1;

		protected void Page_Load(object sender, System.EventArgs e)
		{
			// 在此处放置用户代码以初始化页面
			string redirectUrl = "Login.aspx?ReturnUrl=/" + MeltaRo.WebUI.WebUIBase.ShopFolder + "MyFinance.aspx" + (Request.QueryString.ToString() != "" ? "?" + Request.QueryString.ToString() : "");
			if(CurrentUser == null)
			{
				Response.Write(Utils.ShowMsg("请先登录"));
				Response.Write(Utils.Redirect(redirectUrl));
				// Ending the response here stops Page_Load, so BindAgentPayList never runs without
				// a CurrentUser, which it dereferences.
				Response.End();
				return;
			}

			isAgent = IsAgent();
			if(!isAgent)
			{
				Response.Write(Utils.ShowMsg("你还不是推广员，请先申请为推广员"));
				Response.Write(Utils.Redirect("/" + MeltaRo.WebUI.WebUIBase.ShopFolder + "Center." + config.html));
				Response.End();
				return;
			}
			
			if(CurrentUser != null)
			{
				// Runs after the promoter check, so a user named anonymous reaches it only if
				// IsAgent returned true for that member.
				if(CurrentUser.Name=="anonymous")
				{
					Response.Write(GetResourceString("MsgPleaseSignInFirst"));
					Response.Write(Utils.Redirect("/" + MeltaRo.WebUI.WebUIBase.ShopFolder + "index." + config.html));
					Response.End();
				}
			}

			// The grid is bound only on the first request; postbacks keep whatever the controls
			// restore themselves.
			if (!IsPostBack)
			{
				BindAgentPayList();
			}
		}

        /// <summary>
        /// 绑定推广员电子账号提成记录列表
        /// </summary>
        private void BindAgentPayList()
        {
            //获取参数
            int pagesize = Utils.ReqIntParams("pagesize", 30);
            string issue = Utils.ReqStrParams("issue", "");
            // flag defaults to 2. It is both the status filter given to the data call and the key
            // that picks the grid below, where 4 selects the second grid.
            int status = Utils.ReqIntParams("flag", 2);
            int page = Utils.ReqIntParams("page", 1);
            //返回值参数
            int totalCount = 0;
            int sqlErrors = 0;
            string sqlErrorInfo = "";
            decimal _inBalance = 0;//推广员可提现余额
            decimal _outBalance = 0;//已冻结金额
            decimal _balance = 0;//提成余额

            // page and pagesize go to the data call. totalCount, the error count and text, and the
            // three balances come back only through the ref arguments.
            DataTable dt = AgentFinanceDB.GetAgentFinanceRelateInfo(CurrentUser.MemberID, issue, pagesize, page, status, ref _balance,ref _inBalance,ref _outBalance, ref totalCount, ref sqlErrors, ref sqlErrorInfo);

            // On any reported SQL error the pager is hidden and the empty panel is shown, and
            // nothing is bound.
            if (sqlErrors == 0)
            {
                // With no records the pager is hidden, but the grid and the balance label are
                // still bound below.
                if (totalCount == 0)
                {
                    plPage.Visible = false;
                    this.plNoProduct.Visible = true;
                }
                string str_pager = "";//上一页 下一页
                string str_pager2 = "";//上一页 当前页/总页数 下一页
                str_pager2 = "<span class=\"page-info\">" + page + "/" + totalCount + "</span>";
                // 跳过分页显示 和 部分分页开始显示
                bool isJump = false;

                // The previous link is shown only when totalCount exceeds 1. On page 1 it is an
                // inactive span; otherwise it links to page - 1 through getUrl.
                if (totalCount > 1)
                {
                    if (page == 1)
                    {
                        str_pager += "<span class=\"prev-disabled\">上一页</span>";
                        str_pager2 += "<span class=\"prev-disabled\">上一页</span>";
                    }
                    else
                    {
                        str_pager += "<a class=\"prev\" href=\"" + getUrl(1, (page - 1).ToString()) + "\">上一页</a>";
                        str_pager2 += "<a class=\"prev\" href=\"" + getUrl(1, (page - 1).ToString()) + "\">上一页</a>";
                    }
                }

                // Each number from 1 to totalCount is written: the current page in bold, the first
                // and last always as links, pages within two of the current one as links, and each
                // run of other pages as a single "...". isJump records that a dots marker was just
                // written and is cleared by the next link. Example: totalCount 10 and page 6 give
                // 1 ... 4 5 6 7 8 ... 10.
                for (int i = 1; i <= totalCount; i++)
                {
                    if (i == page)
                    {
                        str_pager += "<b>" + i + "</b>";
                    }
                    else if (i == 1 || i == totalCount)
                    {
                        str_pager += "<a href='" + getUrl(1, i.ToString()) + "'>" + i + "</a>";
                    }
                    else if (i < page - 2)
                    {
                        if (!isJump)
                        {
                            str_pager += "<span class=\"dots\">...</span>";
                            isJump = true;
                        }
                    }
                    else if (i >= page - 2 && i <= page + 2)
                    {
                        str_pager += "<a href='" + getUrl(1, i.ToString()) + "'>" + i + "</a>";
                        if (isJump)
                        {
                            isJump = false;
                        }
                    }
                    else if (i < totalCount)
                    {
                        if (!isJump)
                        {
                            str_pager += "<span class=\"dots\">...</span>";
                            isJump = true;
                        }
                    }

                }
                if (totalCount > 1)
                {
                    // On the last page the next link is an inactive span; otherwise it links to
                    // page + 1.
                    if (page == totalCount && totalCount != 1)
                    {
                        str_pager += "<span class=\"next-disabled\">下一页</span>";
                        str_pager2 += "<span class=\"next-disabled\">下一页</span>";
                    }
                    else
                    {
                        str_pager += "<a class=\"next\" href=\"" + getUrl(1, (page + 1).ToString()) + "\">下一页</a>";
                        str_pager2 += "<a class=\"next\" href=\"" + getUrl(1, (page + 1).ToString()) + "\">下一页</a>";
                    }
                }

                lbPage.Text = str_pager;

                string name = "dgAgentFinanceList1";
                // Only flag 4 uses the second grid; -1 to 3 and any other value use the first.
                switch (status)
                {
                    case -1:
                    case 0:
                    case 1:
                    case 2:
                    case 3:
                        name = "dgAgentFinanceList1";
                        break;
                    case 4:
                        name = "dgAgentFinanceList2";
                        break;
                    default:
                        name = "dgAgentFinanceList1";
                        break;
                }

                // CurrentPageIndex stays at 0, so the grid shows the first pagesize rows of dt.
                // The requested page number reaches only the data call.
                PagedDataSource pds = new PagedDataSource();
                pds.DataSource = dt.DefaultView;
                pds.AllowPaging = true;
                pds.PageSize = pagesize;

                // The grid is looked up by ID, so the names in the switch must match control IDs;
                // an unknown ID gives null and DataBind throws.
                DataGrid myDataGrid = (DataGrid)this.FindControl(name);
                myDataGrid.DataSource = pds;
                myDataGrid.DataBind();

                // Shown whenever the query succeeds, even when there are no records.
                lblInfo.Text = "推广员电子账号提成余额："+_balance+"  冻结金额："+_outBalance+"  可提现金额："+_inBalance; 
            }
            else
            {
                plPage.Visible = false;
                this.plNoProduct.Visible = true;
            }

        }

        /// <summary>
        /// 获得跳转url
        /// </summary>
        /// <param name="type"></param>
        /// <param name="temp"></param>
        /// <returns></returns>
        public string getUrl(int type, string temp)
        {
            //获取参数
            string page = Utils.ReqStrParams("page", "1");
            // Only page and flag go into the link, so pagesize and issue return to their defaults
            // on the linked page.
            string issue = Utils.ReqStrParams("issue", "");
            int status = Utils.ReqIntParams("flag", 2);

            // Type 1 with a non-empty temp uses temp as the page, and type 2 resets to page 1. Any
            // other call keeps the current request's page, which defaults to "1".
            if (type == 1 && temp != "")
            {
                page = temp;
            }
            else if (type == 2)
            {
                page = "1";
            }

            string url = "/" + MeltaRo.WebUI.WebUIBase.ShopFolder + "MyFinance.aspx?" + "page=" + page + "&flag=" + status ;
            return url;
        }

		/// <summary>
		/// 是否推广员
		/// </summary>
		/// <returns></returns>
		public bool IsAgent()
		{
			// With no user this returns false without touching the database; otherwise the
			// promoter lookup is by MemberID.
			if(CurrentUser != null)
			{
				return AgentDB.IsAgent(CurrentUser.MemberID );
			}
			else
			{
				return false;
			}
		}

		#region Web Form 设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			base.OnInit(e);
			// InitializeComponent is empty, so no event handlers are attached here.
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
