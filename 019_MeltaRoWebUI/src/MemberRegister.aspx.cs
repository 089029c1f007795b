/*
 * Member registration page. On a first GET, an ajax parameter turns the page into a lookup that
 * writes "1" or "0" and ends. Otherwise it sets the button text, refills fields sent back through
 * the query string, and loads the top-level area list. The Register button checks the register
 * code against a cookie and an optional card number, then calls MemberDB.AddMember. Next it signs
 * the member in or emails an activation link, may create and log into a forum account, and
 * redirects. AddBBSUser builds a complete forum user record from request values.
 */
using System;
using System.Data;
using System.Text;
using System.Data.SqlClient;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;
using System.Configuration;
using MeltaRo.Entity;
using MeltaRo.Interface;
using MeltaRo.Common;
//BBS
using Discuz.Config;
using Discuz.Common;
using Discuz.Forum;
using Discuz.Entity;
namespace MeltaRo.WebUI
{
	/// <summary>
	/// Summary description for MemberRegister.
	/// </summary>
	public class MemberRegister : WebUIBase
	{
		protected System.Web.UI.HtmlControls.HtmlForm form1;

		protected System.Web.UI.WebControls.TextBox txtName;
		protected System.Web.UI.WebControls.TextBox txtPassword;
        protected System.Web.UI.WebControls.TextBox txtPassword2;
		protected System.Web.UI.WebControls.TextBox txtEmail;



		protected System.Web.UI.WebControls.CheckBox cbxHideEmail;

		protected System.Web.UI.WebControls.TextBox txtAgentMemberName;
		protected System.Web.UI.WebControls.TextBox registercode;
		protected System.Web.UI.WebControls.CheckBox cbRegCard;
		protected System.Web.UI.WebControls.TextBox txtCardNo;
		protected System.Web.UI.WebControls.TextBox txtCardPwd;
        protected System.Web.UI.WebControls.TextBox txtQuestion;
        protected System.Web.UI.WebControls.TextBox txtAnswer;
		protected System.Web.UI.WebControls.Button btnRegister;
		protected System.Web.UI.WebControls.DropDownList ddlTopAreas;
		protected System.Web.UI.WebControls.DropDownList ddlSubAreas;
		protected System.Web.UI.WebControls.DropDownList ddlThirdAreas;
	
		protected System.Web.UI.WebControls.TextBox txtQQ;
		protected System.Web.UI.WebControls.TextBox txtMSN;
		protected System.Web.UI.WebControls.TextBox txtPhone;
		protected System.Web.UI.WebControls.TextBox txtMobile;

		#region 装载
		protected void Page_Load(object sender, System.EventArgs e)
		{
			if(!IsPostBack)
			{
				// In this lookup branch each case reads its value from the posted form, not the
				// query string, and Response.End stops the page before any control is bound.
				if(Request.QueryString["ajax"] != null)
				{
					string strAct = Request.QueryString["ajax"];
					// An unrecognised ajax action writes nothing, but the response still ends.
					switch(strAct)
					{
						case "CheckName":
							MemberDB memberDb = new MemberDB();
							if(memberDb.MemberNameExist(Request.Form["name"]))
							{
								Response.Write("1");
							}
							else
							{
								Response.Write("0");
							}
							break;
						case "CheckEmail":
							// memberDb was declared in the CheckName case and is reused here,
							// because all switch cases share one scope.
							memberDb = new MemberDB();
							if(memberDb.MemberEmailExist(Request.Form["email"]))
							{
								Response.Write("1");
							}
							else
							{
								Response.Write("0");
							}
							break;
						case "CheckAgentMemberName":
							if(AgentDB.AgentExist(Request.Form["agentmembername"]))
							{
								Response.Write("1");
							}
							else
							{
								Response.Write("0");
							}
							break;
					}
					Response.End();
				}
				btnRegister.Text = GetResourceString("LoginButtonRegister");
				cbxHideEmail.Text = GetResourceString("JoinOurMailList");
				BindInfo();
				BindTopAreas();
			}

			// This runs outside the IsPostBack check, so on every request the agent field is
			// refilled from the cookie and disabled, replacing whatever was typed.
			if (Request.Cookies["code"]!= null)		//推广用户
			{
				// The cookie value is converted to upper case before it is passed to DESDecrypt.
				txtAgentMemberName.Text = Common.Utils.DESDecrypt(Request.Cookies["code"].Value.ToUpper(),"CHANGEME");
				txtAgentMemberName.Enabled = false;
			}
		}
		#endregion
		#region 绑定信息，显示带入的推荐人和要注册的会员名
		/// <summary>
		/// Refills fields from the query string that a failed registration redirects back with. The
		/// name parameter triggers the refill, cmd fills the agent name, and a non-empty cardno
		/// also ticks the card box.
		/// </summary>
		private void BindInfo()
		{
			if(Request.QueryString["name"] != null)
			{
				txtName.Text = Request.QueryString["name"];
				txtEmail.Text = Request.QueryString["email"];
				txtAgentMemberName.Text = Request.QueryString["cmd"];
				if(Common.Utils.ReqStrParams("cardno","")!="")
				{
					cbRegCard.Checked = true;
					txtCardNo.Text = Request.QueryString["cardno"];
				}
			}
		}
		#endregion

