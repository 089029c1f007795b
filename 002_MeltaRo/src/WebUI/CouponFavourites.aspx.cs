/*
 * Lists the signed-in member's coupons in a DataGrid and lets the member exchange points for a
 * coupon named by the CouponID query string, or delete one. Page_Load sends visitors with no
 * current user to the login page. When WebUtils.Coupon rejects the URL it redirects to
 * Default.aspx, and it stops early for the member named "anonymous". Otherwise, on the first
 * request, it sets the column headers, runs any pending exchange, and then binds the coupon list.
 * A successful exchange lowers the member's score through MemberDB and replaces
 * Session["CurrentUser"] with a fresh member record.
 */
namespace MeltaRo.WebUI
{
    using System;
    using System.Configuration;
    using System.Data;
    using System.Web;
    using System.Web.SessionState;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using MeltaRo.Utility;

    public class CouponFavourites : System.Web.UI.Page
    {
        public ConfigDetails config=new ConfigDetails();
        public TemplateSettings settings=new TemplateSettings();
        public MemberDetails user=new MemberDetails();
        protected System.Web.UI.WebControls.DataGrid dgListt;
    
        private void Page_Load(object sender, System.EventArgs e)
        {
            ConfigDB crowInfo = new ConfigDB();
            config = crowInfo.GetSystemConfig();

            if(WebUtils.CurrentUser ==null)
            {
                // ShopFolder is concatenated directly, so it must be empty or end with "/". For
                // example, "shop/" gives "Login.aspx?ReturnUrl=/shop/CouponFavourites.aspx".
                string loginname="Login.aspx?ReturnUrl=/" +ConfigurationSettings.AppSettings["ShopFolder"] +"CouponFavourites.aspx";
                Response.Redirect(loginname);
            }
            else
            {
                if(!WebUtils.Coupon(Request.Url.ToString()))
                {
                    string gourl="/"+ConfigurationSettings.AppSettings["ShopFolder"] +"Default.aspx";
                    Response.Write(WebUtils.Redirect(gourl));
                }
                else
                {
                    if(WebUtils.CurrentUser !=null)
                    {
                        user =WebUtils.CurrentUser;
                        // A member named "anonymous" is treated as not signed in. A message and a
                        // redirect script are written, and the return skips all binding.
                        if(WebUtils.CurrentUser.Name =="anonymous")
                        {
                            string mainpage="default.aspx";
                            // When config.html is non-empty, the home page becomes "index." plus
                            // that value, for example "htm" gives index.htm.
                            if(config.html !="")
                                mainpage="index." +config.html;
                            Response.Write(GetResourceString("MsgPleaseSignInFirst"));
                            Response.Write(WebUtils.Redirect("/"+ConfigurationSettings.AppSettings["ShopFolder"] +mainpage));
                            return;
                            
                         }
                    }
                    // Headers are set first, then any exchange is processed, then the grid is
                    // bound, so the list reflects the exchange made in this request.
                    if(!IsPostBack)
                    {
                        BindAttributes();
                        updatestatus();
                        BindCoupon();
                    }
                }
            }
        }
        private void BindAttributes()
        {
            // Columns are addressed by position 0 to 8, so the grid must declare at least nine
            // columns in this order or indexing throws.
            dgListt.Columns[0].HeaderText=GetResourceString("CouponsName");
            dgListt.Columns[1].HeaderText=GetResourceString("CouponAccount");
            dgListt.Columns[2].HeaderText=GetResourceString("CouponsType");
            dgListt.Columns[3].HeaderText=GetResourceString("CouponContent");
            dgListt.Columns[4].HeaderText=GetResourceString("LowestConsumption");
            dgListt.Columns[5].HeaderText=GetResourceString("ExchangeDistributedTime");
            dgListt.Columns[6].HeaderText=GetResourceString("ExpiredTime");
            dgListt.Columns[7].HeaderText=GetResourceString("State");
            dgListt.Columns[8].HeaderText=GetResourceString("Delete");
        }

