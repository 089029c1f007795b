/*
 * Shows the signed-in member's coupons in three data lists with numbered paging. Page_Load only
 * guards access. A request that fails WebUtils.Coupon is sent to the shop home page, and a request
 * with no current user is redirected to login with a return address to this page. The binding
 * itself is done by the BindList overloads, which read rows from CouponDB.GetDHCoupon. The paged
 * overload takes the current page from the "Page" query value, builds page-number links into
 * lbPage with GetTotalPage, and points hplPrev and hplNext at the neighbouring pages.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using MeltaRo.Utility;

namespace MeltaRo.WebUI
{
	/// <summary>
	///		MyCoupon 摘要说明。
	/// </summary>
	public class MyCoupon : System.Web.UI.Page
	{
        protected System.Web.UI.WebControls.DataList dlList;
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.TextBox TextBox1;
        protected System.Web.UI.WebControls.HyperLink hplPrev;
        protected System.Web.UI.WebControls.Label lbPage;
        protected System.Web.UI.WebControls.HyperLink hplNext;
        protected System.Web.UI.WebControls.DataList dlList1;
        protected System.Web.UI.WebControls.DataList dlList2;
        /// <summary>
        /// Starts as an empty ConfigDetails and is replaced in Page_Load by the stored system
        /// configuration, whose html value picks the home page target.
        /// </summary>
        public MeltaRo.Utility.ConfigDetails config = new MeltaRo.Utility.ConfigDetails();

		private void Page_Load(object sender, System.EventArgs e)
		{
            ConfigDB configDB = new ConfigDB();
            // The configuration is loaded before the access check because the redirect target
            // depends on config.html.
            config = configDB.GetSystemConfig();
            //权限验证
            if (!WebUtils.Coupon(Request.Url.ToString()))
            {
                string tourl = "/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"];                
                // A non-empty config.html sends the user to index.html, otherwise to Default.aspx,
                // both under the ShopFolder setting.
                if(config.html!="")
                    tourl += "index.html";
                else
                    tourl += "Default.aspx";
                Response.Write(WebUtils.Redirect(tourl));
                // Returning here keeps the login check below from running after the redirect
                // output has been written.
                return;
            }

            if (WebUtils.CurrentUser == null)
            {
                string tourl = "Login.aspx?ReturnUrl=/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "MyCoupon.aspx";
                // Response.Redirect with one argument ends the response, so nothing after this
                // runs for a visitor with no current user.
                Response.Redirect(tourl);
            }
		}

        /// <summary>
        /// 绑定兑换券
        /// </summary>
        public void BindList()
        {
            CouponDB couponDB = new CouponDB();
            // Binds type 1 to dlList alone, with no paging, and leaves dlList1, dlList2 and lbPage
            // untouched.
            dlList.DataSource = couponDB.GetDHCoupon(1);
            dlList.DataBind();
        }

        /// <summary>
        /// 绑定兑换券
        /// </summary>
        public void BindList(int pageCount,int type)
        {
            string str = "0 - 0"; 
            int i  = 1;
            CouponDB couponDB = new CouponDB();
            // Only the first table of the returned DataSet is used; pageCount is the page size and
            // type is passed straight to GetDHCoupon.
            DataTable dt = couponDB.GetDHCoupon(type).Tables[0];
            if (dt.Rows.Count != 0)
            {
                PagedDataSource pds = new PagedDataSource();
                pds.DataSource = dt.DefaultView;
                pds.AllowPaging = true;
                pds.PageSize = pageCount;

                // Page is one-based and defaults to 1, and CurrentPageIndex below is this value
                // minus one; a non-numeric value makes int.Parse throw.
                if( Request.QueryString["Page"] != null )
                    i = int.Parse( Request.QueryString["Page"].Trim() );

                pds.CurrentPageIndex = i - 1;

                if (dt.Rows.Count != 0)
                    if (i * pageCount < dt.Rows.Count)
                        str = ((i-1) * pageCount + 1).ToString() + " - " + (i * pageCount).ToString() ;
                    else
                        str = ((i-1) * pageCount + 1).ToString() + " - " + dt.Rows.Count;

                string PageNumber = "";
		        // The current page is written in bold without a link. Below page 5 the first ten
		        // pages are linked; for example, 23 rows at 10 per page gives 3 pages, so page 1
		        // shows a bold 1 followed by links to 2 and 3.
		        for (int pag = 0; pag < GetTotalPage(dt.Rows.Count,pageCount); pag++)
		        {
			        if (pag + 1 == i)
				        PageNumber=  PageNumber + "<b>" + (pag + 1) + "</b>  ";
			        else if(i >= 5)
				        {
					        // From page 5 onward only pag values between i-6 and i+5 are linked,
					        // so for i = 7 the links run from page 3 to 12. Each link drops the
					        // existing "page=" pair from the lower-cased query string before
					        // appending the new Page value, so "?page=2" becomes "?Page=3".
					        if(pag > i - 6 && pag < i+ 5)
						        PageNumber= PageNumber + "<a href='" + HttpUtility.HtmlAttributeEncode(Request.Path + "?" + Request.QueryString.ToString().ToLower().Replace("page=" + Request.QueryString["Page"],"") + "Page=" + (pag + 1)) + "'>" + (pag + 1) + "</a>  ";
				        }
			        else if(pag<10)
				        PageNumber= PageNumber + "<a href='" + HttpUtility.HtmlAttributeEncode(Request.Path + "?" + Request.QueryString.ToString().ToLower().Replace("page=" + Request.QueryString["Page"],"") + "Page=" + (pag + 1)) + "'>" + (pag + 1) + "</a>  ";
		        }

                this.lbPage.Text = PageNumber;

                // On the first page only Next is set, and only when more pages follow. Middle
                // pages get both links and the last page gets only Prev. A single page sets
                // neither link.
                if (pds.IsFirstPage)
                {
                    if (!pds.IsLastPage)
                        this.hplNext.NavigateUrl = Request.Path+"?"+Request.QueryString.ToString().ToLower().Replace("page="+Request.QueryString["Page"],"")+"Page="+Convert.ToString(i+1);
                }
                else if (!pds.IsFirstPage && !pds.IsLastPage)
                {
                    this.hplPrev.NavigateUrl = Request.Path+"?"+Request.QueryString.ToString().ToLower().Replace("page="+Request.QueryString["Page"],"")+"Page="+Convert.ToString(i-1);
                    this.hplNext.NavigateUrl = Request.Path+"?"+Request.QueryString.ToString().ToLower().Replace("page="+Request.QueryString["Page"],"")+"Page="+Convert.ToString(i+1);
                }
                else
                    this.hplPrev.NavigateUrl = Request.Path+"?"+Request.QueryString.ToString().ToLower().Replace("page="+Request.QueryString["Page"],"")+"Page="+Convert.ToString(i-1);

                // The same paged source feeds all three lists, so they always show the same page
                // of rows.
                dlList.DataSource = pds;
                dlList.DataBind();
                dlList1.DataSource = pds;
                dlList1.DataBind();
                dlList2.DataSource = pds;
                dlList2.DataBind();
            }
            else
            {
                // With no rows the empty table is still bound to each list, and the page label
                // shows a lone bold 1.
                dlList.DataSource = dt;
                dlList.DataBind();
                dlList1.DataSource = dt;
                dlList1.DataBind();
                dlList2.DataSource = dt;
                dlList2.DataBind();
                this.lbPage.Text = "<b>1</b> ";
            }
        }
        /// <summary>
        /// Ceiling division of rows by page size: 23 rows at 10 per page is 2 remainder 3, giving 3
        /// pages, while 20 rows gives exactly 2. page must be non-zero, or the modulo throws
        /// DivideByZeroException.
        /// </summary>
        private int GetTotalPage(int count,int page)
        {
            int TotalPage;
            int mycount = count;
            if(mycount % page == 0)
                TotalPage = mycount / page;
            else
                TotalPage = mycount / page + 1;
            return TotalPage;
        }
        /// <summary>
        /// 获取资源文件对应的资源字符
        /// </summary>
        public string GetResourceString(string str)
        {
            // Resource lookup is delegated entirely to WebUtils.GetString.
            return WebUtils.GetString(str);
        }

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
			// Because InitializeComponent wires Page_Load first, the handler is attached well
			// before the Load event is raised.
			base.OnInit(e);
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
