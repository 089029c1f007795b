/*
 * Runs a shop's combined login and registration page. Page_Load puts localized text on the
 * controls and decides whether the anonymous checkout button can be used. On a first request it
 * may also log in from posted form fields through BindLogin. btnLogin_Click, btnBuyNow_Click and
 * btnRegister_Click handle the postbacks, and all three record the result in
 * Session["CurrentUser"] and cookies. The fourth '|'-separated field of config.Settings turns the
 * code check against the LoginCode cookie on or off, and registration checks the RegisterCode
 * cookie in the same way. Every return address passes through GetLocalReturnUrl, and LoginBBS ends
 * the response after writing a form that submits itself to the forum domain.
 */
namespace MeltaRo.WebUI
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using MeltaRo.Common;
	using MeltaRo.Interface;
	using MeltaRo.Entity;
	using MeltaRo.Utility;

	public class Login : WebUIBase
	{
		protected LinkButton lbtLogin;
		protected DataList dlTopNav;
		protected CheckBox cbxRemName;
		protected CheckBox cbxAutoLogin;
		protected HtmlForm Form1;
		protected TextBox txtUserName;
		protected TextBox txtPass;
		protected TextBox logincode;
		protected DropDownList ddlKeepLogin;
		protected Button btnLogin;
		protected Button btnBuyNow;
		protected TextBox txtName;
		protected TextBox txtPassword;
		protected TextBox txtPassword2;
		protected TextBox txtEmail;
		protected CheckBox cbxHideEmail;
		protected TextBox txtAgentMemberName;
		protected DropDownList ddlBankGroup;
		protected TextBox registercode;
		protected CheckBox cbRegCard;
		protected TextBox txtCardNo;
		protected TextBox txtCardPwd;
		protected TextBox txtQuestion;
		protected TextBox txtAnswer;
		protected Button btnRegister;

		/// <summary>
		/// Set to "none" in Page_Load when the fourth settings field is "0" and left empty
		/// otherwise; it is a public field, so the page can read it.
		/// </summary>
		public string NeedCode = "";

		public Login()
		{
		}

		protected void Page_Load(object sender, EventArgs e)
		{
			// Assumes the drop-down holds at least five items; with fewer, the indexer throws
			// ArgumentOutOfRangeException.
			ddlKeepLogin.Items[0].Text = GetResourceString("LoginTextKeep1Hour");
			ddlKeepLogin.Items[1].Text = GetResourceString("LoginTextKeep1Day");
			ddlKeepLogin.Items[2].Text = GetResourceString("LoginTextKeep1Week");
			ddlKeepLogin.Items[3].Text = GetResourceString("LoginTextKeep1Month");
			ddlKeepLogin.Items[4].Text = GetResourceString("LoginTextKeep1Year");
			btnLogin.Text = GetResourceString("LoginButtonLogin");
			btnBuyNow.Text = GetResourceString("LoginButtonBuyNow");
			btnRegister.Text = GetResourceString("LoginButtonRegister");

			// A null config.Settings, or one with fewer than four '|' fields, throws inside this
			// try and is swallowed, so NeedCode stays empty.
			try
			{
				string settings = config.Settings;
				if (settings.Split('|')[3] == "0")
				{
					NeedCode = "none";
				}
			}
			catch
			{
			}

			if (!IsPostBack)
			{
				// GetTotalQuantity returns a string, so it is parsed back to an int here. With an
				// empty cart the button is left alone only when ReturnUrl names the payment page;
				// otherwise a client-side alert cancels the click.
				if (int.Parse(GetTotalQuantity()) > 0)
				{
					btnBuyNow.Enabled = true;
				}
				else if (Request.QueryString["ReturnUrl"] == null || Request.QueryString["ReturnUrl"].ToLower().IndexOf("alipay.aspx") == -1)
				{
					btnBuyNow.Attributes.Add("onclick", "alert(\"" + GetResourceString("NoProductCanNoCheckOut") + "\");return false;");
				}

				// Login from posted form fields runs only when the LoginCode cookie exists. When
				// the fourth settings field is "1", the posted logincode, trimmed and lower-cased,
				// must also equal the cookie value.
				if (Request.Cookies["LoginCode"] != null)
				{
					string settings = config.Settings;
					if (settings.Split('|')[3] == "1")
					{
						if (Request.Form["logincode"] != null && Request.Form["logincode"].Trim().ToLower() == Request.Cookies["LoginCode"].Value)
						{
							BindLogin();
						}
					}
					else
					{
						BindLogin();
					}
				}

				// Fills in a remembered user name from the username cookie that btnLogin_Click
				// writes.
				if (Request.Cookies["username"] != null)
				{
					txtUserName.Text = Request.Cookies["username"].Value;
					cbxRemName.Checked = true;
				}
				BindInfo();
			}
		}

		/// <summary>
		/// Logs in from the raw form fields memberName, memberPass and keepLogin rather than from
		/// the page's controls, so it returns at once when memberName is not posted.
		/// </summary>
		private void BindLogin()
		{
			if (Request.Form["memberName"] == null)
			{
				return;
			}

			string referrer = Request.UrlReferrer == null ? "" : Request.UrlReferrer.ToString();
			string url = Request.Url.ToString();
			string ip = Request.ServerVariables["Remote_Addr"];
			byte loginType = 1;
			string sessionId = Session.SessionID;
			string memberName = Request.Form["memberName"].Trim();
			// Uses the same MD5Encrypt(…, 16) transform that btnRegister_Click applies to
			// member.Password before AddMember.
			string password = MeltaRoEncrypt.MD5Encrypt(Request.Form["memberPass"].Trim(), 16);
			int memberId = -1;
			int result = -1;
			// memberId and result are filled by reference. Going by the branches below, 1 means
			// success, 0 means a disabled account, and anything else means a wrong name or
			// password.
			MemberDB.MemberLogin(memberName, password, loginType, referrer, url, ip, sessionId, ref memberId, ref result);

			int keepDays = 0;
			if (Request.Form["keepLogin"] != null)
			{
				// keepLogin is a day count; missing or 0 gives a one-hour expiry. For example,
				// keepLogin=7 gives now plus 7 days, but the cookie is only written when the count
				// is not 0.
				keepDays = int.Parse(Request.Form["keepLogin"].Trim());
			}

			if (result == 1)
			{
				DateTime expires = keepDays == 0 ? DateTime.Now.AddHours(1d) : DateTime.Now.AddDays(keepDays);
				Session["CurrentUser"] = new MemberDB().GetMemberDetails(memberId);
				XPTG tg = new XPTG();
				tg.TGLogin(memberName, password);
				if (keepDays != 0)
				{
					// The cookie holds MD5Encrypt applied a second time to the already hashed
					// password. Its name is prefixed with SERVER_NAME, so each host name gets its
					// own cookie.
					string cookiePass = MeltaRoEncrypt.MD5Encrypt(password, 16);
					HttpCookie cookie = new HttpCookie(Request.ServerVariables["SERVER_NAME"] + "Login");
					cookie.Values.Add("account", memberName);
					cookie.Values.Add("pass", cookiePass);
					cookie.Expires = expires;
					Response.Cookies.Add(cookie);
				}
				// Forum errors are swallowed. LoginBBS ends the response, so the redirect below
				// runs only when UseBBS is not "1" or LoginBBS fails before writing.
				try
				{
					if (UseBBS() == "1")
					{
						LoginBBS(memberName, password);
					}
				}
				catch
				{
				}
				string target = "default.aspx";
				// A non-empty config.html chooses the static index.html start page instead of
				// default.aspx.
				if (config.html != "")
				{
					target = "index.html";
				}
				Response.Redirect(target);
			}
			else if (result == 0)
			{
				Utils.ShowMsg2(this, GetResourceString("MsgAccountDisable"));
			}
			else
			{
				Utils.ShowMsg2(this, GetResourceString("MsgAccountOrPasswordIncorrect"));
			}
		}

		/// <summary>
		/// Finds the current visitor's cart id and returns that cart's item count as text.
		/// </summary>
		public string GetTotalQuantity()
		{
			ShoppingCartDB cart = new ShoppingCartDB();
			string cartId = cart.GetShoppingCartId();
			return cart.GetTotalQuantity(cartId).ToString();
		}

		/// <summary>
		/// Logs in as the shared "anonymous" account so a visitor can check out without
		/// registering. On success it writes a one-hour login cookie and goes to a local ReturnUrl
		/// or, failing that, to Checkout.aspx. Any other result shows a message and goes to the
		/// shop index.
		/// </summary>
		protected void btnBuyNow_Click(object sender, EventArgs e)
		{
			string indexPage = "index." + config.html;
			string referrer = Request.UrlReferrer == null ? "" : Request.UrlReferrer.ToString();
			string url = Request.Url.ToString();
			string ip = Request.ServerVariables["Remote_Addr"];
			byte loginType = 1;
			string sessionId = Session.SessionID;
			string memberName = "anonymous";
			string password = MeltaRoEncrypt.MD5Encrypt("anonymous", 16);
			int memberId = -1;
			int result = -1;
			MemberDB.MemberLogin(memberName, password, loginType, referrer, url, ip, sessionId, ref memberId, ref result);

			if (result == 1)
			{
				Session["CurrentUser"] = new MemberDB().GetMemberDetails(memberId);
				DateTime expires = DateTime.Now.AddHours(1d);
				string cookiePass = MeltaRoEncrypt.MD5Encrypt("anonymous", 16);
				HttpCookie cookie = new HttpCookie(Request.ServerVariables["SERVER_NAME"] + "Login");
				cookie.Values.Add("account", "anonymous");
				cookie.Values.Add("pass", cookiePass);
				cookie.Expires = expires;
				Response.Cookies.Add(cookie);
				// Context.Request searches the query string, form, cookies and server variables,
				// unlike btnLogin_Click, which cuts ReturnUrl from the raw query.
				string returnUrl = GetLocalReturnUrl(Context.Request["ReturnUrl"]);
				if (returnUrl != null)
				{
					Context.Response.Redirect(returnUrl);
				}
				else
				{
					Context.Response.Redirect("/" + WebUIBase.ShopFolder + "Checkout.aspx");
				}
			}
			else
			{
				Response.Write(Utils.ShowMsg(GetResourceString("MsgAnonymousNotAllow")));
				Response.Redirect("/" + WebUIBase.ShopFolder + indexPage);
			}
		}

		/// <summary>
		/// Handles the page's own login form. Ticking auto-login sets keepDays to 30; otherwise it
		/// is 0, and the one-hour expiry matters only if a cookie is written.
		/// </summary>
		protected void btnLogin_Click(object sender, EventArgs e)
		{
			string indexPage = "index." + config.html;
			string loginPage = "Login." + config.html;
			string referrer = Request.UrlReferrer == null ? "" : Request.UrlReferrer.ToString();
			string url = Request.Url.ToString();
			string ip = Request.ServerVariables["Remote_Addr"];
			byte loginType = 1;
			string sessionId = Session.SessionID;
			string memberName = txtUserName.Text.Trim();
			string password = MeltaRoEncrypt.MD5Encrypt(txtPass.Text.Trim(), 16);
			int keepDays = cbxAutoLogin.Checked ? 30 : 0;
			DateTime expires = keepDays == 0 ? DateTime.Now.AddHours(1d) : DateTime.Now.AddDays(keepDays);
			int memberId = -1;
			int result = -1;
			XPTG tg;
			HttpCookie cookie;
			string query;
			string returnUrl = null;
			// Takes everything after "ReturnUrl=" (10 characters) in the raw query and decodes it
			// once. For example, ?ReturnUrl=%2Fcart.aspx%3Fid%3D3 yields /cart.aspx?id=3. Any
			// parameters that follow also become part of the path.
			if (Request.QueryString["ReturnUrl"] != null)
			{
				query = Request.Url.Query;
				returnUrl = GetLocalReturnUrl(HttpUtility.UrlDecode(query.Substring(query.IndexOf("ReturnUrl=") + 10)));
			}

			// Without the LoginCode cookie no login is tried, and the browser is sent to the login
			// page.
			if (Request.Cookies["LoginCode"] == null)
			{
				Response.Redirect(loginPage);
				return;
			}

			string settings = config.Settings;
			// The typed code is trimmed and lower-cased but compared case-sensitively, so it
			// matches only a cookie value that is itself lower case.
			if (settings.Split('|')[3] == "1")
			{
				if (logincode.Text.Trim().ToLower() == Request.Cookies["LoginCode"].Value)
				{
					// The result codes are read the same way as in BindLogin.
					MemberDB.MemberLogin(memberName, password, loginType, referrer, url, ip, sessionId, ref memberId, ref result);
					if (result == 1)
					{
						Session["CurrentUser"] = new MemberDB().GetMemberDetails(memberId);
						tg = new XPTG();
						tg.TGLogin(memberName, password);
						if (keepDays != 0)
						{
							// Unlike BindLogin, this cookie holds the single MD5 hash as
							// MemberLogin received it.
							cookie = new HttpCookie(Request.ServerVariables["SERVER_NAME"] + "Login");
							cookie.Values.Add("account", memberName);
							cookie.Values.Add("pass", password);
							cookie.Expires = expires;
							Response.Cookies.Add(cookie);
						}
						// Remember-name keeps the name for 30 days. Unticking the box expires an
						// existing username cookie by dating it ten days in the past.
						if (cbxRemName.Checked)
						{
							Response.Cookies["username"].Value = memberName;
							Response.Cookies["username"].Expires = DateTime.Now.AddDays(30d);
						}
						else if (Request.Cookies["username"] != null)
						{
							Response.Cookies["username"].Expires = DateTime.Now.AddDays(-10d);
						}
						try
						{
							if (UseBBS() == "1")
							{
								LoginBBS(memberName, password);
							}
						}
						catch
						{
						}
						// These redirects are written into the response by Utils.Redirect, not
						// done with Response.Redirect, and the response is not ended here.
						if (returnUrl != null)
						{
							Response.Write(Utils.Redirect(returnUrl));
						}
						else
						{
							Response.Write(Utils.Redirect("/" + WebUIBase.ShopFolder + indexPage));
						}
					}
					else if (result == 0)
					{
						Response.Write(Utils.ShowMsg(GetResourceString("MsgAccountDisable")));
						Response.Write(Utils.Redirect("/" + WebUIBase.ShopFolder + loginPage));
					}
					else
					{
						Response.Write(Utils.ShowMsg(GetResourceString("MsgAccountOrPasswordIncorrect")));
						if (returnUrl != null)
						{
							// A failed attempt goes back to Login.aspx with the return path
							// encoded again, so the next try still gets it.
							Response.Write(Utils.Redirect("/" + WebUIBase.ShopFolder + "Login.aspx?ReturnUrl=" + HttpUtility.UrlEncode(returnUrl)));
						}
						else
						{
							Response.Write(Utils.Redirect("/" + WebUIBase.ShopFolder + loginPage));
						}
					}
				}
				else
				{
					Response.Write(Utils.ShowMsg(GetResourceString("MsgCodeIncorrect")));
					if (returnUrl != null)
					{
						Response.Write(Utils.Redirect("/" + WebUIBase.ShopFolder + "Login.aspx?ReturnUrl=" + HttpUtility.UrlEncode(returnUrl)));
					}
					else
					{
						Response.Write(Utils.Redirect("/" + WebUIBase.ShopFolder + loginPage));
					}
				}
			}
			else
			{
				// With the code check off, a successful login writes a cookie named plain "Login"
				// that holds only the member id. UseBBS and LoginBBS are outside any try here, so
				// their exceptions propagate.
				MemberDB.MemberLogin(memberName, password, loginType, referrer, url, ip, sessionId, ref memberId, ref result);
				if (result == 1)
				{
					Session["CurrentUser"] = new MemberDB().GetMemberDetails(memberId);
					tg = new XPTG();
					tg.TGLogin(memberName, password);
					if (keepDays != 0)
					{
						cookie = new HttpCookie("Login");
						cookie.Values.Add("mid", memberId.ToString());
						cookie.Expires = expires;
						Response.Cookies.Add(cookie);
					}
					if (UseBBS() == "1")
					{
						LoginBBS(memberName, password);
					}
					if (returnUrl != null)
					{
						Response.Write(Utils.Redirect(returnUrl));
						Response.End();
					}
					else
					{
						Response.Write(Utils.Redirect("/" + WebUIBase.ShopFolder + indexPage));
						Response.End();
					}
				}
				else if (result == 0)
				{
					Response.Write(Utils.ShowMsg(GetResourceString("MsgAccountDisable")));
					Response.Write(Utils.Redirect("/" + WebUIBase.ShopFolder + loginPage));
				}
				else
				{
					Response.Write(Utils.ShowMsg(GetResourceString("MsgAccountOrPasswordIncorrect")));
					if (returnUrl != null)
					{
						Response.Write(Utils.Redirect("/" + WebUIBase.ShopFolder + "Login.aspx?ReturnUrl=" + HttpUtility.UrlEncode(returnUrl)));
					}
					else
					{
						Response.Write(Utils.Redirect("/" + WebUIBase.ShopFolder + loginPage));
					}
				}
			}
		}

		/// <summary>
		/// Refills the registration fields from the query parameters that btnRegister_Click appends
		/// when it sends the user back. The card box is ticked only when ReqStrParams reports a
		/// non-empty cardno.
		/// </summary>
		private void BindInfo()
		{
			if (Request.QueryString["name"] != null)
			{
				txtName.Text = Request.QueryString["name"];
				txtEmail.Text = Request.QueryString["email"];
				txtAgentMemberName.Text = Request.QueryString["cmd"];
				if (Utils.ReqStrParams("cardno", "") != "")
				{
					cbRegCard.Checked = true;
					txtCardNo.Text = Request.QueryString["cardno"];
				}
			}
		}

		/// <summary>
		/// Registers a member once the validators pass and the typed code equals the RegisterCode
		/// cookie. The default destination is webSite plus the index page, replaced by a local
		/// ReturnUrl when one resolves.
		/// </summary>
		protected void btnRegister_Click(object sender, EventArgs e)
		{
			if(!Page.IsValid) return;
			string returnUrl = string.Concat(webSite, "index.", config.html);
			string loginPage = string.Concat("login.", config.html);
			string query;
			if (Request.QueryString["ReturnUrl"] != null)
			{
				query = Request.Url.Query;
				string localUrl = GetLocalReturnUrl(HttpUtility.UrlDecode(query.Substring(query.IndexOf("ReturnUrl=") + 10)));
				if (localUrl != null)
				{
					returnUrl = localUrl;
				}
			}

			int errorCount = 0;
			string cardPassword = "";
			string cardNo = "";
			MemberDetail member = new MemberDetail();
			member.Name = txtName.Text.Trim();
			member.Password = MeltaRoEncrypt.MD5Encrypt(txtPassword.Text.Trim(), 16);
			member.Email = txtEmail.Text.Trim();
			bool needActive = System.Configuration.ConfigurationSettings.AppSettings["NewMemberNeedActive"] == "1";
			MemberDB memberDB = new MemberDB();

			// Query string that BindInfo reads back to refill the form after a failed
			// registration.
			string backParams = "";
			backParams = string.Concat(backParams, "?name=", member.Name);
			backParams = string.Concat(backParams, "&email=", member.Email);
			backParams = string.Concat(backParams, "&cmd=", member.Code);
			backParams = string.Concat(backParams, "&cardno=", txtCardNo.Text.Trim());
			backParams += "&namePassed=true";
			backParams += "&emailPassed=true";

			if (errorCount != 0)
			{
				return;
			}

			if (Request.Cookies["RegisterCode"] != null && registercode.Text.Trim() == Request.Cookies["RegisterCode"].Value)
			{
				int groupId = new MemberGroupDB().GetDefaultGroupID();
				if (txtAgentMemberName.Text.Trim() != "")
				{
					member.Code = txtAgentMemberName.Text.Trim();
				}
				if (cbRegCard.Checked)
				{
					cardPassword = txtCardPwd.Text.Trim();
					cardNo = txtCardNo.Text.Trim();
					try
					{
						// The card number must parse as an unsigned 64-bit integer. The parsed
						// value is discarded, and cardNo keeps the typed text.
						ulong.Parse(txtCardNo.Text.Trim());
					}
					catch
					{
						errorCount++;
						backParams = string.Concat(backParams, "&cardno=", txtCardNo.Text.Trim());
						Response.Write(Utils.ShowMsg("卡号填写有误"));
						Response.Write(Utils.Redirect(string.Concat("/", WebUIBase.ShopFolder, loginPage, backParams)));
						return;
					}
				}

				member.GroupId = groupId;
				int memberId = 0;
				int result = 1;
				string message = "";
				member.Status = 1;
				member.RegIP = Request.ServerVariables["REMOTE_ADDR"];
				// AddMember signals success with result 0, unlike MemberLogin, where 1 means
				// success. message carries the failure text shown in the else branch.
				MemberDB.AddMember(-1, null, member, cardNo, cardPassword, config.RegScore, ref memberId, ref result, ref message);

				if (result == 0)
				{
					// When the NewMemberNeedActive app setting is "1", the member is not logged
					// in, and an activation link goes into the email instead.
					if (!needActive)
					{
						Session["CurrentUser"] = memberDB.GetMemberDetails(memberId);
						XPTG tg = new XPTG();
						tg.TGLogin(member.Name, member.Password);
						XPTG.RecordInviter(memberId, member.Name);
					}

					try
					{
						string activeLink = "";
						if (needActive)
						{
							// info is MD5Encrypt of the name with "0" appended; for the name bob
							// the hashed text is bob0. The link uses http and the request's host
							// and port.
							string info = MeltaRoEncrypt.MD5Encrypt(string.Concat(txtName.Text.Trim(), "0"), 16);
							string host = Request.Url.Authority;
							activeLink = string.Concat("http://", host, "/", WebUIBase.ShopFolder, "MemberActive.aspx?user=", HttpUtility.UrlEncode(txtName.Text.Trim()), "&info=", info);
							activeLink = string.Concat("<a href='", activeLink, "&pwd=", HttpUtility.UrlEncode(txtPassword.Text.Trim()), "' target='_blank'>", activeLink, "</a>");
						}
						EmailDB emailDB = new EmailDB();
						EmailDetails email = emailDB.GetEmailDetails(1);
						// Mail template 1 supplies the body. Its [Name], [Password], [AddTime] and
						// [ActiveLink] placeholders are filled, with the password masked. Mail
						// errors are swallowed, so the success message below still appears.
						SendEMail(txtEmail.Text.Trim(), GetResourceString("RegisterInfo"), email.Centent.Replace("[Name]", txtName.Text.Trim()).Replace("[Password]", "******").Replace("[AddTime]", DateTime.Now.ToString()).Replace("[ActiveLink]", activeLink));
					}
					catch
					{
					}

					if (needActive)
					{
						Response.Write(Utils.ShowMsg(GetResourceString("RegisterSuccess2")));
					}
					else
					{
						Response.Write(Utils.ShowMsg(GetResourceString("RegisterSuccess")));
					}

					try
					{
						if (UseBBS() == "1")
						{
							// The forum account gets the typed, unhashed password. Forum login
							// follows only when AddBBSMember returns a positive value, and it ends
							// the response, so RedirectParent is then never written.
							int bbsResult = memberDB.AddBBSMember(txtName.Text.Trim(), txtPassword.Text.Trim(), txtEmail.Text.Trim());
							if (bbsResult > 0)
							{
								LoginBBS(txtName.Text.Trim(), txtPassword.Text.Trim());
							}
						}
					}
					catch
					{
					}
					Response.Write(Utils.RedirectParent(returnUrl));
				}
				else
				{
					Response.Write(Utils.ShowMsg(message));
					Response.Write(Utils.Redirect(string.Concat("/", WebUIBase.ShopFolder, loginPage, backParams)));
				}
			}
			else
			{
				Response.Write(Utils.ShowMsg(GetResourceString("MsgCodeIncorrect")));
				Response.Write(Utils.RedirectParent(string.Concat("/", WebUIBase.ShopFolder, loginPage, backParams)));
			}
		}

		/// <summary>
		/// Writes a hidden form with username, password and backurl, posted to shoplogin.aspx under
		/// the BBSDomain app setting and clicked by script. backurl is this host's Default.aspx or
		/// a local ReturnUrl. The login paths pass the MD5 hash, and registration passes the typed
		/// password.
		/// </summary>
		public void LoginBBS(string username, string password)
		{
			string host = Request.Url.Authority;
			string backUrl = "http://" + host + "/Default.aspx";
			string returnUrl = GetLocalReturnUrl(Context.Request["ReturnUrl"]);
			if (returnUrl != null)
			{
				backUrl = "http://" + host + returnUrl;
			}

			string html = "<form method='post' name='bbsLogin' action='" + System.Configuration.ConfigurationSettings.AppSettings["BBSDomain"] + "shoplogin.aspx'>";
			html = html + "<input type='hidden' name='username' value='" + HttpUtility.HtmlAttributeEncode(username) + "'>";
			html = html + "<input type='hidden' name='password' value='" + HttpUtility.HtmlAttributeEncode(password) + "'>";
			html = html + "<input type='hidden' name='backurl' value='" + HttpUtility.HtmlAttributeEncode(backUrl) + "'>";
			html += "<input type='submit' name='submit' style='display:none;'></form>";
			html += "<script language='javascript'>document.bbsLogin.submit.click();</script>";
			Response.Write(html);
			// Ends the page, so nothing the caller would write after this call is sent.
			Response.End();
		}

		/// <summary>
		/// Resolves value against the current request URL, so relative input such as cart.aspx
		/// becomes absolute. Returns null for empty or unparsable input, for schemes other than
		/// http or https, and for any host that differs case-insensitively from the request's host.
		/// </summary>
		private string GetLocalReturnUrl(string value)
		{
			Uri target;
			if (value == null || value.Trim() == "" || !Uri.TryCreate(Request.Url, value.Trim(), out target))
			{
				return null;
			}
			if ((target.Scheme != Uri.UriSchemeHttp && target.Scheme != Uri.UriSchemeHttps) || string.Compare(target.Host, Request.Url.Host, true) != 0)
			{
				return null;
			}
			// Returns only the path and query, with single quotes and backslashes percent-encoded;
			// for example, /a?b='c' becomes /a?b=%27c%27.
			return target.PathAndQuery.Replace("'", "%27").Replace("\\", "%5C");
		}
	}
}