		#region 绑定顶级地区
		/// <summary>
		/// Every list gets a leading "select area" item with value "0", so 0 means nothing chosen.
		/// Only the top list is filled from the reader, using column 2 as the text and the int in
		/// column 0 as the value.
		/// </summary>
		private void BindTopAreas()
		{
			ShippingAreaDB shippingAreaDB = new ShippingAreaDB();
			SqlDataReader sr = shippingAreaDB.GetTopShippingAreas();
			ddlTopAreas.Items.Clear();
			ddlTopAreas.Items.Add(new ListItem(GetResourceString("SelectArea"),"0"));
			ddlSubAreas.Items.Add(new ListItem(GetResourceString("SelectArea"),"0"));
			ddlThirdAreas.Items.Add(new ListItem(GetResourceString("SelectArea"),"0"));
			while(sr.Read())
			{
				ListItem li = new ListItem(sr.GetString(2),sr.GetInt32(0).ToString());
				ddlTopAreas.Items.Add(li);
				}
			sr.Close();
		}
		#endregion


		#region 转BBS账户
		/// <summary>
		/// Creates a forum account. Returns "0" when Users.CreateUser gives an id other than -1.
		/// Returns an empty string when the name already exists or creation fails. Returns a
		/// message text when a name or email rule rejects the user. Apart from name, password and
		/// email, every field is read from the current request through DNTRequest, with the given
		/// defaults when a field is absent.
		/// </summary>
		public string AddBBSUser(string username, string pwd, string email)
		{
			string msg = string.Empty;
			//载入主设置缓存文件
			Discuz.Config.GeneralConfigInfo config = Discuz.Config.GeneralConfigs.GetConfig();
			//在线信息实体类
			OnlineUserInfo oluinfo = OnlineUsers.UpdateInfo(config.Passwordkey,config.Onlinetimeout);
			//用户组ID
			int userGroupId = oluinfo.Groupid;
			//用户组信息
			UserGroupInfo ugroupinfo = UserGroups.GetUserGroupInfo(userGroupId);
			// This early check returns before any record is built; a later check on the encoded
			// name returns a message instead.
			if(Users.Exists(username))  //用户名已存在
				return "";//告知系统该用户名已存在
			
			#region 转入用户数据
			UserInfo userinfo = new UserInfo();
			//基本项

			userinfo.Username = Discuz.Common.Utils.HtmlEncode(username);
			//此处使用自定义昵称
			userinfo.Nickname = Discuz.Common.Utils.HtmlEncode(DNTRequest.GetString("nickname"));
			// The forum stores Discuz's MD5 of the plain password, independent of the
			// MeltaRoEncrypt hash the shop stores.
			userinfo.Password = Discuz.Common.Utils.MD5(pwd);
			//增加用户安全提示问题及回答处理
			userinfo.Secques = ForumUtils.GetUserSecques(DNTRequest.GetInt("question",0),DNTRequest.GetString("answer"));
			userinfo.Gender = DNTRequest.GetInt("gender",0);
			userinfo.Adminid = 0;
			userinfo.Groupexpiry = 0;
			userinfo.Extgroupids = "";
			userinfo.Regip = DNTRequest.GetIP();
			userinfo.Joindate = Discuz.Common.Utils.GetDateTime();
			userinfo.Lastip = DNTRequest.GetIP();
			userinfo.Lastvisit = Discuz.Common.Utils.GetDateTime();
			userinfo.Lastactivity = Discuz.Common.Utils.GetDateTime();
			userinfo.Lastpost = Discuz.Common.Utils.GetDateTime();
			userinfo.Lastpostid = 0;
			userinfo.Lastposttitle = "";
			userinfo.Posts = 0;
			userinfo.Digestposts = 0;
			userinfo.Oltime = 0;
			userinfo.Pageviews = 0;
			userinfo.Credits = 0;
			// Each of the eight extended credit fields starts at the Init value of its own score
			// set.
			userinfo.Extcredits1 = Scoresets.GetScoreSet(1).Init;
			userinfo.Extcredits2 = Scoresets.GetScoreSet(2).Init;
			userinfo.Extcredits3 = Scoresets.GetScoreSet(3).Init;
			userinfo.Extcredits4 = Scoresets.GetScoreSet(4).Init;
			userinfo.Extcredits5 = Scoresets.GetScoreSet(5).Init;
			userinfo.Extcredits6 = Scoresets.GetScoreSet(6).Init;
			userinfo.Extcredits7 = Scoresets.GetScoreSet(7).Init;
			userinfo.Extcredits8 = Scoresets.GetScoreSet(8).Init;
			userinfo.Avatarshowid = 0;
			userinfo.Email = email;
			userinfo.Bday = "";//生日信息设置为空
			userinfo.Sigstatus = DNTRequest.GetInt("sigstatus",0);
			if(userinfo.Sigstatus != 0)
			{
				// Any non-zero signature status is normalised to 1.
				userinfo.Sigstatus = 1;
			}
			userinfo.Tpp = DNTRequest.GetInt("tpp",0);
			userinfo.Ppp = DNTRequest.GetInt("ppp",0);
			userinfo.Templateid = DNTRequest.GetInt("templateid",1);
			userinfo.Pmsound = DNTRequest.GetInt("pmsound",0);
			userinfo.Showemail = DNTRequest.GetInt("showemail", 0);

			//接收短消息设置
			int receiveSetting = 1; 
                
			// The value starts at 1, and each comma-separated number is ORed into it; e.g. "2,4"
			// gives 1|2|4 = 7. Empty pieces are skipped, and a non-numeric piece makes int.Parse
			// throw.
			string receivesetting = DNTRequest.GetString("receivesetting");
			string[] receivesettings= receivesetting.Split(',');
			foreach(string s in receivesettings)
			{
				if(s!=string.Empty)
				{
					int k = int.Parse(s);
					//按位进行或运算
					receiveSetting |= k;
				}
			}
                // When Regadvance is 0, the submitted choices are discarded and the value is
                // forced to 7.
                if (config.Regadvance == 0)
                    receiveSetting = 7;

			userinfo.Newsletter = (ReceivePMSettingType)receiveSetting;
			
			userinfo.Invisible  = DNTRequest.GetInt("invisible",0);
			userinfo.Newpm  = 0;
			userinfo.Medals = "";
			// With Welcomemsg set to 1, the new user starts with one unread private message.
			if (config.Welcomemsg == 1)
			{
				userinfo.Newpm  = 1;
			}
			userinfo.Accessmasks  = DNTRequest.GetInt("accessmasks",0);
			userinfo.Website = Discuz.Common.Utils.HtmlEncode(DNTRequest.GetString("website"));
			userinfo.Icq = Discuz.Common.Utils.HtmlEncode(DNTRequest.GetString("icq"));
			userinfo.Qq = Discuz.Common.Utils.HtmlEncode(DNTRequest.GetString("qq"));
			userinfo.Yahoo = Discuz.Common.Utils.HtmlEncode(DNTRequest.GetString("yahoo"));
			userinfo.Msn = Discuz.Common.Utils.HtmlEncode(DNTRequest.GetString("msn"));
			userinfo.Skype = Discuz.Common.Utils.HtmlEncode(DNTRequest.GetString("skype"));
			userinfo.Location = Discuz.Common.Utils.HtmlEncode(DNTRequest.GetString("location"));
			// Custom status text is kept only if the user's group allows it; otherwise it is
			// empty.
			if (ugroupinfo.Allowcstatus == 1)
				userinfo.Customstatus = Discuz.Common.Utils.HtmlEncode(DNTRequest.GetString("customstatus"));
			else
				userinfo.Customstatus = "";
			userinfo.Avatar = "avatars\\common\\0.gif";	//头像地址
			userinfo.Avatarwidth = 0;						//头像宽度
			userinfo.Avatarheight = 0;						//头像高度
			userinfo.Bio = DNTRequest.GetString("bio");		//自我介绍
			//签名缺省html代码
			userinfo.Signature = Discuz.Common.Utils.HtmlEncode(ForumUtils.BanWordFilter(DNTRequest.GetString("signature")));
			// The signature is converted to HTML in Sightml, with smileys and URL parsing off and
			// HTML disallowed. BBCode and images follow the group settings; since Bbcodeoff is 1
			// minus Allowsigbbcode, a group value of 1 turns BBCode on.
			PostpramsInfo postpramsinfo = new PostpramsInfo();
			postpramsinfo.Usergroupid = userGroupId;
			postpramsinfo.Attachimgpost = config.Attachimgpost;
			postpramsinfo.Showattachmentpath = config.Showattachmentpath;
			postpramsinfo.Hide = 0;
			postpramsinfo.Price = 0;
			postpramsinfo.Sdetail = userinfo.Signature;
			postpramsinfo.Smileyoff = 1;
			postpramsinfo.Bbcodeoff = 1 - ugroupinfo.Allowsigbbcode;
			postpramsinfo.Parseurloff = 1;
			postpramsinfo.Showimages = ugroupinfo.Allowsigimgcode;
			postpramsinfo.Allowhtml = 0;
			postpramsinfo.Smiliesinfo = Smilies.GetSmiliesListWithInfo();
			postpramsinfo.Customeditorbuttoninfo = Editors.GetCustomEditButtonListWithInfo();
			postpramsinfo.Smiliesmax = config.Smiliesmax;
			userinfo.Sightml = UBB.UBBToHTML(postpramsinfo);
			userinfo.Authtime = Discuz.Common.Utils.GetDateTime();
			// Regverify 1 or 2 leaves the account pending, with Authflag 1 and group 8. Value 1
			// uses CreateAuthStr(20) as the auth string, and value 2 stores the website field. Any
			// other value makes the account active in the credit group for 0 credits.
			if (config.Regverify == 1)
			{
				userinfo.Authstr = ForumUtils.CreateAuthStr(20);
				userinfo.Authflag = 1;
				userinfo.Groupid = 8; //新用户验证,未在用户组表指派的用户缺省组
			}
			else if (config.Regverify == 2) 
			{
				userinfo.Authstr = DNTRequest.GetString("website");
				userinfo.Groupid = 8;
				userinfo.Authflag = 1;
			}
			else
			{
				userinfo.Authstr = "";
				userinfo.Authflag = 0;
				userinfo.Groupid = UserCredits.GetCreditsUserGroupID(0).Groupid;
			}

            // These checks run in order on the HTML-encoded name and then the email, and the first
            // one that fails decides the returned message.
            if (userinfo.Username.Trim() == "系统" || ForumUtils.IsBanUsername(userinfo.Username, config.Censoruser))
                return msg = "用户名属于禁止名单!请换另一个用户名!";
            if (!Discuz.Common.Utils.IsSafeSqlString(userinfo.Username))
                return msg = "用户名存在非法字符,请换另一个用户名!";
            if (Users.Exists(userinfo.Username))
                return msg = "对不起,用户已被注册!";
            if (ForumUtils.InBanWordArray(userinfo.Username))
                return msg = "用户名含有论坛禁止的词语, 请更换!";
            if (Users.FindUserEmail(userinfo.Email) != -1)
                return msg = "该Email已经被其它用户注册使用,请更换!";

			// CreateUser returns -1 on failure; any other value counts as success.
			int uid = Users.CreateUser(userinfo);
			if(uid!= -1)//接合
				return msg = "0";
			else
				return "";
			#endregion
		}
		#endregion
			
			

