/*
 * Shows a signed-in promoter the members they have referred, filtered by a date range and member
 * name carried in the query string. Page_Load checks access in a fixed order: a missing user is
 * sent to login with the current query kept, a non-promoter is sent home, and the anonymous user
 * is sent to the index page. On a first load, BindAgentRelateInfo reads bt, et, name, page and
 * pagesize. It calls AgentDB.GetAgentRelationInfo once and spreads its tables and ref outputs over
 * the page's fields, pager and grid. The search button turns the form into a GET redirect, so
 * every view is rebuilt from the URL, and getUrl keeps those filters on each pager link.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using MeltaRo.Utility;
using MeltaRo.Common;



namespace MeltaRo.WebUI
{
    public class MyAgent : WebUIBase
    {
        protected Modules.Header Header1;
        protected Modules.MemberMenu MemberMenu1;
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.TextBox txtDateFrom;
        protected System.Web.UI.WebControls.TextBox txtDateTo;
        protected System.Web.UI.WebControls.TextBox txtMemberName;
        protected System.Web.UI.WebControls.Button btnSearch;
        protected System.Web.UI.WebControls.DataGrid dgOrderList;
        protected System.Web.UI.WebControls.Panel plPage;
        protected System.Web.UI.WebControls.Label lbPage;
        protected System.Web.UI.WebControls.Panel plNoProduct;
        protected Modules.Helper Helper1;
        protected Modules.Footer Footer1;

        /// <summary>
        /// Filled from tables 0, 1 and 2 of the GetAgentRelationInfo result. They stay empty
        /// DataTables on postbacks, because binding runs only when IsPostBack is false.
        /// </summary>
        protected System.Data.DataTable dtPreMonth = new DataTable();
        protected System.Data.DataTable dtThisMonth = new DataTable();
        protected System.Data.DataTable dtAll = new DataTable();

        protected bool isAgent;
        protected int agentID;

        /// <summary>
        /// Set through ref by GetAgentRelationInfo. GetMyAgentLink builds the promotion link from
        /// name and jumpUrl, so it needs BindAgentRelateInfo to have run in the same request.
        /// </summary>
        protected string name;
        protected string jumpUrl;
        protected int totalMembers;

        /// <summary>
        /// Starts as an empty MemberDetails and is replaced by CurrentUser in Page_Load whenever a
        /// user is signed in.
        /// </summary>
        public MemberDetails user = new MemberDetails();

        protected void Page_Load(object sender, System.EventArgs e)
        {
            // The return URL carries the current query string, so after signing in the user lands
            // back on the same date range, name filter and page.
            string url = "Login.aspx?ReturnUrl=/" + WebUIBase.ShopFolder + "MyAgent.aspx" + (Request.QueryString.ToString() != "" ? ("?" + Request.QueryString.ToString()) : "");
            if (CurrentUser == null)
            {
                Response.Write(Utils.ShowMsg("请先登录"));
                Response.Write(Utils.Redirect(url));
                // Response.End stops the request here, so nothing below runs for a visitor who is
                // not signed in.
                Response.End();
            }
            else
            {
                // Only members that AgentDB.IsAgent reports as promoters may go on; anyone else
                // gets a message and a script redirect to the shop's Default.aspx.
                isAgent = IsAgent();
                if (!isAgent)
                {
                    Response.Write(Utils.ShowMsg("你还不是推广员，请先申请为推广员"));
                    Response.Write(Utils.Redirect("/" + WebUIBase.ShopFolder + "Default.aspx"));
                    Response.End();
                }
            }
            if (CurrentUser != null)
            {
                user = CurrentUser;
                // A user named anonymous counts as not signed in and is sent to the index page,
                // whose extension comes from config.html.
                if (CurrentUser.Name == "anonymous")
                {
                    Response.Write(GetResourceString("MsgPleaseSignInFirst"));
                    Response.Write(Utils.Redirect("/" + WebUIBase.ShopFolder + "index." + config.html));
                    Response.End();
                }
            }
            // Postbacks skip binding, so the grid, pager and ref-filled fields are built only on a
            // GET. The search button redirects rather than rebinding.
            if (!IsPostBack)
            {
                BindAgentRelateInfo();
            }
        }

        #region 绑定推广关系
        /// <summary>
        /// 绑定推广关系
        /// </summary>
        private void BindAgentRelateInfo()
        {

            // Paging comes from the query string and defaults to 30 rows per page and page 1.
            int pageSize = Utils.ReqIntParams("pagesize", 30);
            int pageIndex = Utils.ReqIntParams("page", 1);
            DateTime? startTime = null, endTime = null;
            string memberName = "";
            int totalCount = 0;
            // isError starts at 1, so the page shows the empty panel unless the data call reports
            // success by setting it to 0.
            int isError = 1;
            string errMsg = "";
            // Both bt and et must be present to override the default range. With only one of them,
            // the page falls back to the current month.
            if (Utils.ReqStrParams("bt", "") != "" && Utils.ReqStrParams("et", "") != "")
            {
                txtDateFrom.Text = Utils.ReqStrParams("bt", "");
                txtDateTo.Text = Utils.ReqStrParams("et", "");
            }
            else
            {
                // The default range runs from the first day of the current month to today. For
                // example, on the 17th of a month it covers the 1st through the 17th.
                txtDateFrom.Text = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-01")).AddMonths(0).ToString("yyyy-MM-dd");
                txtDateTo.Text = DateTime.Now.ToString("yyyy-MM-dd");
            }
            txtMemberName.Text = Utils.ReqStrParams("name", "");
            // A date that fails to parse writes an alert and leaves that bound null, and null is
            // what the query then receives for it.
            try
            {
                startTime = Convert.ToDateTime(txtDateFrom.Text);
            }
            catch
            {
                Response.Write(Utils.ShowMsg("日期格式输入有误！"));
            }
            try
            {
                endTime = Convert.ToDateTime(txtDateTo.Text);
            }
            catch
            {
                Response.Write(Utils.ShowMsg("日期格式输入有误！"));
            }
            txtMemberName.Text = Utils.ReqStrParams("name", "");
            memberName = txtMemberName.Text.Trim();
            // One call returns four tables and fills name, agentID, jumpUrl, totalMembers,
            // totalCount, isError and errMsg through ref. The tables are read before isError is
            // checked, so the result must contain them even when it reports an error.
            DataSet ds = AgentDB.GetAgentRelationInfo(CurrentUser.MemberID, startTime, endTime, memberName, pageSize, pageIndex, ref name, ref agentID, ref jumpUrl, ref totalMembers, ref totalCount, ref isError, ref errMsg);
            dtPreMonth = ds.Tables[0];
            dtThisMonth = ds.Tables[1];
            dtAll = ds.Tables[2];

            if (isError == 0)
            {
                // With no results, the pager panel is hidden and the empty panel is shown, but the
                // pager is still built and the grid is still bound below.
                if (totalCount == 0) { plPage.Visible = false; plNoProduct.Visible = true; }

                #region 分页
                string strHtmlPage = "";
                // totalCount serves as the number of pages here: the loop below emits one entry
                // per unit of it, and the next link is disabled when pageIndex equals it.
                string strHtmlPage2 = "<span class=\"page-info\">" + pageIndex.ToString() + "/" + totalCount.ToString() + "</span>";
                bool IsMore = false;
                // The previous link appears only when there is more than one page. On page 1 it is
                // a disabled span; otherwise it points to pageIndex - 1 through getUrl.
                if (totalCount > 1)
                {
                    if (pageIndex == 1)
                    {
                        strHtmlPage += "<span class=\"prev-disabled\">上一页</span>";
                        strHtmlPage2 += "<span class=\"prev-disabled\">上一页</span>";
                    }
                    else
                    {
                        strHtmlPage += "<a class=\"prev\" href=\"" + getUrl(1, (pageIndex - 1).ToString()) + "\">上一页</a>";
                        strHtmlPage2 += "<a class=\"prev\" href=\"" + getUrl(1, (pageIndex - 1).ToString()) + "\">上一页</a>";
                    }

                }
                // Builds a compact pager. The current page is bold, the first and last pages are
                // always linked, and pages within two of the current one are linked. Each run of
                // other pages collapses to one ellipsis: IsMore records that an ellipsis was just
                // written and is cleared by any linked middle page. For page 5 of 10 this yields 1
                // ... 3 4 [5] 6 7 ... 10.
                for (int i = 1; i <= totalCount; i++)
                {
                    if (i == pageIndex)
                    {
                        strHtmlPage += "<b>" + i.ToString() + "</b>";
                    }
                    else
                    {
                        if (i == 1 || i == totalCount)
                        {
                            strHtmlPage += "<a href=\"" + getUrl(1, i.ToString()) + "\">" + i.ToString() + "</a>";
                        }
                        else
                        {
                            if (i < pageIndex - 2)
                            {
                                if (!IsMore)
                                {
                                    strHtmlPage += "<span class=\"dots\">...</span>";
                                    IsMore = true;
                                }
                            }
                            else
                            {
                                if (i >= pageIndex - 2 && i <= pageIndex + 2)
                                {
                                    strHtmlPage += "<a href=\"" + getUrl(1, i.ToString()) + "\">" + i.ToString() + "</a>";
                                    if (IsMore)
                                    {
                                        IsMore = false;
                                    }
                                }
                                else
                                {
                                    if (i < totalCount)
                                    {
                                        if (!IsMore)
                                        {
                                            strHtmlPage += "<span class=\"dots\">...</span>";
                                            IsMore = true;
                                        }
                                    }
                                }
                            }

                        }
                    }

                }
                if (totalCount > 1)
                {
                    // On the last page, next becomes a disabled span; otherwise it links to
                    // pageIndex + 1.
                    if (pageIndex == totalCount && totalCount != 1)
                    {
                        strHtmlPage += "<span class=\"next-disabled\">下一页</span>";
                        strHtmlPage2 += "<span class=\"next-disabled\">下一页</span>";
                    }
                    else
                    {
                        strHtmlPage += "<a class=\"next\" href=\"" + getUrl(1, (pageIndex + 1).ToString()) + "\">下一页</a>";
                        strHtmlPage2 += "<a class=\"next\" href=\"" + getUrl(1, (pageIndex + 1).ToString()) + "\">下一页</a>";
                    }
                }

                // The label renders its Text as markup, so the anchors built above appear as
                // working links.
                lbPage.Text = strHtmlPage;
                #endregion


                // CurrentPageIndex stays at its default of 0, so the grid shows at most the first
                // pageSize rows of table 3, whatever page was requested.
                PagedDataSource pds = new PagedDataSource();
                pds.DataSource = ds.Tables[3].DefaultView;
                pds.AllowPaging = true;
                pds.PageSize = pageSize;
                dgOrderList.DataSource = pds;
                dgOrderList.DataBind();
            }
            else
            {
                plPage.Visible = false; plNoProduct.Visible = true;
            }
        }

        #endregion

        /// <summary>
        /// Type 1 with a non-empty temp sets the page to temp, type 2 resets it to 1, and any other
        /// call keeps the current page. bt, et and name are always copied from the current request.
        /// For example, getUrl(1, "4") while viewing page 2 with name=abc gives
        /// MyAgent.aspx?bt=&amp;et=&amp;name=abc&amp;page=4 under the shop folder.
        /// </summary>
        public string getUrl(int type, string temp)
        {

            string page = Utils.ReqStrParams("page", "1");
            string bt = Utils.ReqStrParams("bt", "");
            string et = Utils.ReqStrParams("et", "");
            string name = Utils.ReqStrParams("name", "");
            if (type == 1 && temp != "")
            {
                page = temp;
            }
            else if (type == 2)
            {
                page = "1";
            }

            string strUrl = "/" + WebUIBase.ShopFolder + "MyAgent.aspx?bt=" + EncodeQueryValue(bt) + "&et=" + EncodeQueryValue(et) + "&name=" + EncodeQueryValue(name) + "&page=" + EncodeQueryValue(page);
            return strUrl;
        }

        /// <summary>
        /// A null value becomes an empty string. Apostrophes are escaped as well, because UrlEncode
        /// leaves them as they are, and this keeps the value usable inside a single-quoted
        /// attribute.
        /// </summary>
        private static string EncodeQueryValue(string value)
        {
            return HttpUtility.UrlEncode(value ?? "").Replace("'", "%27");
        }

        /// <summary>
        /// Builds the absolute Jump.aspx link from the host and the DES-encrypted, lowercased name,
        /// appending jumpUrl as-is when it is not blank. name and jumpUrl must have been filled by
        /// BindAgentRelateInfo in this request, since postbacks do not set them.
        /// </summary>
        public string GetMyAgentLink()
        {
            string url = jumpUrl;
            return Utils.GetHost() + "Jump.aspx?code=" + Utils.DESEncrypt(name.ToString(), "CHANGEME").ToLower() + (url.Trim() != "" ? ("&url=" + url.Trim()) : "");
        }
        /// <summary>
        /// Turns the search form into a GET request carrying bt, et and name. The next load
        /// rebuilds the view from the URL, starting at page 1 because no page is passed.
        /// </summary>
        protected void btnSearch_Click(object sender, EventArgs e)
        {
            string bt = txtDateFrom.Text.Trim();
            string et = txtDateTo.Text.Trim();
            string memberName = txtMemberName.Text.Trim();
            Response.Redirect(webSite + "MyAgent.aspx?bt=" + bt + "&et=" + et + "&name=" + memberName);
            Response.End();
        }
        /// <summary>
        /// Returns false when there is no user; otherwise returns whatever AgentDB.IsAgent says for
        /// the member.
        /// </summary>
        public bool IsAgent()
        {
            if (CurrentUser != null)
            {
                return AgentDB.IsAgent(CurrentUser.MemberID);
            }
            else { return false; }
        }

    }
}
