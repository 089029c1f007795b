/*
 * Runs member account actions named by an action value: checkuser, login, logout, reg, changepass
 * and del. On a first, non-postback request, Page_Load takes action and vc from the query string,
 * or from the posted form when the query string has no action. It dispatches only when vc equals
 * config.SCode, and RequestQueryString and RequestForm then run the same switch over their own
 * source. Except for checkuser and reg, each action first confirms the name and password with
 * MemberDB.MemberLogin, and nothing is written back for login, logout, changepass or del. When
 * UseBBS returns "1", registration and logout also act on the Discuz forum through AddBBSUser,
 * LoginBBS and LogoutBBS, with any exception from them ignored.
 */
namespace MeltaRo.WebUI
{
	using Discuz.Entity;
	using MeltaRo.Common;
	using MeltaRo.Utility;
	using System;
	using System.Web;
	using System.Web.Security;

	/// <summary>
	/// 处理登录、退出、用户检查、修改密码
	/// 通用程序
	/// </summary>
	public class Com : WebUIBase
	{
		/// <summary>
		/// One MemberDB instance serves every handler during the request.
		/// </summary>
		private MemberDB memberDB = new MemberDB();

		protected System.Web.UI.HtmlControls.HtmlForm Form1;

		protected void Page_Load(object sender, System.EventArgs e)
		{
            // Actions run only on a non-postback request, so a postback of this page does nothing.
            if (!IsPostBack)
            {
                // The query string wins: once it carries an action, the form is never read, even
                // when the query vc is missing or wrong.
                if (Request.QueryString["action"] != null)
                {
                    if (Request.QueryString["vc"] != null)
                    {
                        // A missing or mismatched vc ends the request without writing anything.
                        if (config.SCode == Request.QueryString["vc"].ToString())
                        {
                            RequestQueryString(Request.QueryString["action"].ToString());
                        }
                    }
                }
                else if(Request.Form["action"]!=null)
                {
                    if (Request.Form["vc"] != null)
                    {
                        if (config.SCode == Request.Form["vc"].ToString())
                        {
                            RequestForm(Request.Form["action"].ToString());
                        }
                    }
                }

            }

		}

