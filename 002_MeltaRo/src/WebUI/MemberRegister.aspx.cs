/*
 * Registers a new shop member from a web form and, when forum integration is on, also creates and
 * logs in a matching Discuz!NT forum account. Page_Load loads the shop settings into the config
 * field on every request, postbacks included. On a first view it either answers a user-name lookup
 * and ends the response, or it fills labels, echoed form values and the top-level area list. On
 * postback, btnRegister_Click validates the input, writes the member and an optional receiver
 * address, calls AddBBSUser and then LoginBBS, stores the member in session, mails a welcome
 * message and redirects. The other public helpers build navigation HTML for the page markup.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Discuz.Common;
using Discuz.Entity;
using Discuz.Forum;
using MeltaRo.Utility;

namespace MeltaRo.WebUI
{
  /// <summary>
  /// MemberRegister 的摘要说明。
  /// </summary>
  public class MemberRegister : System.Web.UI.Page
  {
    /// <summary>
    /// Controls declared by the page markup; InitializeComponent wires btnRegister's Click to
    /// btnRegister_Click.
    /// </summary>
    protected System.Web.UI.WebControls.TextBox txtName;
    protected System.Web.UI.WebControls.TextBox txtPassword;
    protected System.Web.UI.WebControls.TextBox txtPassword2;
    protected System.Web.UI.WebControls.TextBox txtEmail;
    protected System.Web.UI.WebControls.TextBox txtQuestion;
    protected System.Web.UI.WebControls.TextBox txtAnswer;
    protected System.Web.UI.WebControls.TextBox txtQQ;
    protected System.Web.UI.WebControls.TextBox txtICQ;
    protected System.Web.UI.WebControls.TextBox txtMSN;
    protected System.Web.UI.WebControls.TextBox txtZip;
    protected System.Web.UI.WebControls.CheckBox cbxHideEmail;
    protected System.Web.UI.WebControls.DropDownList ddlTopAreas;
    protected System.Web.UI.WebControls.DropDownList ddlSubAreas;
    protected System.Web.UI.WebControls.DropDownList ddlThirdAreas;
    protected System.Web.UI.WebControls.Button btnRegister;

    /// <summary>
    /// Filled by BindTopNav from the categories shown in the bar.
    /// </summary>
    protected System.Web.UI.WebControls.DataList dlTopNav;

    private void Page_Load(object sender, System.EventArgs e)
    {
      // Runs before the click handler on a postback, so btnRegister_Click can read config.html
      // from the settings loaded here.
      ConfigDB cdb = new ConfigDB();
      config = cdb.GetSystemConfig();

      if (!IsPostBack)
      {
        //Get会员名称是否可用
        if (Request.QueryString["userName"] != null)
        {
          // A request carrying userName gets only the member id from CheckUserHave as plain text.
          // Response.End stops the page there, so nothing below runs and no page HTML follows the
          // id.
          Response.Write(CheckUserHave());
          Response.End();
        }

        btnRegister.Text = GetResourceString("LoginButtonRegister");
        cbxHideEmail.Text = GetResourceString("JoinOurMailList");

        // BindInfo refills the fields from the query string that btnRegister_Click builds when it
        // sends the user back after a failed check.
        BindInfo();
        BindTopAreas();
      }
    }

    #region 验证用户名字符
    /// <summary>
    /// 验证会员名称是否被使用
    /// </summary>
    /// <returns></returns>
    public string CheckUserHave()
    {
      MemberDB mDB = new MemberDB();
      // Returns the id that MemberDB finds for the name, as a string; the caller reads it to
      // decide whether the name is free.
      return mDB.GetMemberIDByName(Request.QueryString["userName"]).ToString();
    }
    #endregion

    #region 显示用户信息
    private void BindInfo()
    {
      // Only the presence of "name" is checked; the other keys may be absent, which leaves those
      // boxes empty. Password boxes are never refilled, and btnRegister_Click always sends an
      // empty "answer".
      if (Request.QueryString["name"] != null)
      {
        txtName.Text = Request.QueryString["name"];
        txtEmail.Text = Request.QueryString["email"];
        // Only the exact value "1" checks the box; a missing or any other value leaves it
        // unchecked.
        cbxHideEmail.Checked = (Request.QueryString["emailCheck"] == "1" ? true : false);
        txtQuestion.Text = Request.QueryString["question"];
        txtAnswer.Text = Request.QueryString["answer"];
        txtQQ.Text = Request.QueryString["qq"];
        txtICQ.Text = Request.QueryString["icq"];
        txtMSN.Text = Request.QueryString["msn"];
      }
    }
    #endregion

    #region 标签页用到的响应函数
    /// <summary>
    /// 获得语言包中指定的字符串
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    public string GetResourceString(string str)
    {
      return MeltaRo.Utility.WebUtils.GetString(str);
    }

    /// <summary>
    /// 标签页部分：绑定顶部导航栏中的类目
    /// </summary>
    public void BindTopNav()
    {
      MeltaRo.Utility.CategoryDB cdb = new CategoryDB();
      // The reader is bound directly and closed after DataBind, so the DataList must read all rows
      // during binding.
      SqlDataReader sdr = cdb.GetCategoriesInBar();
      dlTopNav.DataSource = sdr;
      dlTopNav.DataBind();
      sdr.Close();
    }
    /// <summary>
    /// 标签页部分：获取层叠样式表设置
    /// </summary>
    /// <param name="cssMember"></param>
    /// <param name="defaultCss"></param>
    /// <returns></returns>
    public string GetFrameCss(string cssMember, string defaultCss)
    {
      // A blank or whitespace-only member value falls back to the default; for example, "  " gives
      // defaultCss. A null cssMember would throw on Trim.
      return (cssMember.Trim() == "" ? defaultCss : cssMember);
    }

    /// <summary>
    /// pages section: get picture
    /// </summary>
    /// <param name="picMember"></param>
    /// <param name="title"></param>
    /// <returns></returns>
    public string GetTitlePic(string picMember,string title)
    {
      // A non-blank picture path gives an img tag with the title as alt text; otherwise the title
      // is shown as text in a span with class tt.
      return (picMember.Trim() != "" ? "<img src=" + picMember + " border=0 alt=" + title + ">"
        : "<span class=tt>" +  title + "</span>");
    }

    /// <summary>
    /// 标签页部分：获取导航连接方式
    /// </summary>
    /// <param name="categoryID"></param>
    /// <param name="categoryName"></param>
    /// <param name="url"></param>
    /// <returns></returns>
    public string GetNavLink(string categoryID, string categoryName,string url)
    {
      // An empty url links to the category list, for example id 5 gives List.aspx?CatID=5; a
      // non-empty url is used as the link target as it is.
      return "<a href='" + (url.Trim() == "" ? "List.aspx?CatID=" + categoryID : url) + "'>" + categoryName + "</a>";
    }
    #endregion

    #region 绑定地区下拉菜单
    private void BindTopAreas()
    {
      ShippingAreaDB sdb = new ShippingAreaDB();
      SqlDataReader sdr = sdb.GetTopShippingAreas();

      // The top list is rebuilt from scratch and starts with a "0" placeholder. The sub and third
      // lists get only that placeholder here, so their server-side items never hold real areas,
      // and btnRegister_Click reads their posted values from Request.Form instead.
      ddlTopAreas.Items.Clear();
      ddlTopAreas.Items.Add(new ListItem(GetResourceString("SelectArea"), "0"));
      ddlSubAreas.Items.Add(new ListItem(GetResourceString("SelectArea"), "0"));
      ddlThirdAreas.Items.Add(new ListItem(GetResourceString("SelectArea"), "0"));
      while (sdr.Read())
      {
        // Column 0 is the integer area id, used as the item value; column 1 is the name, used as
        // the text.
        ListItem li = new ListItem(sdr.GetString(1), sdr.GetInt32(0).ToString());
        ddlTopAreas.Items.Add(li);
      }
      sdr.Close();
    }
    #endregion

    #region 增加论坛注册用户
    /// <summary>
    /// 增加Discuz!NT用户
    /// </summary>
    /// <param name="username"></param>
    /// <param name="pwd"></param>
    /// <param name="email"></param>
    /// <returns></returns>
    public string AddBBSUser(string username, string pwd, string email)
    {
      // Stays empty when the name already exists at the first check, so the method then returns
      // "". A return of "0" means the forum user was created, an empty string means CreateUser
      // failed or the name existed, and any other text is a rejection message.
      string msg =string.Empty;
      Discuz.Config.GeneralConfigInfo config = Discuz.Config.GeneralConfigs.GetConfig();
      // The group of the current online visitor supplies the permissions that decide the custom
      // status, signature BBCode and signature images below.
      OnlineUserInfo olUserInfo = OnlineUsers.UpdateInfo(config.Passwordkey, config.Onlinetimeout);
      int groupid = olUserInfo.Groupid;
      UserGroupInfo userGroupInfo = UserGroups.GetUserGroupInfo(groupid);
      //验证user通过
      if (!Users.Exists(username))
      {
        UserInfo info = new UserInfo();
        info.Username = Utils.HtmlEncode(username);
        info.Nickname = Utils.HtmlEncode(DNTRequest.GetString("nickname"));
        // Only the MD5 hash of the password is stored in the forum record.
        info.Password = Utils.MD5(pwd);
        info.Secques = ForumUtils.GetUserSecques(DNTRequest.GetInt("question", 0), DNTRequest.GetString("answer"));
        info.Gender = DNTRequest.GetInt("gender", 0);
        info.Adminid = 0;
        info.Groupexpiry = 0;
        info.Extgroupids = "";
        info.Regip = DNTRequest.GetIP();
        info.Joindate = Utils.GetDateTime();
        info.Lastip = DNTRequest.GetIP();
        info.Lastvisit = Utils.GetDateTime();
        info.Lastactivity = Utils.GetDateTime();
        info.Lastpost = Utils.GetDateTime();
        info.Lastpostid = 0;
        info.Lastposttitle = "";
        info.Posts = 0;
        info.Digestposts = 0;
        info.Oltime = 0;
        info.Pageviews = 0;
        info.Credits = 0;
        // Each of the eight extra credit fields starts at the initial value that the forum score
        // settings give for that index.
        info.Extcredits1 = Scoresets.GetScoreSet(1).Init;
        info.Extcredits2 = Scoresets.GetScoreSet(2).Init;
        info.Extcredits3 = Scoresets.GetScoreSet(3).Init;
        info.Extcredits4 = Scoresets.GetScoreSet(4).Init;
        info.Extcredits5 = Scoresets.GetScoreSet(5).Init;
        info.Extcredits6 = Scoresets.GetScoreSet(6).Init;
        info.Extcredits7 = Scoresets.GetScoreSet(7).Init;
        info.Extcredits8 = Scoresets.GetScoreSet(8).Init;
        info.Avatarshowid = 0;
        info.Email = email;
        info.Bday = "";
        info.Sigstatus = DNTRequest.GetInt("sigstatus", 0);
        // Folds any non-zero signature status into 1, so the stored value is always 0 or 1.
        if (info.Sigstatus != 0)
        {
          info.Sigstatus = 1;
        }

        info.Tpp = DNTRequest.GetInt("tpp", 0);
        info.Ppp = DNTRequest.GetInt("ppp", 0);
        info.Templateid = DNTRequest.GetInt("templateid", 1);
        info.Pmsound = DNTRequest.GetInt("pmsound", 0);
        info.Showemail = DNTRequest.GetInt("showemail", 0);
        int newsletter = 1;
        string receiveSetting = DNTRequest.GetString("receivesetting");

        // Each comma-separated value is ORed into a mask that starts at 1. For example, "2,4"
        // gives 1|2|4 = 7, and an empty string splits to one empty item that is skipped, leaving
        // 1.
        foreach (string setting in receiveSetting.Split(','))
        {
          if (setting != string.Empty)
          {
            int temp = int.Parse(setting);
            newsletter = newsletter | temp;
          }
        }
        // With Regadvance at 0 the posted choices are ignored and the mask is set to 7.
        if (config.Regadvance == 0)
        {
          newsletter = 7;
        }

        info.Newsletter = (ReceivePMSettingType)newsletter;
        info.Invisible = DNTRequest.GetInt("invisible", 0);
        info.Newpm = 0;
        info.Medals = "";
        // The flag for a new private message is raised only when the forum sends a welcome
        // message.
        if (config.Welcomemsg == 1)
        {
          info.Newpm = 1;
        }

        info.Accessmasks = DNTRequest.GetInt("accessmasks", 0);
        info.Website = Utils.HtmlEncode(DNTRequest.GetString("website"));
        info.Icq = Utils.HtmlEncode(DNTRequest.GetString("icq"));
        info.Qq = Utils.HtmlEncode(DNTRequest.GetString("qq"));
        info.Yahoo = Utils.HtmlEncode(DNTRequest.GetString("yahoo"));
        info.Msn = Utils.HtmlEncode(DNTRequest.GetString("msn"));
        info.Skype = Utils.HtmlEncode(DNTRequest.GetString("skype"));
        info.Location = Utils.HtmlEncode(DNTRequest.GetString("location"));
        if (userGroupInfo.Allowcstatus == 1)
        {
          info.Customstatus = Utils.HtmlEncode(DNTRequest.GetString("customstatus"));
        }
        else
        {
          info.Customstatus = "";
        }

        info.Avatar = "avatars\\common\\0.gif";
        info.Avatarwidth = 0;
        info.Avatarheight = 0;
        info.Bio = DNTRequest.GetString("bio");
        // Banned words are filtered from the signature before it is HTML-encoded; the result also
        // feeds the UBB conversion below.
        info.Signature = Utils.HtmlEncode(ForumUtils.BanWordFilter(DNTRequest.GetString("signature")));

        PostpramsInfo __postpramsInfo = new PostpramsInfo();
        __postpramsInfo.Usergroupid = groupid;
        __postpramsInfo.Attachimgpost = config.Attachimgpost;
        __postpramsInfo.Showattachmentpath = config.Showattachmentpath;
        __postpramsInfo.Hide = 0;
        __postpramsInfo.Price = 0;
        __postpramsInfo.Sdetail = info.Signature;
        __postpramsInfo.Smileyoff = 1;
        // Forum flags are 0 or 1 here, so a group that allows signature BBCode (1) gets Bbcodeoff
        // 0, and one that doesn't gets 1.
        __postpramsInfo.Bbcodeoff = 1 - userGroupInfo.Allowsigbbcode;
        __postpramsInfo.Parseurloff = 1;
        __postpramsInfo.Showimages = userGroupInfo.Allowsigimgcode;
        __postpramsInfo.Allowhtml = 0;
        //获得所有表情符号的信息
        DataTable __smilies = Smilies.GetSmiliesListWithInfo();
        __postpramsInfo.Smiliesinfo = __smilies;

        //获得所有自定义编辑器按钮的信息
        DataTable __customEditButtons = Editors.GetCustomEditButtonListWithInfo();
        __postpramsInfo.Customeditorbuttoninfo = __customEditButtons;
        __postpramsInfo.Smiliesmax = config.Smiliesmax;

        // The signature is stored twice: as encoded text in Signature and as HTML rendered from it
        // with the parameters set above.
        info.Sightml = UBB.UBBToHTML(__postpramsInfo);
        info.Authtime = Utils.GetDateTime();
        // Regverify 1 gives a random 20-character auth string, 2 uses the posted website field as
        // the auth string, and both put the user in group 8 with Authflag 1. Any other value needs
        // no verification and takes the credit-based group for 0 credits.
        if (config.Regverify == 1)
        {
          info.Authstr = ForumUtils.CreateAuthStr(20);
          info.Authflag = 1;
          info.Groupid = 8;
        }
        else if (config.Regverify == 2)
        {
          info.Authstr = DNTRequest.GetString("website");
          info.Groupid = 8;
          info.Authflag = 1;
        }
        else
        {
          info.Authstr = "";
          info.Authflag = 0;
          info.Groupid = UserCredits.GetCreditsUserGroupID((float)0).Groupid;
        }

        //防止将用户名注册为带有HTML代码的名称
        if (info.Username.Trim() == "系统" || ForumUtils.IsBanUsername(info.Username, config.Censoruser))
        {
          return msg = "用户名属于禁止名单!请换另一个用户名!";
        }
        else if (!Utils.IsSafeSqlString(info.Username))
        {
          return msg = "用户名存在非法字符,请换另一个用户名!";
        }
        else if (Users.Exists(info.Username))
        {
          return msg = "对不起,用户已被注册!";
        }
        else if (ForumUtils.InBanWordArray(info.Username))
        {
          return msg = "用户名含有论坛禁止的词语, 请更换!";
        }
        else if (Users.FindUserEmail(info.Email) != -1)
        {
          return msg = "该Email已经被其它用户注册使用,请更换!";
        }
        else
        {
          // CreateUser returns -1 on failure; any other id counts as success.
          int __uid = Users.CreateUser(info);
          if (__uid != -1)
          {
            return msg = "0";
          }
          else
          {
            return "";
          }
        }
      }

      return msg;
    }
    #endregion

    /// <summary>
    /// InitializeComponent must run before base.OnInit, so the Load and Click handlers are attached
    /// before the page raises those events.
    /// </summary>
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
      this.btnRegister.Click += new System.EventHandler(this.btnRegister_Click);
      this.Load += new System.EventHandler(this.Page_Load);
    }

    #region 注册
    /// <summary>
    /// Builds one query-string value; HttpUtility.UrlEncode leaves single quotes as they are, so
    /// they are replaced with %27 as well.
    /// </summary>
    private static string UrlVal(string s)
    {
      return HttpUtility.UrlEncode(s).Replace("'", "%27");
    }

    private void btnRegister_Click(object sender, System.EventArgs e)
    {
      //登录成功后转向首页
      string gotoURL = "Default.aspx";
      // A non-empty html setting sends the user to a static home page instead; for example, "htm"
      // gives index.htm.
      if (config.html != "") gotoURL="index." + config.html;

      // Counts failed checks. Each failure still writes its message and redirect script, and the
      // checks go on, so several messages can be written; only Num at 0 lets the member be
      // created.
      int Num = 0;
      MeltaRo.Utility.MemberDB mDB = new MeltaRo.Utility.MemberDB();
      // These values go back to this page on a failed check so BindInfo can refill the form; the
      // answer key is sent empty.
      string strUrlVals = "";
      strUrlVals += "?name="+UrlVal(txtName.Text.Trim());
      strUrlVals += "&email="+UrlVal(txtEmail.Text.Trim());
      strUrlVals += "&emailCheck="+(cbxHideEmail.Checked ? "1" : "0" );
      strUrlVals += "&question="+UrlVal(txtQuestion.Text.Trim());
      strUrlVals += "&answer=";
      strUrlVals += "&qq="+UrlVal(txtQQ.Text.Trim());
      strUrlVals += "&icq="+UrlVal(txtICQ.Text.Trim());
      strUrlVals += "&msn="+UrlVal(txtMSN.Text.Trim());

      if (txtName.Text == "")
      {
        Num++;
        Response.Write(MeltaRo.Utility.WebUtils.ShowMsg(GetResourceString("LoginAccountRequest")));
        Response.Write(MeltaRo.Utility.WebUtils.Redirect("/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "MemberRegister.aspx"+strUrlVals));
      }
      if (txtPassword.Text == "" || txtPassword.Text != txtPassword2.Text)
      {
        Num++;
        Response.Write(MeltaRo.Utility.WebUtils.ShowMsg(GetResourceString("LoginPasswordRequest")));
        Response.Write(MeltaRo.Utility.WebUtils.Redirect("/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "MemberRegister.aspx"+strUrlVals));
      }

      //email格式验证
      int iAT = txtEmail.Text.IndexOf( "@" );
      int iDot = txtEmail.Text.LastIndexOf( "." );
      int iSpace = txtEmail.Text.IndexOf( " " );
      int length = txtEmail.Text.Length;

      if ( ( iAT < 1 ) || ( iDot < iAT ) || ( length - iDot <= 2 ) || (iSpace != -1) )
      {
        Num++;
        Response.Write(MeltaRo.Utility.WebUtils.ShowMsg(GetResourceString("MsgEmailIncorrect")));
        Response.Write(MeltaRo.Utility.WebUtils.Redirect("/"+System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"]+"MemberRegister.aspx"+strUrlVals));
      }

      if (txtQuestion.Text == "" || txtAnswer.Text == "")
      {
        Num++;
        Response.Write(MeltaRo.Utility.WebUtils.ShowMsg(GetResourceString("FindOutPasswordQuestionAndAnswerIsNeed")));
        Response.Write(MeltaRo.Utility.WebUtils.Redirect("/"+System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"]+"MemberRegister.aspx"+strUrlVals));
      }
      // Also true when both are empty, so an empty pair counts as two failures.
      if (txtQuestion.Text == txtAnswer.Text)
      {
        Num++;
        Response.Write(MeltaRo.Utility.WebUtils.ShowMsg(GetResourceString("FindOutPasswordQuestionAndAnswerNoSame")));
        Response.Write(MeltaRo.Utility.WebUtils.Redirect("/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "MemberRegister.aspx" + strUrlVals));

      }
      if (mDB.MemberNameExist(txtName.Text.Trim()))
      {
        Num++;
        Response.Write(MeltaRo.Utility.WebUtils.ShowMsg(GetResourceString("MemberNameExist")));
        Response.Write(MeltaRo.Utility.WebUtils.Redirect("/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "MemberRegister.aspx" + strUrlVals));
      }
      if (mDB.MemberEmailExist(txtEmail.Text.Trim()))
      {
        Num++;
        Response.Write(MeltaRo.Utility.WebUtils.ShowMsg(GetResourceString("MemberEmailExist")));
        Response.Write(MeltaRo.Utility.WebUtils.Redirect("/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "MemberRegister.aspx" + strUrlVals));
      }

      ShippingAreaDB sdb = new ShippingAreaDB();
      ReceiverAddressDB rdb = new ReceiverAddressDB();
      string strAreas = "";
      // Builds "top,sub,third,address" from area names, with an empty name for a "0" selection.
      // For example, top "A" with both sub-areas at "0" and address "X" gives "A,,,X". A posted
      // sub or third value other than "0" is parsed as an area id and looked up by name.
      strAreas += (ddlTopAreas.SelectedValue == "0" ? "," : ddlTopAreas.SelectedItem.Text + ",");
      strAreas += (Request.Form["ddlSubAreas"] == "0" ? "," : sdb.GetShippingAreaName(int.Parse(Request.Form["ddlSubAreas"])) + ",");
      strAreas += (Request.Form["ddlThirdAreas"] == "0" ? "," : sdb.GetShippingAreaName(int.Parse(Request.Form["ddlThirdAreas"])) + ",");
      strAreas += Request.Form["txtAddress"];

      //通过以上验证 则添加新用户
      if (Num == 0)
      {
        //推荐处理

        string strAgent = "";
        // The cookie value is kept as the referring agent only when AgentDB counts at least one
        // match for it; otherwise strAgent stays empty.
        if (Request.Cookies["code"] !=null )
        {
          MeltaRo.Utility.AgentDB adb = new AgentDB();
          if (adb.GetAgentNoCount(Request.Cookies["code"].Value) > 0)
            strAgent = Request.Cookies["code"].Value;
          else
            strAgent="";
        }

        // The last argument records the posted area ids in the same order, for example "3,0,0",
        // while strAreas holds the names.
        int MemberID = mDB.AddMember(txtName.Text.Trim(),txtPassword.Text.Trim(),txtEmail.Text.Trim(),cbxHideEmail.Checked,"0","",
          System.DateTime.Now,Request.Form["txtNames"],"",txtQQ.Text.Trim(),txtICQ.Text.Trim(),txtMSN.Text.Trim(),Request.Form["txtPhone"],
          Request.Form["txtMobile"],
          Request.Form["txtZip"],strAreas,txtQuestion.Text.Trim(),txtAnswer.Text.Trim(),true,System.DateTime.Now,
          System.DateTime.Now,1,"nophoto.gif","暂无自我介绍",0,0,1,strAgent,0,
          Request.Form["ddlTopAreas"]+","+Request.Form["ddlSubAreas"]+","+Request.Form["ddlThirdAreas"]);
    
        // A receiver address is stored only when name, zip and mobile were posted non-empty; it is
        // tied to the new member id.
        if (strAreas != "" && Request.Form["txtNames"] != "" && Request.Form["txtZip"] != "" && Request.Form["txtMobile"] != "")
          rdb.AddReceiverAddress(Request.Form["txtNames"], strAreas, Request.Form["txtZip"], Request.Form["txtPhone"], Request.Form["txtMobile"], MemberID, ddlTopAreas.SelectedValue + "," + Request.Form["ddlSubAreas"]);
        
        // Any exception from the forum steps is caught and ignored, so the outcome of the shop
        // registration and its redirect does not depend on the forum.
        try
       {
          if (WebUtils.UseBBS() == "1")
          {
            string bbsMessage = this.AddBBSUser(txtName.Text.Trim(), txtPassword.Text.Trim(), txtEmail.Text.Trim());
             // Logs in to the forum only when AddBBSUser reports "0", meaning the forum user was
             // just created.
             if (bbsMessage == "0")
             {
                int login = Discuz.Forum.Users.CheckPasswordAndSecques(Utils.HtmlEncode(txtName.Text.Trim()), Utils.HtmlEncode(txtPassword.Text.Trim()), true, DNTRequest.GetInt("question", 0), DNTRequest.GetString("answer"));
                this.LoginBBS(Utils.HtmlEncode(txtName.Text.Trim()), Utils.HtmlEncode(txtPassword.Text.Trim()));
             }
          }
        }
        catch{ }

          // AddMember's id must be positive before the member is put in session and counted as
          // registered; otherwise an error message is written, with the same redirect.
          if (MemberID > 0)
          {
            Session["CurrentUser"] = mDB.GetMemberDetails(MemberID);

            Response.Write(MeltaRo.Utility.WebUtils.ShowMsg(GetResourceString("RegisterSuccess")));

            //发送邮件
            try
            {
                MeltaRo.Utility.EmailDB eDB = new MeltaRo.Utility.EmailDB();
                // Uses mail template 1. Its [Name], [Password] and [AddTime] placeholders are
                // filled, with the password always masked as "******". A failure while loading or
                // sending is ignored, so the redirect below still runs.
                MeltaRo.Utility.EmailDetails eDetails = eDB.GetEmailDetails(1);

                string strBody = eDetails.Centent;
                strBody = strBody.Replace("[Name]", txtName.Text.Trim());
                strBody = strBody.Replace("[Password]", "******");
                strBody = strBody.Replace("[AddTime]", System.DateTime.Now.ToString());

                MeltaRo.Utility.WebUtils.SendEMail(txtEmail.Text.Trim(), GetResourceString("RegisterInfo"), strBody);
            }
            catch
            {
            }

            Response.Write(MeltaRo.Utility.WebUtils.Redirect("/"+System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"]+gotoURL));
          }
          else
          {
            Response.Write(MeltaRo.Utility.WebUtils.ShowMsg(GetResourceString("RegisterError")));
            Response.Write(MeltaRo.Utility.WebUtils.Redirect("/"+System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"]+gotoURL));
          }
      }
    }
    #endregion
    #region LoginBBS
    public void LoginBBS(string username, string password)
    {
      // This local config holds the forum settings and hides the shop config field within this
      // method; AddBBSUser does the same.
      Discuz.Config.GeneralConfigInfo config = Discuz.Config.GeneralConfigs.GetConfig();
      // Stays -1 unless a password check succeeds; -1 means the login failed and nothing below
      // changes.
      int uid = -1;
      //验证用户的密码是否正确(分别为: CMC版本的MD5验证, DV版本的MD5验证, DZ/DX版本的验证)
      if (config.Passwordmode == 1)
      {
        //检测用户是否在, cmcbbs和dvbbs是否加密方式一样, 不然无法使用二次加密
        if (config.Secques == 1)
          uid = Users.CheckDvBbsPasswordAndSecques(username, password, DNTRequest.GetInt("question", 0), DNTRequest.GetString("answer"));
        else
          uid = Users.CheckDvBbsPassword(username, password);
      }
      else
      {
        // With Passwordmode 1 the DvBbs-style checks are used, otherwise the standard ones. In
        // both cases Secques 1 also checks the posted question and answer.
        if (config.Secques == 1)
          uid = Users.CheckPasswordAndSecques(username, password, true, DNTRequest.GetInt("question", 0), DNTRequest.GetString("answer"));
        else
          uid = Users.CheckPassword(username, password, true);
      }

      //成功
      if (uid != -1)
      {
        // The result is not used later in this method.
        ShortUserInfo userinfo = Users.GetShortUserInfo(uid);

        // On success, the login log for the client IP is cleared and credits are recomputed. The
        // forum cookie is then written, with a posted expires value or -1 when it can't be parsed.
        // Finally the online record is marked as a login and the last visit is stored with the IP.
        LoginLogs.DeleteLoginLog(DNTRequest.GetIP());
        UserCredits.UpdateUserCredits(uid);
        //创建用户的Cookie,存于浏览器客户端
        ForumUtils.WriteUserCookie(uid, Utils.StrToInt(DNTRequest.GetString("expires"), -1), config.Passwordkey, DNTRequest.GetInt("templateid", 0), DNTRequest.GetInt("loginmode", -1));
        OnlineUserInfo oluserinfo = OnlineUsers.UpdateInfo(config.Passwordkey, config.Onlinetimeout);
        OnlineUsers.UpdateAction(oluserinfo.Olid, UserAction.Login.ActionID, 0, config.Onlinetimeout);
        Users.UpdateUserLastvisit(uid, DNTRequest.GetIP());
      }
    }
    #endregion
    #region GetNavList 获取（类目）的导航栏

    /// <summary>
    /// 获取（类目）的导航栏
    /// </summary>
    /// <returns></returns>
    public string GetNavList()
    {
      string nowNav = "";
      MeltaRo.Utility.CategoryDB oc = new MeltaRo.Utility.CategoryDB();
      // Parent id 0 gives the top-level categories. Each one becomes a bold link followed by " ---
      // ", then a plain link for each child category, then "<br>". For example, a top category
      // "Books" with children "A" and "B" gives one line with the links Books, A and B.
      SqlDataReader myReader = oc.GetSubCategories(0);

      while (myReader.Read())
      {
        //绑定一级分类
        nowNav = nowNav + "<a href='List.aspx?CatID=" + myReader["CategoryID"].ToString() + "'><b>" + myReader["Name"].ToString() + "</b></a> --- ";

        // A second reader is opened for the children while the outer reader is still open; it is
        // closed before the outer loop moves on.
        SqlDataReader mSDR = oc.GetSubCategories(int.Parse(myReader["CategoryID"].ToString()));

        while (mSDR.Read())// 绑定二级分类
        {
          nowNav = nowNav + "<a href='List.aspx?CatID=" + mSDR["CategoryID"].ToString() + "'>" + mSDR["Name"].ToString() + "</a> ";
        }
        mSDR.Close();
        nowNav = nowNav + "<br>";
      }
      myReader.Close();
      return nowNav;
    }
    #endregion

    /// <summary>
    /// Holds the shop settings: an empty instance at first, then the instance that Page_Load loads
    /// on every request. btnRegister_Click reads its html value.
    /// </summary>
    public MeltaRo.Utility.ConfigDetails config = new ConfigDetails();
  }

}
