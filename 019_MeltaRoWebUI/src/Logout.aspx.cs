/*
 * Signs a shopper or supplier out and redirects them. It expires the login cookie for this host,
 * clears the session's user and supplier entries, and may also sign the user out of the forum. It
 * then clears forms authentication and abandons the session. The redirect target is picked in this
 * order: a ReturnUrl that IsSafeReturnUrl accepts, then the admin or supplier login page according
 * to type, and otherwise the home page.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Interface;
using Discuz.Config;
using Discuz.Common;
using Discuz.Forum;
using Discuz.Entity;
namespace MeltaRo.WebUI
{
	public class Logout : WebUIBase
	{
		protected System.Web.UI.HtmlControls.HtmlForm Form1;

		protected void Page_Load(object sender, System.EventArgs e)
		{
			//从Cookie移除登录信息
			if(Request.Cookies[Request.ServerVariables["SERVER_NAME"]+"Login"]!=null)
			{
				// The cookie name is the request's SERVER_NAME followed by "Login", so each host
				// name the site answers on has its own login cookie.
				HttpCookie cookie = Request.Cookies[Request.ServerVariables["SERVER_NAME"]+"Login"];
				// A cookie whose expiry is in the past is deleted by the browser, and adding it
				// back to Response.Cookies sends that expiry to the client.
				cookie.Expires = System.DateTime.Now.AddDays(-10);

				Response.Cookies.Add(cookie);
			}

			//清除用户在session中的信息
			if(Session["CurrentUser"] != null)
			{
				if (Session["xptg"] != null)
				{
					XPTG tgRegister=new XPTG();
					// This runs before Session["CurrentUser"] is set to null below, while the
					// current user's Name can still be read.
					tgRegister.TGLogout(CurrentUser.Name);				//退出登录推广信息
				}
	
				Session["CurrentUser"] = null;
				// 清除BBS
                try
                {
                    // Any failure during forum sign-out is swallowed, so the rest of the sign-out
                    // and the redirect still happen.
                    if (UseBBS() == "1")
                    {
                        LogoutBBS();
                    }
                }
                catch
                { }
			}

			if(Session["CurrentSupplier"] != null)
			{
				Session["CurrentSupplier"] = null;
			}

			//清除cookie中的microsoft passport等其他信息
			FormsAuthentication.SignOut();

			//清除seesion变量
			Session.Abandon();

			//返回之前的路径
			if(Request.QueryString["ReturnUrl"] != null && IsSafeReturnUrl(Request.QueryString["ReturnUrl"]))
				Response.Redirect(Request.QueryString["ReturnUrl"]);
			else
			{
				//如果是管理员则转到管理员登录页面
				if(Request.QueryString["type"] == "manager")
					Response.Redirect("AdminLogin.aspx");
					//如果是供应商则转到供应商登录页面
				else if(Request.QueryString["type"] == "supplier")
					Response.Redirect("SupplierLogin.aspx");
				else
				{
					//返回到首页
					string returnUrl = "index." + config.html;
					Response.Redirect(returnUrl);
				}
			}
		}

		/// <summary>
		/// Finds this request's forum online record through OnlineUsers.UpdateInfo, using the forum
		/// password key and online timeout. It then records the user's last online time, deletes
		/// that online row and clears the forum's user cookie.
		/// </summary>
		public void LogoutBBS()
		{
			//载入主设置缓存文件
			Discuz.Config.GeneralConfigInfo config = Discuz.Config.GeneralConfigs.GetConfig();
			//在线信息实体类
			OnlineUserInfo oluinfo = OnlineUsers.UpdateInfo(config.Passwordkey,config.Onlinetimeout);
			int userid = oluinfo.Userid;
			int olid = oluinfo.Olid;
			//更新用户最后离开时间
			Users.UpdateOnlineTime(userid);
			//删除在线表中相关信息
			OnlineUsers.DeleteRows(olid);
			ForumUtils.ClearUserCookie();
		}

		#region Web 窗体设计器生成的代码
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
			//
			InitializeComponent();
			base.OnInit(e);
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