		/// <summary>
		/// QueryString 数据流处理
		/// 验证通过则进行各种实际操作
		/// </summary>
		/// <param name="str">各种动作</param>
		private void RequestQueryString(string str)
		{	
			// An unknown action matches no case and does nothing.
			switch (str)
			{
				case ("checkuser"):
				// Writes one of two plain-text replies, name taken or name free; the lookup uses
				// the trimmed name.
				if (Request.QueryString["memberName"] != null)
				{
                    string memberName = Request.QueryString["memberName"].Trim();
					bool hasuser = memberDB.MemberNameExist(memberName);
					if (hasuser)
					{
                        Response.Write("该用户名已存在");
					}
                    else 
                    {
                        Response.Write("该用户名可以使用");
                    }
				}
				break;
				case ("login"):
				if (Request.QueryString["memberName"] != null && Request.QueryString["memberPass"] != null)
				{
                    string memberName = Request.QueryString["memberName"].Trim();
                    string memberPass = Request.QueryString["memberPass"].Trim();
                    // A positive member id counts as a successful login; on failure nothing is
                    // stored or written.
                    int memberid = memberDB.MemberLogin(memberName,memberPass);
					if (memberid > 0)
					{
						DateTime expdate = DateTime.Now.AddHours(1);

						//为Session赋值
						Session["CurrentUser"] = memberDB.GetMemberDetails(memberid);

						//写入Cookie
						string hashedPassword = MeltaRoEncrypt.MD5Encrypt(memberPass, 16);
						// The cookie name is the SERVER_NAME value plus "Login", e.g. "host" gives
						// "hostLogin", and Logout looks up the same name. The cookie holds the
						// account name and the 16-length MD5 hash of the trimmed password, and it
						// lasts one hour.
						HttpCookie Loginsubmit = new HttpCookie(Request.ServerVariables["SERVER_NAME"]+"Login");
						Loginsubmit.Values.Add("account",memberName);
						Loginsubmit.Values.Add("pass", hashedPassword);
						Loginsubmit.Expires = expdate;
						Response.Cookies.Add(Loginsubmit);
					}
				}
				break;
				case ("logout"):
				// Logout needs a valid name and password, so a logout request without them leaves
				// the session in place.
				if (Request.QueryString["memberName"] != null && Request.QueryString["memberPass"] != null)
				{					
					string memberName=Request.QueryString["memberName"].Trim();
					string memberPass=Request.QueryString["memberPass"].Trim();
					int memberid=memberDB.MemberLogin(memberName, memberPass);
					if (memberid > 0)
					{
						Logout();
					}
				}
				break;
				case("reg"):
				// All six fields must be present; a sex value of "1" becomes true and any other
				// value false.
				if (Request.QueryString["memberName"] != null && Request.QueryString["memberPass"] != null && Request.QueryString["email"] != null && Request.QueryString["question"] != null && Request.QueryString["answer"] != null && Request.QueryString["sex"] != null)
				{
					// The existence check uses the name untrimmed, while Reg receives it trimmed.
					if (!memberDB.MemberNameExist(Request.QueryString["memberName"].ToString()))
					{
						bool sex=false;
						if (Request.QueryString["sex"].ToString()=="1")
						{
							sex=true;
						}
						Reg(Request.QueryString["memberName"].ToString().Trim(),Request.QueryString["memberPass"].ToString().Trim(),Request.QueryString["email"].ToString().Trim(),Request.QueryString["question"].ToString().Trim(),Request.QueryString["answer"].ToString().Trim(),sex);
					}
				}
				break;
				case ("changepass"):
				if (Request.QueryString["memberName"] != null && Request.QueryString["memberPass"] != null && Request.QueryString["newPass"] != null)
				{
                    string memberName = Request.QueryString["memberName"].Trim();
                    string memberPass = Request.QueryString["memberPass"].Trim();
                    int memberid = memberDB.MemberLogin(memberName, memberPass);
					if (memberid>0)
					{
						// The new password is hashed as sent, without trimming, and the update is
						// keyed by member name rather than id.
						memberDB.UpdatePW(memberName, MeltaRoEncrypt.MD5Encrypt(Request.QueryString["newPass"],16));
					}
				}
				break;
				case ("del"):
				if (Request.QueryString["memberName"] != null && Request.QueryString["memberPass"] != null)
				{					
					string memberName=Request.QueryString["memberName"].Trim();
					string memberPass=Request.QueryString["memberPass"].Trim();
					int memberid=memberDB.MemberLogin(memberName, memberPass);
					if (memberid > 0)
					{
						// The id returned by MemberLogin selects the member to delete.
						memberDB.DeleteMember(memberid);
					}
				}
				break;
			}
			
		}

