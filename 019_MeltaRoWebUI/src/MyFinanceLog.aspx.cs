/*
 * Shows the signed-in member's finance log as a paged DataGrid with a hand-built pager. Page_Load
 * sends a missing user to login and the anonymous user to the index page, and otherwise binds once
 * on a first load. BindList asks FinanceLogDB for the requested page, receiving the current
 * balance into currentFinance and the row and page counts by ref, and then draws the pager from
 * getUrl links. Grid pager clicks are wired in InitializeComponent and converted into a GET
 * redirect, so every page view is a fresh first load driven by the page query value.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;

using MeltaRo.Common;
using MeltaRo.Entity;
using MeltaRo.Utility;

namespace MeltaRo.WebUI
{
    public class MyFinanceLog : WebUIBase
    {
        protected Modules.Header Header1;
        protected Modules.MemberMenu MemberMenu1;
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.DataGrid dgList;
        protected System.Web.UI.WebControls.Panel plPage;
        protected System.Web.UI.WebControls.Label lbPage;
        protected System.Web.UI.WebControls.Panel plNoRecord;
        protected Modules.Helper Helper1;
        protected Modules.Footer Footer1;

        /// <summary>
        /// Filled by GetFinanceLog through ref during BindList. It stays 0 on postbacks and for
        /// users who never reach BindList.
        /// </summary>
        protected decimal currentFinance = 0;
        protected void Page_Load(object sender, System.EventArgs e)
        {
            if (CurrentUser == null)
            {
                string url = "Login.aspx?ReturnUrl=/" + WebUIBase.ShopFolder + "MyFinanceLog.aspx";
                // Response.Redirect ends the request by default, so a missing user never reaches
                // the branches below.
                Response.Redirect("/" + WebUIBase.ShopFolder + url);
            }
            else if (CurrentUser.Name == "anonymous")
            {
                // For the anonymous user, a message and a script redirect are written. No
                // Response.End is called, but BindList is still skipped because it sits in the
                // final else.
                string url = "index." + config.html;
                Response.Write(GetResourceString("MsgPleaseSignInFirst"));
                Response.Write(Utils.Redirect("/" + WebUIBase.ShopFolder + url));
            }
            else
            {
                if (!IsPostBack)
                {
                    BindList();
                }
            }
        }

        #region 窗体设计器生成的代码
        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器
        /// 修改此方法的内容
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            //
            base.OnInit(e);
            // Attaches the grid's page-change handler on every request, so pager postbacks reach
            // dgList_PageIndexChanged.
            InitializeComponent();
        }
        
        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器
        /// 修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {    
            this.dgList.PageIndexChanged += new System.Web.UI.WebControls.DataGridPageChangedEventHandler(this.dgList_PageIndexChanged);

        }
        #endregion

        private void BindList()
        {
            int pageIndex = Utils.ReqIntParams("page", 1);
            DateTime startTime = DateTime.Now;
            DateTime endTime = DateTime.Now;
            // Passes the grid's own PageSize, so the query and the grid agree on rows per page.
            // Both start and end times are the current moment.
            int pageSize = dgList.PageSize;
            int total = 0;
            int pageCount = 1;
            DataTable dt = FinanceLogDB.GetFinanceLog(CurrentUser.MemberID, pageIndex, pageSize, 0, startTime, endTime, ref currentFinance, ref total, ref pageCount);
            // Zero total rows hides the pager and shows the no-record panel, and the grid is then
            // not bound.
            if (total == 0)
            {
                plPage.Visible = false;
                plNoRecord.Visible = true;
            }
            else
            {
                string strHtmlPage = "";
                string strHtmlPage2 = "<span class=\"page-info\">" + pageIndex.ToString() + "/" + pageCount.ToString() + "</span>";
                bool IsMore = false;
                if (pageCount > 1)
                {
                    if (pageIndex == 1)
                    {
                        strHtmlPage += "<span class=\"prev-disabled\">上一页</span>";
                        strHtmlPage2 += "<span class=\"prev-disabled\">上一页</span>";
                    }
                    else
                    {
                        strHtmlPage += "<a class=\"prev\" href=\""+getUrl(pageIndex - 1)+"\">上一页</a>";
                        strHtmlPage2 += "<a class=\"prev\" href=\""+getUrl(pageIndex - 1)+"\">上一页</a>";
                  }

                }
                // Pager over pageCount: the current page is bold, the first and last pages are
                // always linked, pages within two of the current one are linked, and other runs
                // collapse to one ellipsis tracked by IsMore. For page 2 of 8 it yields 1 [2] 3 4
                // ... 8, because 5 to 7 lie past pageIndex + 2 and share a single ellipsis before
                // the last page.
                for (int i = 1; i <= pageCount; i++)
                {
                    if (i == pageIndex)
                    {
                        strHtmlPage += "<b>"+i.ToString()+"</b>";
                    }
                    else
                    {
                        if (i == 1 || i == pageCount)
                        {
                            strHtmlPage += "<a href='" + getUrl(i) + "'>" + i.ToString() + "</a>";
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
                                    strHtmlPage += "<a href='" + getUrl(i) + "'>" + i.ToString() + "</a>";
                                    if (IsMore)
                                    {
                                        IsMore = false;
                                    }
                                }
                                else
                                {
                                    if (i < pageCount)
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
                if (pageCount > 1)
                {
                    if (pageIndex == pageCount && pageCount!=1)
                    {
                        strHtmlPage += "<span class=\"next-disabled\">下一页</span>";
                        strHtmlPage2 += "<span class=\"next-disabled\">下一页</span>";
                    }
                    else
                    {
                        strHtmlPage += "<a class=\"next\" href=\"" + getUrl(pageIndex + 1) + "\">下一页</a>";
                        strHtmlPage2 += "<a class=\"next\" href=\"" + getUrl(pageIndex + 1) + "\">下一页</a>";
                    }
                }

                lbPage.Text = strHtmlPage;
                dgList.CurrentPageIndex = pageIndex;
                dgList.DataSource = dt;
                dgList.DataBind();

                
                
            }
        }
        /// <summary>
        /// Links keep a non-zero integer flag from the current request; a flag of 0 or a missing
        /// flag is left out. For example, page 3 with flag=2 gives
        /// MyFinanceLog.aspx?page=3&amp;flag=2 under webSite, and with no flag just ?page=3.
        /// </summary>
        private string getUrl(int page)
        {
            int flag = Utils.ReqIntParams("flag", 0);
            string strUrl = webSite + "MyFinanceLog.aspx?page=" + page.ToString();
            if (!flag.Equals(0)) { strUrl += "&flag=" + flag.ToString(); }
            return strUrl;
        }
        /// <summary>
        /// Turns a grid pager postback into a GET for the page number the grid reports. The
        /// redirect carries no flag parameter.
        /// </summary>
        private void dgList_PageIndexChanged(object source, System.Web.UI.WebControls.DataGridPageChangedEventArgs e)
        {
            Response.Redirect("/" + WebUIBase.ShopFolder + "MyFinanceLog.aspx?page=" + (e.NewPageIndex).ToString());
        }
    }
}
