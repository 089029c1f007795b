/*
 * Shows a signed-in member's gift orders in a DataGrid. Page_Load reloads the system config and
 * sends requests without a current user to Login.aspx with a return URL. Users who fail the
 * HaveCoupon check for this URL go to Default.aspx, and anonymous users are stopped with a message
 * and a redirect. Otherwise it stores the current user, and on the first request BindGifts loads
 * that member's orders.
 */
namespace MeltaRo.WebUI {
    using Microsoft.VisualBasic.CompilerServices;
    using System;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using MeltaRo.Common;
    using MeltaRo.Utility;

    /// <summary>
    /// MyGifts 的摘要说明。
    /// </summary>
    public class MyGifts : MeltaRo.WebUI.WebUIBase
    {
        protected MeltaRo.WebUI.Modules.Header Header1;
        protected MeltaRo.WebUI.Modules.MemberMenu MemberMenu1;
        protected HtmlForm Form1;
        protected DataGrid dgListt;
        protected MeltaRo.WebUI.Modules.Helper Helper1;
        protected MeltaRo.WebUI.Modules.Footer Footer1;
        public TemplateSettings settings = new TemplateSettings();
        /// <summary>
        /// Holds the member whose MemberID scopes the gift query. Page_Load replaces it with
        /// CurrentUser before BindGifts runs.
        /// </summary>
        public MemberDetails user = new MemberDetails();


        protected void Page_Load(object sender, EventArgs e)
        {
            ConfigDB ddb = new ConfigDB();
            // Loaded here because config.html is needed to build the index link for anonymous
            // users.
            this.config = ddb.GetSystemConfig();
            if (base.CurrentUser == null)
            {
                string url = "Login.aspx?ReturnUrl=/" + WebUIBase.ShopFolder + "MyGifts.aspx";
                base.Response.Redirect(url);
            }
            else
            {
                string strpage = base.Request.Url.ToString();
                if (!base.HaveCoupon(strpage))
                {
                    string strUrl = "/" + WebUIBase.ShopFolder + "Default.aspx";
                    // Writes a redirect script instead of calling Response.Redirect, so the
                    // response carries on. The surrounding else branch is what keeps the grid from
                    // binding.
                    base.Response.Write(MeltaRo.Common.Utils.Redirect(strUrl));
                }
                else
                {
                    if (base.CurrentUser != null)
                    {
                        this.user = base.CurrentUser;

                        if (base.CurrentUser.Name == "anonymous")
                        {
                            string link = "index." + this.config.html;
                            base.Response.Write(base.GetResourceString("MsgPleaseSignInFirst"));
                            string url = MeltaRo.Common.Utils.Redirect("/" + WebUIBase.ShopFolder + link);
                            base.Response.Write(url);
                            // Ends the response so that nothing below it, including BindGifts,
                            // runs for anonymous users.
                            base.Response.End();
                        }
                    }
                    // Binding only on the first request lets the DataGrid keep its rows from view
                    // state on postbacks.
                    if (!base.IsPostBack)
                    {
                        this.BindGifts();
                    }
                }
            }
        }


        private void BindGifts()
        {
            GiftOrderDB GiftDB = new GiftOrderDB();
            this.dgListt.DataSource = GiftDB.GetGiftOrders(this.user.MemberID);
            this.dgListt.DataBind();
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            InitializeComponent();
        }

        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {

        }
    }
}
