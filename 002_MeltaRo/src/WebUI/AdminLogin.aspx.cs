/*
 * Signs a user in from the administrator login form and, for members found in the admin list,
 * issues a persistent forms-authentication cookie tagged with the Admin role. Page_Load loads the
 * site configuration into config, decides from its Settings string whether the verification code
 * is needed, and sets the localized captions. btnLogin_Click, which ASP.NET runs after Load,
 * reuses that config to check the code against the LoginCode cookie. It then logs the member in,
 * stores the member in session and redirects. Before each successful redirect, CreateHtml may
 * regenerate the shop's static HTML pages.
 */
namespace MeltaRo.WebUI
{
	using System;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;

	/// <summary>
	///	AdminLogin 的摘要说明。
	/// </summary>
	public class AdminLogin : System.Web.UI.Page
	{
        protected TextBox txtName;
		protected TextBox txtPass;
        protected TextBox logincode;
        /// <summary>
        /// Page_Load replaces this on every request with the stored system configuration.
        /// btnLogin_Click reads Settings and html from it.
        /// </summary>
        public MeltaRo.Utility.ConfigDetails config=new MeltaRo.Utility.ConfigDetails();
		protected DropDownList ddlKeepLogin;
		protected Button btnLogin;
        protected Button btnBuyNow;
        protected HtmlForm Form1;
        /// <summary>
        /// Set to "none" when the verification code is switched off; otherwise it stays empty.
        /// </summary>
        public string NeedCode = "";

		private void Page_Load(object sender, System.EventArgs e)
		{
            MeltaRo.Utility.ConfigDB configDB = new MeltaRo.Utility.ConfigDB();
            config = configDB.GetSystemConfig();
            try
            {
                // Settings is a '|' separated string, and its fourth field, index 3, controls the
                // verification code: "0" sets NeedCode to "none". A null Settings value or one
                // with fewer than four fields throws; the catch swallows it and NeedCode stays
                // empty.
                string setting = config.Settings;
                if (setting.Split('|')[3].ToString() == "0")
                    NeedCode = "none";
            }
            catch
            {
            }
            // The drop-down must already hold five items, indexed 0 to 4, for these captions;
            // fewer would throw.
            ddlKeepLogin.Items[0].Text=GetResourceString("LoginTextKeep1Hour");
            ddlKeepLogin.Items[1].Text=GetResourceString("LoginTextKeep1Day"); 
            ddlKeepLogin.Items[2].Text=GetResourceString("LoginTextKeep1Week"); 
            ddlKeepLogin.Items[3].Text=GetResourceString("LoginTextKeep1Month"); 
            ddlKeepLogin.Items[4].Text=GetResourceString("LoginTextKeep1Year"); 
            btnLogin.Text=GetResourceString("AdminLoginButtonLogin");
		}

		#region 获取并实现多语言
		/// <summary>
		/// 获取并实现多语言
		/// </summary>
		/// <param name="str"></param>
		/// <returns>string</returns>
		public string GetResourceString(string str)
		{
			return WebUtils.GetString(str);
		}
		#endregion