        private void BindCoupon()
        {
            CouponDB c=new CouponDB();
            // CurrentUser is non-null here because Page_Load only calls this in the branch where a
            // current user exists.
            dgListt.DataSource=c.GetCouponsByMeberID(WebUtils.CurrentUser.MemberID);
            dgListt.DataBind();
        }
        /// <summary>
        /// The coupon stays valid through the whole expiry day: the date is compared at 23:59:59 of
        /// that day. An expiry at 08:00 therefore still shows the plain date until midnight, and
        /// after that a red "Expired" text. Parsing follows the current culture and throws on
        /// unparsable input.
        /// </summary>
        public string GetExpireInfo(string expireDate)
        {
            string re="";
            DateTime currenttime=System.DateTime.Now;
            if(DateTime.Parse(DateTime.Parse(expireDate).ToString("yyyy-MM-dd") + " 23:59:59") >= currenttime)
                re=DateTime.Parse(expireDate).ToString("yyyy-MM-dd");
            else 
                re="<font color=red>" +GetResourceString("Expired") +"</font>";
            return re;
           
        }
        /// <summary>
        /// Returns a fixed label only for "1", "2" or "3"; any other value, including null, yields
        /// "".
        /// </summary>
        public string GetCouponType(string type)
        {
            string re="";
            if(type =="1")
                re="折扣礼券";
            if(type =="2")
                re="代金礼券";
            if(type=="3")
                re="礼品礼券";
            return re;
        }
        /// <summary>
        /// Runs only when CouponID is present, and the value must parse as an int or a
        /// FormatException is thrown. The checks run in order: whether the member already holds the
        /// coupon, then whether stock remains, then whether the member has enough score. Each
        /// failure writes its own message and a redirect.
        /// </summary>
        private void updatestatus()
        {
            if(Request.QueryString["CouponID"] !=null)
            {
                CouponDB c=new CouponDB();
                CouponDetails cd=new CouponDetails();
                cd=c.GetCouponDetails(int.Parse(Request.QueryString["CouponID"].ToString()));
                if(c.ExistCoupon(WebUtils.CurrentUser.MemberID,int.Parse(Request.QueryString["CouponID"].ToString())))
                {
                    Response.Write(WebUtils.ShowMsg(GetResourceString("ThisCouponCanOnlyBeConvertedOnce")));
                    Response.Write(WebUtils.Redirect("/"+ConfigurationSettings.AppSettings["ShopFolder"] +"CouponFavourites.aspx"));
                }
                else
                {
                    // Stock remains while CouponCount exceeds ReadyExchangeCount. For example, 10
                    // issued and 10 exchanged fails and shows the "already received" message.
                    if(cd.CouponCount > cd.ReadyExchangeCount)
                    {
                        int score=cd.Score;
                        if(WebUtils.CurrentUser.Score >= score)
                        {
                            int upd=c.ActiveCoupon(WebUtils.CurrentUser.MemberID,int.Parse(Request.QueryString["CouponID"].ToString()),System.DateTime.Now);
                            // Points are deducted only after ActiveCoupon reports more than zero,
                            // so a failed activation leaves the score untouched. For example, a
                            // score of 100 and a coupon cost of 30 leaves 70.
                            if(upd >0)
                            {
                                MemberDB m=new MemberDB();
                                m.UpdateMemberScore(WebUtils.CurrentUser.MemberID,-score);
                                // The session entry is reloaded from MemberDB, so the stored
                                // member carries the reduced score instead of the stale one.
                                Session["CurrentUser"]=m.GetMemberDetails(WebUtils.CurrentUser.MemberID);
                                Response.Write(WebUtils.ShowMsg(GetResourceString("Dollarsuccess")));
                                BindCoupon();
                                Response.Write(WebUtils.Redirect("/"+ConfigurationSettings.AppSettings["ShopFolder"] +"CouponFavourites.aspx"));
                            }
                            else
                            {
                                // An activation that affects nothing shows the same message as an
                                // insufficient score and sends the member to MyCoupon.aspx.
                                Response.Write(WebUtils.ShowMsg(GetResourceString("Integralenough")));
                                Response.Write(WebUtils.Redirect("/"+ConfigurationSettings.AppSettings["ShopFolder"] +"MyCoupon.aspx"));
                            }
                        }
                        else
                        {
                            Response.Write(WebUtils.ShowMsg(GetResourceString("Integralenough")));
                            Response.Write(WebUtils.Redirect("/"+ConfigurationSettings.AppSettings["ShopFolder"] +"MyCoupon.aspx"));
                        }
                    }
                    else
                    {
                        Response.Write(WebUtils.ShowMsg(GetResourceString("CouponEndHadAlreadyReceived")));
                        BindCoupon();
                        Response.Write(WebUtils.Redirect("/"+ConfigurationSettings.AppSettings["ShopFolder"] +"CouponFavourites.aspx"));
                    }
                }
            }
           
        }
        public string GetResourceString(string str)
        {
            return WebUtils.GetString(str);
        }
        /// <summary>
        /// A blank or whitespace-only member style falls back to the default, while a null value
        /// throws on Trim.
        /// </summary>
        public string GetFrameCss(string cssMember,string defaultCss)
        {
            if (cssMember.Trim() == "")
                return defaultCss;
            else
                return cssMember;
        }
        //显示框架标题图片
        public string GetTitlePic(string picMember,string title)
        {
            // A non-blank picture path yields an image with the title as alt text; otherwise the
            // title is shown as text in a span with class tt.
            string cssname;
            if (picMember.Trim() !="")
                cssname="<img src=" +picMember +" border=0 alt=" +title +">";
            else
                cssname="<span class=tt>" + title + "</span>";
            return cssname;
        }
        public string GetItemPic(string picMember,string title)
        {
            string cssname;
            // With no picture, a fixed images/items.gif is shown with no alt text.
            if (picMember.Trim()  !="")
                cssname="<img src=" +picMember +" border=0 alt="+title +">";
            else
                cssname="<img src=images/items.gif border=0>";
            return cssname;
        }

        #region Web 窗体设计器生成的代码
        override protected void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }
        
        private void InitializeComponent()
        { 
            this.dgListt.DeleteCommand += new DataGridCommandEventHandler(this.dgListt_DeleteCommand);
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion

        /// <summary>
        /// The row's data key must parse as an int and is passed to DeleteCoupon. The grid is
        /// rebound, and a redirect script then reloads the page.
        /// </summary>
        private void dgListt_DeleteCommand(object source, DataGridCommandEventArgs e)
        {
            CouponDB c=new CouponDB();
            c.DeleteCoupon(int.Parse(dgListt.DataKeys[e.Item.ItemIndex].ToString()));
            BindCoupon();
            Response.Write(WebUtils.Redirect("/"+ConfigurationSettings.AppSettings["ShopFolder"] +"CouponFavourites.aspx"));
        }
    }
}