		#region 会员注册
		/// <summary>
		/// Registers a member once the page validators pass. Failures write a message and send the
		/// browser back to the register page, with the entered values in the query string.
		/// </summary>
		protected void btnRegister_Click(object sender, System.EventArgs e)
		{
			if(!Page.IsValid) return;
			// The default destination is the site's static home page; a ReturnUrl replaces it only
			// when IsSafeReturnUrl accepts it.
			string returnUrl = webSite + "index." + config.html;

			string url = "Register." + config.html;

			if(Request.QueryString["ReturnUrl"] != null)
			{
				string indexPath = Request.Url.Query;

				// Everything after "ReturnUrl=" (10 characters) in the raw query is taken and
				// URL-decoded, so later parameters stay in the target; e.g.
				// "?ReturnUrl=%2Fcart.aspx%3Fx%3D1" gives "/cart.aspx?x=1".
				string target = HttpUtility.UrlDecode(indexPath.Substring(indexPath.IndexOf("ReturnUrl=")+10));
				if (IsSafeReturnUrl(target))
				{
					returnUrl = target;
				}
			}

			bool isOK = true;
			string cardpwd="";
			string cardno="";
            MemberDetail member = new MemberDetail();
            member.Name = txtName.Text.Trim();
            // The shop stores MD5Encrypt of the trimmed password with length argument 16. The
            // plain text is still used later for the activation link and the forum account.
            member.Password = MeltaRo.Common.MeltaRoEncrypt.MD5Encrypt(txtPassword.Text.Trim(), 16);
            member.Email = txtEmail.Text.Trim();
            // A setting of "1" sends an activation link and does not sign the member in; any other
            // value signs them in at once.
            bool NeedActive = ConfigurationSettings.AppSettings["NewMemberNeedActive"] == "1";
			MemberDB memberDB = new MemberDB();

			// BindInfo reads name, email, cmd and cardno from this query when the page is shown
			// again after a failure.
			string query = "";
			query += "?name=" + HttpUtility.UrlEncode(member.Name);
			query += "&email=" + HttpUtility.UrlEncode(member.Email);
			string regcode = member.Code;
			if (regcode != "")
			{
				query += "&cmd=" + HttpUtility.UrlEncode(member.Code);
			}
			cardno = txtCardNo.Text.Trim();
			if (cardno != "")
			{
				query += "&cardno=" + HttpUtility.UrlEncode(txtCardNo.Text.Trim());
			}
			query += "&namePassed=true";
			query += "&emailPassed=true";

			if ((isOK))
			{
				// Registration goes ahead only if the RegisterCode cookie exists and exactly
				// equals the trimmed typed code.
				if (Request.Cookies["RegisterCode"] != null && registercode.Text.Trim() == Request.Cookies["RegisterCode"].Value)
				{
					int groupid = (new MemberGroupDB()).GetDefaultGroupID();

					//取注册码对应的会员Name
					if (txtAgentMemberName.Text.Trim() !="")
					{
						member.Code = txtAgentMemberName.Text.Trim();
					}

					if (cbRegCard.Checked)
					{
						cardpwd = txtCardPwd.Text.Trim();
						cardno = txtCardNo.Text.Trim();
						try
						{
							// The card number must parse as an unsigned 64-bit integer; otherwise
							// the user is sent back with a message.
							ulong.Parse(txtCardNo.Text.Trim());
						}
						catch
						{
							isOK = false;
							query += "&cardno=" + HttpUtility.UrlEncode(txtCardNo.Text.Trim());
							Response.Write(Common.Utils.ShowMsg("卡号填写有误"));
							Response.Write(Common.Utils.Redirect("/" + WebUIBase.ShopFolder + url + query));
							return;
						}
					}

					int memberID = 0;
					int result = 1;
					string ReMessage = "";
					member.Status = 1;
					member.RegIP = Request.ServerVariables["REMOTE_ADDR"];
					member.GroupId = groupid;

					// AddMember reports through its ref parameters: result 0 means success, with
					// the new id in memberID, and any other result is shown to the user through
					// ReMessage.
					MemberDB.AddMember(-1, null, member, cardno, cardpwd, config.RegScore, ref memberID, ref result, ref ReMessage);
                    if (result == 0)
                    {
						// Without activation, the member is signed in by storing their details in
						// Session["CurrentUser"]; the XPTG login and inviter record follow.
						if (!NeedActive)
						{
							//登录
							Session["CurrentUser"] = memberDB.GetMemberDetails(memberID);
							XPTG tgRegister = new XPTG();
							tgRegister.TGLogin(member.Name, member.Password); //累计积分登陆
							XPTG.RecordInviter(memberID, member.Name);
						}
						// Email failures are swallowed so registration still reports success.
						// Email template 1 has its placeholders replaced, and the password appears
						// only as asterisks.
						try
						{
							string ActiveUrl ="";
							if (NeedActive)
							{
								// This is the same name + "0" formula that MemberActive
								// recomputes. The link also carries the URL-encoded plain password
								// as pwd, which MemberActive uses for the forum account.
								string infoCode = txtName.Text.Trim() + "0";
								infoCode = MeltaRo.Common.MeltaRoEncrypt.MD5Encrypt(infoCode,16);
								ActiveUrl = Request.Url.Scheme + "://" + Request.Url.Authority + "/" + WebUIBase.ShopFolder + "MemberActive.aspx?user=" + HttpUtility.UrlEncode(txtName.Text.Trim()) + "&info=" + infoCode;
								ActiveUrl = "<a href='" + ActiveUrl + "&pwd=" + HttpUtility.UrlEncode(txtPassword.Text.Trim()) + "' target='_blank'>" + ActiveUrl + "</a>";
							}
							EmailDB emailDb = new EmailDB();
							EmailDetails email = emailDb.GetEmailDetails(1);
							SendEMail(txtEmail.Text.Trim(),GetResourceString("RegisterInfo"),email.Centent.Replace("[Name]",txtName.Text.Trim()).Replace("[Password]","******").Replace("[AddTime]",DateTime.Now.ToString()).Replace("[ActiveLink]",ActiveUrl));
						}
						catch{}
						if (NeedActive)
						{
							Response.Write(Common.Utils.ShowMsg(GetResourceString("RegisterSuccess2")));
						}
						else
						{
							Response.Write(Common.Utils.ShowMsg(GetResourceString("RegisterSuccess")));
						}

						try
						{


							// Forum errors are swallowed. When the forum account is created,
							// LoginBBS writes an auto-submitting form and ends the response, so
							// the redirect below runs only when no forum login happens.
							if (UseBBS() == "1")
							{

								int uid = memberDB.AddBBSMember(txtName.Text.Trim(),txtPassword.Text.Trim(),txtEmail.Text.Trim());
								if(uid>0)
								{
									LoginBBS(txtName.Text.Trim(),txtPassword.Text.Trim());
								}
							}

						}
						catch{}
                        Response.Write(Common.Utils.RedirectParent(returnUrl));
                    }
                    else
                    {
                        Response.Write(Common.Utils.ShowMsg(ReMessage));
                        Response.Write(Common.Utils.Redirect("/" + WebUIBase.ShopFolder + url + query));
					}
					
				}				
				else
				{
					// A wrong or missing register code sends the user back to the register page
					// with their entries kept in the query.
					Response.Write(Common.Utils.ShowMsg(GetResourceString("MsgCodeIncorrect")));
					Response.Write(Common.Utils.RedirectParent("/" + WebUIBase.ShopFolder + url + query));
				}
			}
		}

