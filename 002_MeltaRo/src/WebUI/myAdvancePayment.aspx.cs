/*
 * Shows the signed-in member's advance payment records in a grid. Page_Load loads the system
 * config and sends visitors with no current user to the login page. For a signed-in user it loads
 * the member's details, and for the user named "anonymous" it writes a sign-in message and
 * home-page redirect output. On the first request only, it sets localized column headers and then
 * binds the member's payment rows. The remaining public helpers return localized strings and
 * choose between custom and default markup.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;
namespace MeltaRo.WebUI
{
    public class MyAdvancePayment : System.Web.UI.Page
    {
        protected System.Web.UI.WebControls.DataGrid dgList;

        public ConfigDetails config = new ConfigDetails();		// 公司基本信息类
        public MemberDetails user = new MemberDetails();				// 会员信息类

        private void Page_Load(object sender, System.EventArgs e)
        {
            ConfigDB configBll = new ConfigDB();
            config = configBll.GetSystemConfig();
            // 如果没有登录，转向登录画面
            if (WebUtils.CurrentUser == null)
            {
                // With ShopFolder set to "shop/", this gives
                // "Login.aspx?ReturnUrl=/shop/MyAdvancePayment.aspx".
                string gotoUrl = "Login.aspx?ReturnUrl=/" + ConfigurationSettings.AppSettings["ShopFolder"] + "MyAdvancePayment.aspx";
                // Response.Redirect(string) ends the response, so nothing after this runs for
                // visitors who are not signed in.
                Response.Redirect(gotoUrl);
            }
            else
            {
                if (WebUtils.CurrentUser != null)
                {
                    MemberDB memberaccessor = new MemberDB();
                    user = memberaccessor.GetMemberDetails(WebUtils.CurrentUser.MemberID);
                    if (WebUtils.CurrentUser.Name == "anonymous")
                    {
                        string url = "default.aspx";
                        // The home page is "default.aspx" unless config.html is set; for example,
                        // "htm" gives "index.htm".
                        if (config.html != "")
                        {
                            url = "index." + config.html;
                        }
                        // Response.Write does not stop processing, so execution continues after
                        // this block to the binding below.
                        Response.Write(GetResourceString("MsgPleaseSignInFirst"));
                        Response.Write(WebUtils.Redirect("/" + ConfigurationSettings.AppSettings["ShopFolder"] + url));
                    }
                }
                // Headers and rows are set only on the first request; on postbacks the grid keeps
                // what view state restored.
                if (!IsPostBack)
                {
                    BindAttributes();
                    Bind();
                }
            }
        }
        /// <summary>
        /// 动态地文字化显示，并在全球化的基础上设自定义属性
        /// </summary>
        private void BindAttributes()
        {
            // These indexes expect the grid to declare at least four columns in this order.
            dgList.Columns[0].HeaderText = GetResourceString("OrderEmail_SumPrice");// 订单总价
            dgList.Columns[1].HeaderText = GetResourceString("Remark");				// 备注
            dgList.Columns[2].HeaderText = GetResourceString("Time");				// 时间
            dgList.Columns[3].HeaderText = GetResourceString("Operator");				// 操作员

        }

		/// <summary>
		/// 绑定
		/// </summary>
        private void Bind()
        {
            AdvancePaymentDB configDB = new AdvancePaymentDB();
            // Rows are limited to the current member's ID.
            dgList.DataSource = configDB.GetPaymentsTable(WebUtils.CurrentUser.MemberID);
            dgList.DataBind();
        }
		/// <summary>
		/// 根据字符串名称获取当前语言下的字符串名称
		/// </summary>
		/// <param name="str"></param>
		/// <returns></returns>
		public string GetResourceString(string str)
		{
			return WebUtils.GetString(str);
		}


		/// <summary>
		/// 判断CSS
		/// </summary>
		/// <param name="cssMember"></param>
		/// <param name="defaultCss"></param>
		/// <returns></returns>
		public	string GetFrameCss(string cssMember, string defaultCss)
		{
			// A whitespace-only value counts as empty, and a null cssMember throws from Trim.
			return cssMember.Trim()=="" ? defaultCss : cssMember;
		}

		/// <summary>
		/// Title图片选择
		/// </summary>
		/// <param name="picMember"></param>
		/// <param name="title"></param>
		/// <returns></returns>
		public string GetTitlePic(string picMember, string title)
		{
			// For ("a.gif", "Home") this returns "<img src=a.gif border=0 alt=Home>"; for a blank
			// picture it returns the title in a "tt" span.
			return (picMember.Trim()!="")? "<img src=" + picMember + " border=0 alt=" + title + ">" : "<span class=tt>" + title + "</span>";
		}


		public string GetItemPic(string picMember, string title)
		{
			// A blank picture falls back to images/items.gif, which has no alt text.
			return (picMember.Trim()!="")? "<img src=" + picMember + " border=0 alt=" + title + ">" : "<img src=images/items.gif border=0>";
		}

        #region Web 窗体设计器生成的代码
        override protected void OnInit(System.EventArgs e)
        {
            //
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            //
            InitializeComponent();
            // Page_Load is attached to Load before base.OnInit raises the Init event.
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