		/// <summary>
		/// 判断是否管理员身份
		/// </summary>
		/// <param name="memberID"></param>
		/// <returns></returns>
		private bool AdminAuthentication(int memberID)
		{
			MeltaRo.Utility.AdminDB adminDB = new MeltaRo.Utility.AdminDB();
			// The admin count is looked up for WebUtils.CurrentUser's MemberID, and any nonzero
			// count makes the member an administrator.
			if(adminDB.GetAdminCount(WebUtils.CurrentUser.MemberID)!=0)
			{
				return true;
			}
			return false;
		}

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
			// InitializeComponent wires btnLogin_Click and Page_Load before base.OnInit, so both
			// handlers are attached before the page raises Load and the click event.
			base.OnInit(e);
		}
		
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{    
			this.btnLogin.Click += new System.EventHandler(this.btnLogin_Click);
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion

		#region 登陆
		private void btnLogin_Click(object sender, System.EventArgs e)
		{
             // The whole login needs a LoginCode cookie; without it the browser is sent back to
             // AdminLogin.aspx. When the fourth Settings field is "1", the typed code must equal
             // that cookie's value, and a mismatch shows CertificationError. The first else below
             // belongs to the code comparison and the second to the Settings test, so any other
             // field value skips the comparison and uses the second login block.
             if (Request.Cookies["LoginCode"] != null)
            {
                string setting = config.Settings;
                if (setting.Split('|')[3].ToString() == "1")
                    if (logincode.Text.Trim() == Request.Cookies["LoginCode"].Value)
                    {
                        string name = txtName.Text.Trim();
                        string pass = txtPass.Text.Trim();
                        // The keep-login choice sets the expiry. In this block, 0 means two hours
                        // from now and any other value n means n days, so 7 gives a cookie that
                        // lasts a week.
                        int selectValue = int.Parse(ddlKeepLogin.SelectedValue.Trim());
                        DateTime EndTime = selectValue == 0 ? DateTime.Now.AddHours(2) : DateTime.Now.AddDays(selectValue);
                        MeltaRo.Utility.MemberDB memberDB = new MeltaRo.Utility.MemberDB();
                        // MemberLogin returns a positive member id on success. Zero or less shows
                        // LoginError and returns to ReturnUrl or to the login page.
                        int memberID = memberDB.MemberLogin(name, pass);
                        if (memberID > 0)
                        {
                            // Every member who logs in is put in Session["CurrentUser"], but only
                            // administrators also get the authentication cookie.
                            Session["CurrentUser"] = memberDB.GetMemberDetails(memberID);
                            if (AdminAuthentication(memberID))
                            {
                                String UserRoles = "Admin";
                                // The ticket carries version 1, the member id as its name, the
                                // issue and expiry times, the persistent flag and "Admin" as user
                                // data. FormsAuthentication.Encrypt protects it, and the cookie's
                                // Expires matches the ticket so the browser keeps it until then.
                                System.Web.Security.FormsAuthenticationTicket myAuthenticationTicket = new System.Web.Security.FormsAuthenticationTicket(1, memberID.ToString(), DateTime.Now, EndTime, true, UserRoles);
                                String myEncData = System.Web.Security.FormsAuthentication.Encrypt(myAuthenticationTicket);
                                System.Web.HttpCookie myAuthenticationCookie = new System.Web.HttpCookie(System.Web.Security.FormsAuthentication.FormsCookieName, myEncData);
                                myAuthenticationCookie.Expires = EndTime;
                                this.Context.Response.Cookies.Add(myAuthenticationCookie);
                            }
                            // CreateHtml runs before either redirect. With a ReturnUrl the user
                            // goes there. Otherwise a non-empty config.html sends them to the
                            // static Index.html and an empty one to default.aspx. The path is "/"
                            // plus ShopFolder plus the page, so ShopFolder must be empty or end
                            // with a slash: "shop/" gives "/shop/Index.html".
                            if (Request.QueryString["ReturnUrl"] != null)
                            {
                                CreateHtml();
                                Response.Write(WebUtils.Redirect(Request.QueryString["ReturnUrl"]));
                            }
                            else
                            {
                                CreateHtml();
                                if (config.html != "")
                                    Response.Write(WebUtils.Redirect("/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "Index.html"));
                                else
                                    Response.Write(WebUtils.Redirect("/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "default.aspx"));
                            }
                        }
                        else
                        {
                            Response.Write(WebUtils.ShowMsg(GetResourceString("LoginError")));
                            if (Request.QueryString["ReturnUrl"] != null)
                                Response.Write(WebUtils.Redirect(Request.QueryString["ReturnUrl"]));
                            else
                                Response.Write(WebUtils.Redirect("/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "AdminLogin.aspx"));
                        }
                    }
                    else
                    {
                        Response.Write(WebUtils.ShowMsg(GetResourceString("CertificationError")));
                        if (Request.QueryString["ReturnUrl"] != null)
                            Response.Write(WebUtils.Redirect(Request.QueryString["ReturnUrl"]));
                        else
                            Response.Write(WebUtils.Redirect("/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "AdminLogin.aspx"));
                    }
                else
                {
                    string name = txtName.Text.Trim();
                    string pass = txtPass.Text.Trim();
                    int selectValue = int.Parse(ddlKeepLogin.SelectedValue.Trim());
                    // Same login steps as above for when the code check is off, except that a
                    // choice of 0 lasts one hour rather than two.
                    DateTime EndTime = selectValue == 0 ? DateTime.Now.AddHours(1) : DateTime.Now.AddDays(selectValue);
                    MeltaRo.Utility.MemberDB memberDB = new MeltaRo.Utility.MemberDB();
                    int memberID = memberDB.MemberLogin(name, pass);
                    if (memberID > 0)
                    {
                        Session["CurrentUser"] = memberDB.GetMemberDetails(memberID);
                        if (AdminAuthentication(memberID))
                        {
                            String UserRoles = "Admin";
                            System.Web.Security.FormsAuthenticationTicket myAuthenticationTicket = new System.Web.Security.FormsAuthenticationTicket(1, memberID.ToString(), DateTime.Now, EndTime, true, UserRoles);
                            String myEncData = System.Web.Security.FormsAuthentication.Encrypt(myAuthenticationTicket);
                            System.Web.HttpCookie myAuthenticationCookie = new System.Web.HttpCookie(System.Web.Security.FormsAuthentication.FormsCookieName, myEncData);
                            myAuthenticationCookie.Expires = EndTime;
                            this.Context.Response.Cookies.Add(myAuthenticationCookie);
                        }
                        if (Request.QueryString["ReturnUrl"] != null)
                        {
                            CreateHtml();
                            Response.Write(WebUtils.Redirect(Request.QueryString["ReturnUrl"]));
                        }
                        else
                        {
                            CreateHtml();
                            if (config.html != "")
                                Response.Write(WebUtils.Redirect("/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "Index.html"));
                            else
                                Response.Write(WebUtils.Redirect("/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "default.aspx"));
                        }
                    }
                    else
                    {
                        Response.Write(WebUtils.ShowMsg(GetResourceString("LoginError")));
                        if (Request.QueryString["ReturnUrl"] != null)
                            Response.Write(WebUtils.Redirect(Request.QueryString["ReturnUrl"]));
                        else
                            Response.Write(WebUtils.Redirect("/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "AdminLogin.aspx"));
                    }
                    
                }
            }
            else
                Response.Redirect("AdminLogin.aspx");
        }
         #endregion
        //生成静态页面
        protected void CreateHtml()
        {
            MeltaRo.Utility.ConfigDB configDB = new MeltaRo.Utility.ConfigDB();
            MeltaRo.Utility.LicxDetails license = configDB.ValidateLicense(Request.Url.ToString());
            if (!(license.Licensed))
            {
                // The configuration is read again here. Pages are written only when its html
                // setting is non-empty, the same setting that chooses Index.html over default.aspx
                // in the redirect.
                if (configDB.GetSystemConfig().html != "")
                {
                    // Each page is fetched through its live URL, built from http, the request's
                    // server name and ShopFolder. WebUtils.CreateHtml1 then saves it under the
                    // given name in the shop folder.
                    string shopUrl = ("http://" + Request.ServerVariables["server_name"] + "/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"]);
                    string url;
                    string fold = System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"];
                    // Every page has its own try block, so one failing page does not stop the
                    // rest, and no failure reaches the login redirect.
                    try
                    {
                        url = shopUrl + "Default.aspx";
                        WebUtils.CreateHtml1(url, "Index", fold);
                    }
                    catch
                    {
                    }
                    try
                    {
                        url = shopUrl + "NewProducts.aspx";
                        WebUtils.CreateHtml1(url, "NewProducts", fold);
                    }
                    catch
                    {
                    }
                    try
                    {
                        url = shopUrl + "CommendProducts.aspx";
                        WebUtils.CreateHtml1(url, "CommendProducts", fold);
                    }
                    catch
                    {
                    }
                    try
                    {
                        url = shopUrl + "SpecialProducts.aspx";
                        WebUtils.CreateHtml1(url, "SpecialProducts", fold);
                    }
                    catch
                    {
                    }
                    try
                    {
                        url = shopUrl + "HotProducts.aspx";
                        WebUtils.CreateHtml1(url, "HotProducts", fold);
                    }
                    catch
                    {
                    }
                    try
                    {
                        url = shopUrl + "NewsIndex.aspx";
                        WebUtils.CreateHtml1(url, "NewsIndex", fold);
                    }
                    catch
                    {
                    }
                    try
                    {
                        // Help pages go to the helps/ subfolder of the shop folder rather than the
                        // shop folder itself.
                        url = shopUrl + "HelpList.aspx";
                        WebUtils.CreateHtml1(url, "HelpList", fold + "helps/");
                    }
                    catch
                    {
                    }
                    try
                    {
                        url = shopUrl + "Guest.aspx";
                        WebUtils.CreateHtml1(url, "Guest", fold);
                    }
                    catch
                    {
                    }
                    try
                    {
                        url = shopUrl + "Price.aspx";
                        WebUtils.CreateHtml1(url, "Price", fold);
                    }
                    catch
                    {
                    }
                    try
                    {
                        url = shopUrl + "List.aspx";
                        WebUtils.CreateHtml1(url, "List", fold);
                    }
                    catch
                    {
                    }
                }
            }
        }
	}
}