        /// <summary>
        /// Writes a hidden form that posts the name, password and a back URL to shoplogin.aspx
        /// under the BBSDomain setting, and a script that submits it at once. It then ends the
        /// response. The back URL is this host's Default.aspx, or the request's ReturnUrl when that
        /// begins with "/".
        /// </summary>
        public void LoginBBS(string username, string password)
        {
            string returnUrl = "http://" + Request.Url.ToString().Replace("http://","").Split('/')[0].ToString() + "/Default.aspx";

            if(this.Context.Request["ReturnUrl"]!=null && this.Context.Request["ReturnUrl"]!="" && this.Context.Request["ReturnUrl"].StartsWith("/"))
				returnUrl = "http://" + Request.Url.ToString().Replace("http://","").Split('/')[0].ToString() + this.Context.Request["ReturnUrl"];

            string output = "<form method='post' name='bbsLogin' action='" + ConfigurationSettings.AppSettings["BBSDomain"] + "shoplogin.aspx'>";
            output += "<input type='hidden' name='username' value='"+HttpUtility.HtmlAttributeEncode(username)+"'>";
            output += "<input type='hidden' name='password' value='"+HttpUtility.HtmlAttributeEncode(password)+"'>";
            output += "<input type='hidden' name='backurl' value='"+HttpUtility.HtmlAttributeEncode(returnUrl)+"'>";
            output += "<input type='submit' name='submit' style='display:none;'></form>";
            output += "<script language='javascript'>document.bbsLogin.submit.click();</script>";

            this.Response.Write(output);
            this.Response.End();
        }
		#endregion
	}
}
