/*
 * Lets an agent member view their withdrawal records and submit a new withdrawal request.
 * Page_Load checks WebUtils.Agent and then requires a signed-in member. On the first request it
 * sets localized grid headers and binds the member's records from AgencyDrawingDB. btnSave_Click
 * validates the entered amount against GetCanDrawing, which subtracts AgencyDrawingDB.Non_Dispose
 * from the member's Finance, and then stores the request with AddAgencyDrawing. Every outcome of a
 * submission ends with a message followed by a redirect back to this page.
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
	///		MyDrawing 摘要说明。
	/// </summary>
	public class MyDrawing : System.Web.UI.Page
    {
        public MeltaRo.Utility.ConfigDetails config = new ConfigDetails();
        public MeltaRo.Utility.TemplateSettings settings = new TemplateSettings();
        /// <summary>
        /// Holds the current member once Page_Load copies WebUtils.CurrentUser into it; otherwise
        /// it stays an empty MemberDetails.
        /// </summary>
        public MeltaRo.Utility.MemberDetails user = new MemberDetails();
        protected System.Web.UI.WebControls.DataGrid dgDrawing;
        protected System.Web.UI.WebControls.TextBox txtDrawing;
        protected System.Web.UI.WebControls.Button btnSave;

		private void Page_Load(object sender, System.EventArgs e)
        {            
            ConfigDB configDB = new ConfigDB();
            config = configDB.GetSystemConfig();
            //权限验证
            if (!WebUtils.Agent( Request.Url.ToString()))
            {
                // A failed agent check only writes redirect output; the else branch is what keeps
                // the rest of the page logic from running.
                string tourl = "/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "Default.aspx";
                Response.Write(WebUtils.Redirect(tourl));
            }
            else
            {
                try
                {
                    // When OrderByMember is "1" a login is required. If the setting is absent,
                    // AppSettings yields null and ToString throws, and the catch applies the same
                    // login check. So only some other setting value lets a request with no current
                    // user through this block.
                    if (System.Configuration.ConfigurationSettings.AppSettings["OrderByMember"].ToString() == "1")
                    {
                        if (WebUtils.CurrentUser == null)
                        {
                            string tourl = "Login.aspx?ReturnUrl=/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "MyDrawing.aspx";
                            Response.Redirect(tourl);
                            return;
                        }
                    }
                }
                catch
                {
                    if (WebUtils.CurrentUser == null)
                    {
                        string tourl = "Login.aspx?ReturnUrl=/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "MyDrawing.aspx";
                        Response.Redirect(tourl);
                        return;
                    }
                }

                if (WebUtils.CurrentUser != null)
                {
                    user = WebUtils.CurrentUser;
                    // A current user named "anonymous" gets the sign-in message and a redirect to
                    // default.aspx, or to "index." plus config.html when that value is set.
                    if (WebUtils.CurrentUser.Name == "anonymous")
                    {
                        string FailURL = "default.aspx";
                        if (config.html != "")
                            FailURL = "index." + config.html;
                        Response.Write(GetResourceString("MsgPleaseSignInFirst"));
                        Response.Write(WebUtils.Redirect("/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + FailURL));
                    }
                }
                // Headers and data are bound only on the first request, so a postback from btnSave
                // is not rebound here before the click handler runs.
                if (!Page.IsPostBack)
                {
                    BindAttributes();
                    BindDrawing();
                }
            }
		}

        /// <summary>
        /// 属性类型菜单显示设置
        /// </summary>
        private void BindAttributes() 
        {
            // Columns are addressed by position, so the grid needs at least six columns in this
            // order: balance, amount, application time, processing time, remark and state.
            dgDrawing.Columns[0].HeaderText = GetResourceString("AccountBalance");
            dgDrawing.Columns[1].HeaderText = GetResourceString("MentionAmount");
            dgDrawing.Columns[2].HeaderText = GetResourceString("ApplicationTime");
            dgDrawing.Columns[3].HeaderText = GetResourceString("ProcessingTime");
            dgDrawing.Columns[4].HeaderText = GetResourceString("Remark");
            dgDrawing.Columns[5].HeaderText = GetResourceString("State");
            
            btnSave.Text = GetResourceString("Submit");
        }

        /// <summary>
        /// 获取资源文件对应的资源字符
        /// </summary>
        public string GetResourceString(string str)
        {
            return WebUtils.GetString(str);
        }

        /// <summary>
        /// 提现信息
        /// </summary>
        private void BindDrawing()
        {
            AgencyDrawingDB drawingDB = new AgencyDrawingDB();
            // Reads CurrentUser.MemberID directly, so this method needs a signed-in member.
            System.Data.DataTable dt = drawingDB.GetAgencyDrawingByMemberID(WebUtils.CurrentUser.MemberID);

            dgDrawing.DataSource = dt;
            dgDrawing.DataBind();
        }
        public string GetCanDrawing()
        {
            string str = "";
            AgencyDrawingDB drawingDB = new AgencyDrawingDB();
            // The available amount is the member's Finance minus what Non_Dispose returns for that
            // member; for example, 500 minus 120 gives "380". The result is a string, which
            // btnSave_Click parses back with decimal.Parse.
            str = (WebUtils.CurrentUser.Finance - drawingDB.Non_Dispose(WebUtils.CurrentUser.MemberID)).ToString();
            return str;
        }
        /// <summary>
        /// 获取会员姓名
        /// </summary>
        public string GetMemberName(int memberID)
        {
            MemberDB memberDB = new MemberDB();
            // Looks up only the display name, through MemberDB.
            return memberDB.GetMemberNameByMemberID(memberID);
        }

        /// <summary>
        /// 获取样式表
        /// </summary>
        /// <param name="cssMember"></param>
        /// <param name="defaultCss"></param>
        /// <returns></returns>
        public string GetFrameCss(string cssMember, string defaultCss)
        {
            // A blank or whitespace-only cssMember falls back to defaultCss, and a non-blank value
            // is returned untrimmed. cssMember must not be null, since Trim is called on it.
            return cssMember.Trim() == "" ? defaultCss : cssMember;
        }

        /// <summary>
        /// 分类标题图片
        /// </summary>
        /// <param name="picMember"></param>
        /// <param name="title"></param>
        /// <returns></returns>
        public string GetTitlePic(string picMember, string title)
        {
            // A non-blank picMember yields an img tag with picMember as its source and title as
            // its alt text; otherwise title is wrapped in a span with class tt.
            return picMember.Trim() != "" ? "<img src=" + picMember + " border=0 alt=" + title + ">" : "<span class=tt>" + title + "</span>";
        }

        private void btnSave_Click(object sender, System.EventArgs e)
        {
            // Validation runs in this order: empty input, then an amount that is not positive,
            // then an amount above the available balance. Each failure writes a message and
            // redirects back here.
            if (txtDrawing.Text.Trim() == "")
            {
                Response.Write(WebUtils.ShowMsg("请填写申请提现金额！"));
                Response.Write(WebUtils.Redirect("/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "MyDrawing.aspx"));
                return;
            }
            else
            {
                decimal money;
                try
                {
                    // Any exception from parsing the input or from GetCanDrawing lands in the
                    // catch, which reports it as an invalid amount. As a result, money is always
                    // assigned once execution passes the try.
                    money = decimal.Parse(txtDrawing.Text.Trim());
                    if (money <= 0)
                    {
                        Response.Write(WebUtils.ShowMsg("申请提现金额填写错误！"));
                        Response.Write(WebUtils.Redirect("/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "MyDrawing.aspx"));
                        return;
                    }
                    if (money > decimal.Parse(GetCanDrawing()))
                    {
                        Response.Write(WebUtils.ShowMsg("申请提现金额大于可提取金额！"));
                        Response.Write(WebUtils.Redirect("/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "MyDrawing.aspx"));
                        return;
                    }
                }
                catch
                {
                    Response.Write(WebUtils.ShowMsg("申请提现金额填写错误！"));
                    Response.Write(WebUtils.Redirect("/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "MyDrawing.aspx"));
                    return;
                }

                AgencyDrawingDB drawingDB = new AgencyDrawingDB();
                MemberDB memberDB = new MemberDB();
                int memberid = WebUtils.CurrentUser.MemberID;
                // Records the request with the member's Finance freshly read from MemberDB, the
                // current time for both time arguments, a fixed remark and a final argument of 0.
                int id = drawingDB.AddAgencyDrawing(memberid, money, memberDB.GetMemberDetails(memberid).Finance, DateTime.Now, DateTime.Now, "申请提现", 0);
                // A positive id signals success; any other result writes nothing.
                if (id > 0)
                {
                    Response.Write(WebUtils.ShowMsg("提交成功！"));                    
                    Response.Write(WebUtils.Redirect("/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "MyDrawing.aspx"));                    
                }
            }
        }
 
		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			// InitializeComponent attaches both Page_Load and the btnSave click handler before
			// base initialization continues.
			base.OnInit(e);
		}      
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.Load += new System.EventHandler(this.Page_Load);
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
        }
		#endregion
	}
}
