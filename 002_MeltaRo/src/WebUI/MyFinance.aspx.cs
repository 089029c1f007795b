/*
 * Shows an agent member's finance records in a grid. Page_Load loads the system configuration and
 * writes a redirect to Default.aspx when WebUtils.Agent rejects the URL. Otherwise it requires a
 * signed-in member. On the first request only, it then sets localized column headers and binds
 * rows from AgencyFinanceDB for the current member.
 */
using System;
using System.Data.SqlClient;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Configuration;
using MeltaRo.Utility;

namespace MeltaRo.WebUI
{
	/// <summary>
	///		MyFinance 摘要说明。
	/// </summary>
	public class MyFinance : System.Web.UI.Page
    {
        public MeltaRo.Utility.ConfigDetails config = new ConfigDetails();
        public MeltaRo.Utility.TemplateSettings settings = new TemplateSettings();
        /// <summary>
        /// Replaced by WebUtils.CurrentUser in Page_Load when a member is signed in; otherwise it
        /// stays an empty MemberDetails.
        /// </summary>
        public MeltaRo.Utility.MemberDetails user = new MemberDetails();
        protected System.Web.UI.WebControls.DataGrid dgFinance;
        protected System.Web.UI.WebControls.DropDownList ddlID;
        protected System.Web.UI.WebControls.TextBox txtContent;
        protected System.Web.UI.WebControls.Button btnSent;

		private void Page_Load(object sender, System.EventArgs e)
        {            
            ConfigDB configDB = new ConfigDB();
            config = configDB.GetSystemConfig();
            //权限验证
            if (!WebUtils.Agent( Request.Url.ToString()))
            {
                // A failed agent check only writes redirect output; the else branch is what keeps
                // the login checks and binding from running.
                string tourl = "/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "Default.aspx";
                Response.Write(WebUtils.Redirect(tourl));
            }
            else
            {
                try
                {
                    // Login is required when OrderByMember is "1". A missing setting makes
                    // ToString throw, and the catch then applies the same check, so login is also
                    // required in that case.
                    if (System.Configuration.ConfigurationSettings.AppSettings["OrderByMember"].ToString() == "1")
                    {
                        if (WebUtils.CurrentUser == null)
                        {
                            string tourl = "Login.aspx?ReturnUrl=/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "MyFinance.aspx";
                            Response.Redirect(tourl);
                            return;
                        }
                    }
                }
                catch
                {
                    if (WebUtils.CurrentUser == null)
                    {
                        string tourl = "Login.aspx?ReturnUrl=/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "MyFinance.aspx";
                        Response.Redirect(tourl);
                        return;
                    }
                }

                if (WebUtils.CurrentUser != null)
                {
                    user = WebUtils.CurrentUser;
                    // A member named "anonymous" is treated as not signed in: the sign-in message
                    // is written with a redirect to default.aspx, or to "index." plus config.html
                    // when that value is set.
                    if (WebUtils.CurrentUser.Name == "anonymous")
                    {
                        string FailURL = "default.aspx";
                        if (config.html != "")
                            FailURL = "index." + config.html;
                        Response.Write(GetResourceString("MsgPleaseSignInFirst"));
                        Response.Write(WebUtils.Redirect("/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + FailURL));
                    }
                }
                // Binding happens only on the first request, so postbacks do not reload the grid
                // here.
                if (!Page.IsPostBack)
                {
                    BindAttributes();
                    BindFinance();
                }
            }
		}

        /// <summary>
        /// 属性类型菜单显示设置
        /// </summary>
        private void BindAttributes() 
        {
            // Columns are set by index, so the grid needs at least five columns in this order:
            // issue number, settlement amount, balance, handle time and remark.
            dgFinance.Columns[0].HeaderText = GetResourceString("IssueNo.");
            dgFinance.Columns[1].HeaderText = GetResourceString("SettlementAmount");
            dgFinance.Columns[2].HeaderText = GetResourceString("AccountBalance");
            dgFinance.Columns[3].HeaderText = GetResourceString("HandleTime");
            dgFinance.Columns[4].HeaderText = GetResourceString("Remark");            
        }

        /// <summary>
        /// 获取资源文件对应的资源字符
        /// </summary>
        public string GetResourceString(string str)
        {
            return WebUtils.GetString(str);
        }

        /// <summary>
        /// 绑定财务记录
        /// </summary>
        private void BindFinance()
        {
            AgencyFinanceDB financeDB = new AgencyFinanceDB();
            // Filters by the current member's MemberID and passes an empty second argument; this
            // call needs a signed-in member.
            System.Data.DataTable dt = financeDB.GetAgencyFinances(WebUtils.CurrentUser.MemberID, "");

            dgFinance.DataSource = dt;
            dgFinance.DataBind();
        }
 
		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// Page_Load is wired by InitializeComponent before base.OnInit runs, so it is attached
			// before the Load event fires.
			base.OnInit(e);
		}      
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.Load += new System.EventHandler(this.Page_Load);
        }
		#endregion
	}
}