		/// <summary>
		/// Form 数据流处理
		/// 验证通过则进行各种实际操作
		/// </summary>
		/// <param name="str">各种动作</param>
		private void RequestForm(string str)
		{
			// Mirrors RequestQueryString case for case over Request.Form, so a change to one
			// handler normally needs the same change in the other.
			switch (str)
			{
				case ("checkuser"):
					if (Request.Form["memberName"] != null)
					{
                        string memberName = Request.Form["memberName"].Trim();
						bool hasuser = memberDB.MemberNameExist(memberName);
						if (hasuser)
						{
                            Response.Write("该用户名已存在");
						}
                        else{
                            Response.Write("该用户名可以使用");
                        }
					}
					break;
				case ("login"):
					if (Request.Form["memberName"] != null && Request.Form["memberPass"] != null)
					{
                        string memberName = Request.Form["memberName"].Trim();
                        string memberPass = Request.Form["memberPass"].Trim();
                        int memberid = memberDB.MemberLogin(memberName, memberPass);

						if (memberid > 0)
						{
							DateTime expdate = DateTime.Now.AddHours(1);

							//为Session赋值
							Session["CurrentUser"] = memberDB.GetMemberDetails(memberid);

							//写入Cookie
							string hashedPassword = MeltaRoEncrypt.MD5Encrypt(memberPass,16);
							// Same cookie as the query-string login, with the same name, values
							// and one-hour expiry, so Logout clears either one.
							HttpCookie Loginsubmit = new HttpCookie(Request.ServerVariables["SERVER_NAME"]+"Login");
							Loginsubmit.Values.Add("account",memberName);
							Loginsubmit.Values.Add("pass", hashedPassword);
							Loginsubmit.Expires = expdate;
							Response.Cookies.Add(Loginsubmit);
						}
					}
					break;
				case ("logout"):
					if (Request.Form["memberName"] != null && Request.Form["memberPass"] != null)
					{					
						string memberName=Request.Form["memberName"].Trim();
						string memberPass=Request.Form["memberPass"].Trim();
                        int memberid = memberDB.MemberLogin(memberName, memberPass);
						if (memberid > 0)
						{
							Logout();
						}
					}
					break;
				case("reg"):
					if (Request.Form["memberName"] != null && Request.Form["memberPass"] != null && Request.Form["email"] != null && Request.Form["question"] != null && Request.Form["answer"] != null && Request.Form["sex"] != null)
					{
						if (!memberDB.MemberNameExist(Request.Form["memberName"].ToString()))
						{
							bool sex=false;
							if (Request.Form["sex"].ToString()=="1")
							{
								sex=true;
							}
							Reg(Request.Form["memberName"].ToString().Trim(),Request.Form["memberPass"].ToString().Trim(),Request.Form["email"].ToString().Trim(),Request.Form["question"].ToString().Trim(),Request.Form["answer"].ToString().Trim(),sex);
						}
					}
					break;
				case ("changepass"):
					if (Request.Form["memberName"] != null && Request.Form["memberPass"] != null && Request.Form["newPass"] != null)
					{
                        
                        string memberName = Request.Form["memberName"].Trim();
                        string memberPass = Request.Form["memberPass"].Trim();
                        int memberid = memberDB.MemberLogin(memberName, memberPass);
						if (memberid>0)
						{
							// This form copy also hashes newPass without trimming it.
							memberDB.UpdatePW(memberName, MeltaRoEncrypt.MD5Encrypt(Request.Form["newPass"].ToString(),16));
						}
					}
					break;
				case ("del"):
					if (Request.Form["memberName"] != null && Request.Form["memberPass"] != null)
					{					
						string memberName=Request.Form["memberName"].Trim();
						string memberPass=Request.Form["memberPass"].Trim();
                        int memberid = memberDB.MemberLogin(memberName, memberPass);
						if (memberid > 0)
						{
							memberDB.DeleteMember(memberid);
						}
					}
					break;
			}
		}

		/// <summary>
		/// 退出前的检查与操作
		/// </summary>
		private void Logout()
		{
			//清除Cookie
			if(Request.Cookies[Request.ServerVariables["SERVER_NAME"]+"Login"]!=null)
			{
				// Re-sending the request cookie with an expiry one minute in the past makes the
				// browser drop it; this step runs whether or not a session user exists.
				HttpCookie Loginsubmit=Request.Cookies[Request.ServerVariables["SERVER_NAME"]+"Login"];
				Loginsubmit.Expires=System.DateTime.Now.AddMinutes(-1);
				Response.Cookies.Add(Loginsubmit);	
			}

			//清除Session
			if(Session["CurrentUser"] != null)
			{
				// Only a stored session user triggers the rest, so a logout without one clears the
				// cookie but leaves forms authentication, the session and the forum untouched.
				Session["CurrentUser"] = null;
				FormsAuthentication.SignOut();
				Session.Abandon();
				try
				{
					// Forum logout happens only when UseBBS returns "1", and any exception is
					// swallowed so the site logout stays done.
					if (UseBBS() == "1")
					{
						LogoutBBS();
					}
				}
				catch { }
			}

		}

