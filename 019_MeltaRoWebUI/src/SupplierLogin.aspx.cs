using System;
using System.Web;
using System.Web.Mail;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;
using MeltaRo.Entity;
using MeltaRo.Common;

namespace MeltaRo.WebUI
{
    public class SupplierLogin : WebUIBase
    {
        protected MeltaRo.WebUI.Modules.Header Header1;
        protected HtmlForm Form1;
        protected TextBox txtName;
        protected TextBox txtPass;
        protected TextBox logincode;
        protected DropDownList ddlKeepLogin;
        protected Button btnLogin;
        protected MeltaRo.WebUI.Modules.Helper Helper1;
        protected MeltaRo.WebUI.Modules.Footer Footer1;

        protected void Page_Load(object sender, EventArgs e)
        {
            ddlKeepLogin.Items[0].Text = GetResourceString("LoginTextKeep1Hour");
            ddlKeepLogin.Items[1].Text = GetResourceString("LoginTextKeep1Day");
            ddlKeepLogin.Items[2].Text = GetResourceString("LoginTextKeep1Week");
            ddlKeepLogin.Items[3].Text = GetResourceString("LoginTextKeep1Month");
            ddlKeepLogin.Items[4].Text = GetResourceString("LoginTextKeep1Year");

            btnLogin.Text = GetResourceString("LoginButtonLogin");
        }

        protected override void OnInit(EventArgs e)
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

        }

        protected void btnLogin_Click(object sender, EventArgs e)
        {

            string defaultPage = "supplier/default." + config.html;
            string curPage = "SupplierLogin." + config.html;

            if (Request.Cookies["LoginCode"] != null)
            {
                if (config.Settings.Split('|')[3].ToString() == "1")
                {
                    if (logincode.Text.Trim().ToLower() == Request.Cookies["LoginCode"].Value)
                    {
                        String Account = txtName.Text.Trim();
                        String Password = txtPass.Text.Trim();

                        int keepLoginOption = int.Parse(ddlKeepLogin.SelectedValue.Trim());
                        DateTime expires = new DateTime();
                        if (keepLoginOption == 0)
                        {
                            expires = System.DateTime.Now.AddHours(1);
                        }
                        else
                        {
                            expires = System.DateTime.Now.AddDays(keepLoginOption);
                        }

                        Password = MeltaRoEncrypt.MD5Encrypt(Password, 16);


                        ShopAdminDetail detail = ShopAdminDB.GetShopAdminDetail(Account, Password);
                        if (detail != null)
                        {
                            if (detail.Status == 1)
                            {

                                //写Session
                                Session["CurrentSupplier"] = detail;

                                //设置Cookie

                                //1. 建立身份验证票
                                string customData = "Supplier";
                                FormsAuthenticationTicket authTicket = new FormsAuthenticationTicket(
                                    1, 				 // 版本号
                                    detail.ID.ToString(), // 与身份验证票相关联的用户名
                                    DateTime.Now, 	 // 身份验证票的发出日期和时间
                                    expires,			 // 身份验证票的过期日期和时间
                                    false,			 // 身份验证票的持续性
                                    customData); 	 // 用户的特定数据

                                //2. 加密身份验证票
                                string encryptedTicket = FormsAuthentication.Encrypt(authTicket);

                                //3. 创建包含加密票证的新cookie
                                HttpCookie authCookie = new HttpCookie(FormsAuthentication.FormsCookieName, encryptedTicket);

                                //4. 将该cookie添加到响应的cookie集合
                                this.Context.Response.Cookies.Add(authCookie);


                                if (Request.QueryString["ReturnUrl"] != null)
                                {

                                    Response.Write(Utils.Redirect(Request.QueryString["ReturnUrl"]));

                                }
                                else
                                {
                                    Response.Write(Utils.Redirect(webSite + defaultPage));
                                }

                            }
                            else
                            {
                                Response.Write(Utils.ShowMsg(GetResourceString("MsgAccountDisable")));
                                Response.Write(Utils.Redirect(webSite + "SupplierLogin.aspx"));
                            }

                        }
                        else
                        {
                            Response.Write(Utils.ShowMsg(GetResourceString("MsgAccountOrPasswordIncorrect")));
                            if (Request.QueryString["ReturnUrl"] != null)
                            {
                                Response.Write(Utils.Redirect(Request.QueryString["ReturnUrl"]));
                            }
                            else
                            {
                                Response.Write(Utils.Redirect(webSite + curPage));
                            }
                        }
                    }
                    else
                    {
                        Response.Write(Utils.ShowMsg(GetResourceString("MsgCodeIncorrect")));
                        if (Request.QueryString["ReturnUrl"] != null)
                        {
                            Response.Write(Utils.Redirect(Request.QueryString["ReturnUrl"]));
                        }
                        else
                        {
                            Response.Write(Utils.Redirect(webSite + curPage));
                        }
                    }
                }
                else
                {
                    String Account = txtName.Text.Trim();
                    String Password = txtPass.Text.Trim();

                    int keepLoginOption = int.Parse(ddlKeepLogin.SelectedValue.Trim());
                    DateTime expires = new DateTime();
                    if (keepLoginOption == 0)
                    {
                        expires = System.DateTime.Now.AddHours(1);
                    }
                    else
                    {
                        expires = System.DateTime.Now.AddDays(keepLoginOption);
                    }

                    Password = MeltaRoEncrypt.MD5Encrypt(Password, 16);


                    ShopAdminDetail detail = ShopAdminDB.GetShopAdminDetail(Account, Password);
                    if (detail != null)
                    {
                        if (detail.Status == 1)
                        {

                            //写Session
                            Session["CurrentSupplier"] = detail;

                            //设置Cookie

                            //1. 建立身份验证票
                            string customData = "Supplier";
                            FormsAuthenticationTicket authTicket = new FormsAuthenticationTicket(
                                1, 				 // 版本号
                                detail.ID.ToString(), // 与身份验证票相关联的用户名
                                DateTime.Now, 	 // 身份验证票的发出日期和时间
                                expires,			 // 身份验证票的过期日期和时间
                                false,			 // 身份验证票的持续性
                                customData); 	 // 用户的特定数据

                            //2. 加密身份验证票
                            string encryptedTicket = FormsAuthentication.Encrypt(authTicket);

                            //3. 创建包含加密票证的新cookie
                            HttpCookie authCookie = new HttpCookie(FormsAuthentication.FormsCookieName, encryptedTicket);

                            //4. 将该cookie添加到响应的cookie集合
                            this.Context.Response.Cookies.Add(authCookie);


                            if (Request.QueryString["ReturnUrl"] != null)
                            {

                                Response.Write(Utils.Redirect(Request.QueryString["ReturnUrl"]));

                            }
                            else
                            {
                                Response.Write(Utils.Redirect(webSite + defaultPage));
                            }

                        }
                        else
                        {
                            Response.Write(Utils.ShowMsg(GetResourceString("MsgAccountDisable")));
                            Response.Write(Utils.Redirect(webSite + "SupplierLogin.aspx"));
                        }

                    }
                    else
                    {
                        Response.Write(Utils.ShowMsg(GetResourceString("MsgAccountOrPasswordIncorrect")));
                        if (Request.QueryString["ReturnUrl"] != null)
                        {
                            Response.Write(Utils.Redirect(Request.QueryString["ReturnUrl"]));
                        }
                        else
                        {
                            Response.Write(Utils.Redirect(webSite + curPage));
                        }
                    }
                }
            }
            else
            {
                Response.Redirect(curPage);
            }

        }
    }
}
