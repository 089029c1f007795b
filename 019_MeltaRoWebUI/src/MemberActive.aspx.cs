/*
 * Activates a member account from a link carrying a user name, password and check code, then
 * either signs the user into the forum or sends them to the member center. Page_Load accepts the
 * code only for members who have never logged in and sets their status to 1. When the forum is
 * enabled and the passed password hashes to the stored one, it creates a forum account and
 * LoginBBS posts the credentials to the forum login page; otherwise it redirects to the member
 * center.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;
using System.Configuration;
//BBS
using Discuz.Config;
using Discuz.Common;
using Discuz.Forum;
using Discuz.Entity;
namespace MeltaRo.WebUI
{
	/// <summary>
	/// Summary description for MemberActive.
	/// </summary>
	public class MemberActive : WebUIBase
	{
		#region 申明控件
		protected MeltaRo.WebUI.Modules.Header Header1;
		protected MeltaRo.WebUI.Modules.Helper Helper1;
		protected MeltaRo.WebUI.Modules.Footer Footer1;
		#endregion

		/// <summary>
		/// Holds the row count from UpdateMemberStatus and stays 0 when any check fails before the
		/// update.
		/// </summary>
		public int result=0;
		#region 装载
		protected void Page_Load(object sender, System.EventArgs e)
		{
			if(!IsPostBack)
			{
				if(Request.QueryString["info"] != null && Request.QueryString["user"] != null)
				{
					MemberDB memberDB = new MemberDB();
					string UserName = Request.QueryString["user"];
                    string Password = Request.QueryString["pwd"];
					int MemberID = memberDB.GetMemberIDByName(UserName);
					MemberDetails member = memberDB.GetMemberDetails(MemberID);
					// Restricts activation to accounts with no logins, so after a first login the
					// same link does nothing.
					if(member.LogTimes==0)
					{
                        // The expected code is a 16-character MD5 of the name followed by "0", so
                        // a name "amy" is hashed as "amy0".
                        string infoCode = MeltaRo.Common.MeltaRoEncrypt.MD5Encrypt(member.Name + "0", 16);
						if(Request.QueryString["info"] == infoCode)
						{
							result = memberDB.UpdateMemberStatus(MemberID.ToString(),1);
							if(result>0)
							{
								// A disabled forum or a password whose hash does not match both
								// fall through to the member center redirect.
								if (UseBBS() == "1" && MeltaRo.Common.MeltaRoEncrypt.MD5Encrypt(Password, 16) == member.Password)
								{
									int uid = memberDB.AddBBSMember(UserName,Password,member.Email);
									// A uid of 0 or less means no forum account was added, so no
									// forum login is attempted and the page renders normally.
									if(uid>0)
									{
										LoginBBS(UserName,Password);
									}
                                }
                                else
                                {
                                    Response.Write(MeltaRo.Common.Utils.Redirect("/" + ConfigurationSettings.AppSettings["Folder"] + "MemberCenter.aspx"));
                                }
							}
						}
					}
				}
			}
		}

		#endregion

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
        /// <summary>
        /// 登录论坛
        /// </summary>
        /// <param name="username"></param>
        /// <param name="password"></param>
        public void LoginBBS(string username, string password)
        {
            string returnUrl = "http://" + Request.Url.ToString().Replace("http://", "").Split('/')[0].ToString() + "/Default.aspx";

            // A ReturnUrl is used only when it starts with "/", so the return address always stays
            // on the current host.
            if (this.Context.Request["ReturnUrl"] != null && this.Context.Request["ReturnUrl"] != "" && this.Context.Request["ReturnUrl"].StartsWith("/"))
                returnUrl = "http://" + Request.Url.ToString().Replace("http://", "").Split('/')[0].ToString() + this.Context.Request["ReturnUrl"];

            // The hidden form is submitted by the script that follows, which sends the browser
            // straight on to the forum login.
            string output = "<form method='post' name='bbsLogin' action='" + ConfigurationSettings.AppSettings["BBSDomain"] + "shoplogin.aspx'>";
            output += "<input type='hidden' name='username' value='" + HttpUtility.HtmlAttributeEncode(username) + "'>";
            output += "<input type='hidden' name='password' value='" + HttpUtility.HtmlAttributeEncode(password) + "'>";
            output += "<input type='hidden' name='backurl' value='" + HttpUtility.HtmlAttributeEncode(returnUrl) + "'>";
            output += "<input type='submit' name='submit' style='display:none;'></form>";
            output += "<script language='javascript'>document.bbsLogin.submit.click();</script>";

            this.Response.Write(output);
            // Ending the response here means only the form and script are sent, not the rest of
            // the page.
            this.Response.End();
        }
	}
}