		/// <summary>
		/// 注册前的检查与操作
		/// </summary>
		private void Reg(string name,string pass,string email,string question,string answer,bool sex)
		{
			// AddMember gets the name, password, email, question, answer and sex, with fixed
			// defaults for the rest such as "nophoto.gif"; the password goes in as received, and
			// Reg itself hashes nothing.
			int memberid = memberDB.AddMember(name,pass,email,true,0,"",DateTime.Now, "", "","",question,answer,sex,DateTime.Now,name,DateTime.Now,1,"nophoto.gif","暂无自我介绍",0,0,1,"",0,0,0,0,"","","","",0);
			
			/////////////////////discuz!部分//////////////////////////////
            try
            {
                // The forum account is created and signed in before memberid is checked, so this
                // runs even when AddMember returns 0 or less. The AddBBSUser result is not used,
                // and only a positive id is stored in Session["CurrentUser"].
                if (UseBBS() == "1")
                {
                    string script = AddBBSUser(name, pass, email);
                    LoginBBS(name, pass);
                }
            }
            catch { }
			///////////////////////End////////////////////
			

			if (memberid >0)
			{
				//为Session赋值
				Session["CurrentUser"] = memberDB.GetMemberDetails(memberid);
			}

		}

        #region discuz!函数部分和自定义函数

        /// <summary>
        /// 增加一个注册会员
        /// </summary>
        public string AddBBSUser(string username,string pwd,string email)
        {
            // Returns "0" when the forum user is created, "" when the name already exists or
            // creation fails, and a message text when a name or email rule rejects the user.
            string failedreason = string.Empty;
            Discuz.Config.GeneralConfigInfo config = Discuz.Config.GeneralConfigs.GetConfig();
            
            // The current visitor's online record; its group decides below whether a custom status
            // is kept and how the signature is rendered.
            OnlineUserInfo master = Discuz.Forum.OnlineUsers.UpdateInfo(config.Passwordkey, config.Onlinetimeout);

            int mastergroupid = master.Groupid;

            UserGroupInfo usergroupinfo_master = Discuz.Forum.UserGroups.GetUserGroupInfo(mastergroupid);
            // This early exit returns "", the same as a failed creation, so callers cannot tell
            // the two cases apart.
            if (Discuz.Forum.Users.Exists(username))
            {
                return "";
            }
            UserInfo userInfo = new UserInfo();

            userInfo.Username = Discuz.Common.Utils.HtmlEncode(username);
            // Nickname, question, answer, gender and the other profile fields come from the
            // current request through DNTRequest, not from the method's parameters.
            userInfo.Nickname = Discuz.Common.Utils.HtmlEncode(Discuz.Common.DNTRequest.GetString("nickname"));
            // The forum stores its own MD5 of the plain password passed in.
            userInfo.Password = Discuz.Common.Utils.MD5(pwd);
            userInfo.Secques = Discuz.Forum.ForumUtils.GetUserSecques(Discuz.Common.DNTRequest.GetInt("question", 0), Discuz.Common.DNTRequest.GetString("answer"));
            userInfo.Gender = Discuz.Common.DNTRequest.GetInt("gender", 0);
            userInfo.Adminid = 0;
            userInfo.Groupexpiry = 0;
            userInfo.Extgroupids = "";
            userInfo.Regip = Discuz.Common.DNTRequest.GetIP();
            userInfo.Joindate = Discuz.Common.Utils.GetDateTime();
            userInfo.Lastip = Discuz.Common.DNTRequest.GetIP();
            userInfo.Lastvisit = Discuz.Common.Utils.GetDateTime();
            userInfo.Lastactivity = Discuz.Common.Utils.GetDateTime();
            userInfo.Lastpost = Discuz.Common.Utils.GetDateTime();
            userInfo.Lastpostid = 0;
            userInfo.Lastposttitle = "";
            userInfo.Posts = 0;
            userInfo.Digestposts = 0;
            userInfo.Oltime = 0;
            userInfo.Pageviews = 0;
            userInfo.Credits = 0;
            // Each of the eight extended credits starts at the Init value of its score set.
            userInfo.Extcredits1 = Discuz.Forum.Scoresets.GetScoreSet(1).Init;
            userInfo.Extcredits2 = Discuz.Forum.Scoresets.GetScoreSet(2).Init;
            userInfo.Extcredits3 = Discuz.Forum.Scoresets.GetScoreSet(3).Init;
            userInfo.Extcredits4 = Discuz.Forum.Scoresets.GetScoreSet(4).Init;
            userInfo.Extcredits5 = Discuz.Forum.Scoresets.GetScoreSet(5).Init;
            userInfo.Extcredits6 = Discuz.Forum.Scoresets.GetScoreSet(6).Init;
            userInfo.Extcredits7 = Discuz.Forum.Scoresets.GetScoreSet(7).Init;
            userInfo.Extcredits8 = Discuz.Forum.Scoresets.GetScoreSet(8).Init;
            userInfo.Avatarshowid = 0;
            userInfo.Email = email;
            userInfo.Bday = "";
            userInfo.Sigstatus = Discuz.Common.DNTRequest.GetInt("sigstatus", 0);
            // Any nonzero signature status is folded to 1, e.g. 5 becomes 1.
            if (userInfo.Sigstatus != 0)
            {
                userInfo.Sigstatus = 1;
            }
            userInfo.Tpp = Discuz.Common.DNTRequest.GetInt("tpp", 0);
            userInfo.Ppp = Discuz.Common.DNTRequest.GetInt("ppp", 0);
            userInfo.Templateid = Discuz.Common.DNTRequest.GetInt("templateid", 1);
            userInfo.Pmsound = Discuz.Common.DNTRequest.GetInt("pmsound", 0);
            userInfo.Showemail = Discuz.Common.DNTRequest.GetInt("showemail", 0);

            int newpm = 1; //消息设置:1 开启接收 2 开启提示 4 短信提示
            string receivesetting = Discuz.Common.DNTRequest.GetString("receivesetting");
            // Each non-empty comma-separated entry is ORed into newpm, so "2,4" gives 1|2|4 = 7
            // and an empty setting leaves 1; a non-numeric entry makes int.Parse throw.
            string[] settingarr = receivesetting.Split(',');
            foreach (string status in settingarr)
            {
                if (status != string.Empty)
                {
                    int stausint = int.Parse(status);
                    newpm = newpm | stausint;
                }
            }
            // With Regadvance 0, the request's choices are ignored and all three bits are set.
            if (config.Regadvance == 0)
            {
                newpm = 7;
            }
            userInfo.Newsletter = (ReceivePMSettingType)newpm;
            userInfo.Invisible = Discuz.Common.DNTRequest.GetInt("invisible", 0);
            userInfo.Newpm = 0;
            userInfo.Medals = "";
            // The new user gets one pending message only when Welcomemsg is 1.
            if (config.Welcomemsg == 1)
            {
                userInfo.Newpm = 1;
            }
            userInfo.Accessmasks = Discuz.Common.DNTRequest.GetInt("accessmasks", 0);
            userInfo.Website = Discuz.Common.Utils.HtmlEncode(Discuz.Common.DNTRequest.GetString("website"));
            userInfo.Icq = Discuz.Common.Utils.HtmlEncode(Discuz.Common.DNTRequest.GetString("icq"));
            userInfo.Qq = Discuz.Common.Utils.HtmlEncode(Discuz.Common.DNTRequest.GetString("qq"));
            userInfo.Yahoo = Discuz.Common.Utils.HtmlEncode(Discuz.Common.DNTRequest.GetString("yahoo"));
            userInfo.Msn = Discuz.Common.Utils.HtmlEncode(Discuz.Common.DNTRequest.GetString("msn"));
            userInfo.Skype = Discuz.Common.Utils.HtmlEncode(Discuz.Common.DNTRequest.GetString("skype"));
            userInfo.Location = Discuz.Common.Utils.HtmlEncode(Discuz.Common.DNTRequest.GetString("location"));
            // A custom status is kept only when the visitor's group has Allowcstatus 1.
            if (usergroupinfo_master.Allowcstatus == 1)
            {
                userInfo.Customstatus = Discuz.Common.Utils.HtmlEncode(Discuz.Common.DNTRequest.GetString("customstatus"));
            }
            else
            {
                userInfo.Customstatus = "";
            }
            userInfo.Avatar = @"avatars\common\0.gif";
            userInfo.Avatarwidth = 0;
            userInfo.Avatarheight = 0;
            userInfo.Bio = Discuz.Common.DNTRequest.GetString("bio");
            // The signature is filtered for banned words before HTML encoding; the same text feeds
            // postInfo, whose UBB conversion fills Sightml.
            userInfo.Signature = Discuz.Common.Utils.HtmlEncode(
                    Discuz.Forum.ForumUtils.BanWordFilter(Discuz.Common.DNTRequest.GetString("signature")));

            Discuz.Entity.PostpramsInfo postInfo = new PostpramsInfo();
            postInfo.Usergroupid = mastergroupid;
            postInfo.Attachimgpost = config.Attachimgpost;
            postInfo.Showattachmentpath = config.Showattachmentpath;
            postInfo.Hide = 0;
            postInfo.Price = 0;
            postInfo.Sdetail = userInfo.Signature;
            postInfo.Smileyoff = 1;
            // A group flag of 1 gives Bbcodeoff 0 and a flag of 0 gives 1, so BBCode in the
            // signature follows Allowsigbbcode.
            postInfo.Bbcodeoff = 1 - usergroupinfo_master.Allowsigbbcode;
            postInfo.Parseurloff = 1;
            postInfo.Showimages = usergroupinfo_master.Allowsigimgcode;
            postInfo.Allowhtml = 0;
            postInfo.Smiliesinfo = Discuz.Forum.Smilies.GetSmiliesListWithInfo();
            postInfo.Customeditorbuttoninfo = Discuz.Forum.Editors.GetCustomEditButtonListWithInfo();
            postInfo.Smiliesmax = config.Smiliesmax;
            userInfo.Sightml = Discuz.Forum.UBB.UBBToHTML(postInfo);
            userInfo.Authtime = Discuz.Common.Utils.GetDateTime();
            // Regverify 1 sets a random 20-character auth string and Regverify 2 uses the website
            // field; both put the user in group 8 with Authflag 1. Any other value needs no auth
            // and takes the group for 0 credits.
            if (config.Regverify == 1)
            {
                userInfo.Authstr = Discuz.Forum.ForumUtils.CreateAuthStr(20);
                userInfo.Authflag = (byte)1;
                userInfo.Groupid = 8;
            }
            else if (config.Regverify == 2)
            {
                userInfo.Authstr = Discuz.Common.DNTRequest.GetString("website");
                userInfo.Groupid = 8;
                userInfo.Authflag = (byte)1;
            }
            else
            {
                userInfo.Authstr = "";
                userInfo.Authflag = (byte)0;
                userInfo.Groupid = Discuz.Forum.UserCredits.GetCreditsUserGroupID(0f).Groupid;
            }

            // The checks run in order and the first failure returns its message, so nothing is
            // created; "系统" is refused on its own, in addition to the configured banned names.
            if (userInfo.Username.Trim() == "系统" || Discuz.Forum.ForumUtils.IsBanUsername(userInfo.Username, config.Censoruser))
            {
                
                return failedreason = "用户名属于禁止名单!请换另一个用户名!";
            }
            else if (!Discuz.Common.Utils.IsSafeSqlString(userInfo.Username))
            {
                return failedreason = "用户名存在非法字符,请换另一个用户名!";
                
            }
            else if (Discuz.Forum.Users.Exists(userInfo.Username))
            {
                return failedreason = "对不起,用户已被注册!";
                
            }
            else if (Discuz.Forum.ForumUtils.InBanWordArray(userInfo.Username))
            {
                return failedreason = "用户名含有论坛禁止的词语, 请更换!";
            }
            else if (Discuz.Forum.Users.FindUserEmail(userInfo.Email) != -1)
            {
                return failedreason = "该Email已经被其它用户注册使用,请更换!";
            }
            
            int newuserid = Discuz.Forum.Users.CreateUser(userInfo);
            if (newuserid != -1)
                return "0";
            else
                return "";
        }

        /// <summary>
        /// Forum论坛
        /// 登陆
        /// </summary>
        /// <param name="username"></param>
        /// <param name="password"></param>
        public void LoginBBS(string username, string password) 
        {
            // Picks one of four password checks from Passwordmode and Secques; each gives -1 on
            // failure, and any other result is used below as the forum user id.
            Discuz.Config.GeneralConfigInfo config = Discuz.Config.GeneralConfigs.GetConfig();
            //判断用户登陆有效性
            int result = -1;
            if (config.Passwordmode == 1)
            {
                if (config.Secques == 1)
                {
                    // With security questions on, the question number and answer come from the
                    // current request.
                    result = Discuz.Forum.Users.CheckDvBbsPasswordAndSecques(username, password, Discuz.Common.DNTRequest.GetInt("question", 0), Discuz.Common.DNTRequest.GetString("answer"));
                }
                else
                {
                    result = Discuz.Forum.Users.CheckDvBbsPassword(username, password);
                }
            }
            else
            {
                if (config.Secques == 1)
                {
                    result = Discuz.Forum.Users.CheckPasswordAndSecques(username, password, true, Discuz.Common.DNTRequest.GetInt("question", 0), Discuz.Common.DNTRequest.GetString("answer"));
                }
                else
                {
                    result = Discuz.Forum.Users.CheckPassword(username, password, true);
                }
            }

            // On success it clears the login log for the IP, updates credits, and writes the forum
            // cookie with expires and loginmode from the request (both defaulting to -1). It then
            // refreshes the online record and stores the last visit.
            if (result != -1)
            {
                ShortUserInfo shortUserInfo = Discuz.Forum.Users.GetShortUserInfo(result);

                Discuz.Forum.LoginLogs.DeleteLoginLog(Discuz.Common.DNTRequest.GetIP());
                Discuz.Forum.UserCredits.UpdateUserCredits(result);

                //回写cookie

                Discuz.Forum.ForumUtils.WriteUserCookie(result, Discuz.Common.Utils.StrToInt(Discuz.Common.DNTRequest.GetString("expires"), -1), config.Passwordkey, Discuz.Common.DNTRequest.GetInt("templateid", 0), Discuz.Common.DNTRequest.GetInt("loginmode", -1));

                //更新用户在线表
                OnlineUserInfo olUserInfo = Discuz.Forum.OnlineUsers.UpdateInfo(config.Passwordkey, config.Onlinetimeout);
                // Marks the current online row as logged in, using the id of the record just
                // refreshed.
                Discuz.Forum.OnlineUsers.UpdateAction(olUserInfo.Olid, Discuz.Forum.UserAction.Login.ActionID, 0, config.Onlinetimeout);

                //更新最后登录信息
                Discuz.Forum.Users.UpdateUserLastvisit(result, Discuz.Common.DNTRequest.GetIP());

            }
        }

        /// <summary>
        /// Forum论坛
        /// 退出
        /// </summary>
        public void LogoutBBS() 
        {
            Discuz.Config.GeneralConfigInfo config = Discuz.Config.GeneralConfigs.GetConfig();

            // The forum user is taken from the current online record, not from the site session.
            OnlineUserInfo onlineUserInfo = Discuz.Forum.OnlineUsers.UpdateInfo(config.Passwordkey, config.Onlinetimeout);
            int olUserID = onlineUserInfo.Userid;
            int olID = onlineUserInfo.Olid;

            // Online time is saved before the online row is deleted, and then the forum cookie is
            // cleared.
            Discuz.Forum.Users.UpdateOnlineTime(olUserID);
            Discuz.Forum.OnlineUsers.DeleteRows(olID);
            Discuz.Forum.ForumUtils.ClearUserCookie();

        }
        #endregion
	}
}
