/*
 * Lets a signed-in member place a bid on the auction product named by the PID query parameter.
 * Page_Load sends anonymous visitors to the login page and, on first load, fills newProduct and
 * user. btnSure_Click checks the product's Status, its DateTo deadline, the required fields and
 * the minimum bid, in that order, before storing the bid through NewBidDB. Every outcome writes a
 * message script and a redirect into the response instead of rendering new content. GetTopBidPrice
 * supplies the price floor, and GetRemainingTime formats a countdown from a date string.
 */
namespace MeltaRo.WebUI
{
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using System.Drawing.Printing;
    using System.Drawing.Imaging;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using MeltaRo.Utility;


    public class ChuJia : Page
    {
        protected System.Web.UI.WebControls.TextBox txtRAddress;
        protected System.Web.UI.WebControls.TextBox txtRPostalcode;
        protected System.Web.UI.WebControls.TextBox txtRName;
        protected System.Web.UI.WebControls.TextBox txtRTelephone;
        protected System.Web.UI.WebControls.TextBox txtBidding;
        protected System.Web.UI.WebControls.Button btnSure;

        /// <summary>
        /// These public fields are filled only on the first, non-postback load; on postbacks they
        /// keep these empty default instances.
        /// </summary>
        public MemberDetails user = new MemberDetails();
        public ConfigDetails config = new ConfigDetails();
        public NewProductDetails newProduct = new NewProductDetails();

        private void Page_Load(object sender, System.EventArgs e)
        {
            ConfigDB configDB = new ConfigDB();
            config = configDB.GetSystemConfig();
            this.btnSure.Text = GetResourceString("Bidding");
            if (WebUtils.CurrentUser == null)
            {
                // The ReturnUrl is built from the ShopFolder app setting plus the current PID, so
                // after login the member comes back to the same product.
                Response.Redirect("Login.aspx?ReturnUrl=/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "ChuJia.aspx?PID=" + Request.QueryString["PID"]);
            }
            else
            {
                if (!IsPostBack)
                {
                    if (Request.QueryString["PID"] != null)
                    {
                        NewProductDB newProductDB = new NewProductDB();
                        // int.Parse throws on a non-numeric PID, so a malformed query string fails
                        // the page here.
                        this.newProduct = newProductDB.GetNewProductDetails(int.Parse(Request.QueryString["PID"].ToString()));
                    }
                    if (WebUtils.CurrentUser != null)
                    {
                        this.user = WebUtils.CurrentUser;
                    }
                }
            }
        }

        private void btnSure_Click(object sender, System.EventArgs e)
        {
            NewProductDB newProductDB = new NewProductDB();
            // Status "1" means the auction has ended, and it is checked before the date, so a
            // closed product is rejected even inside its date range.
            if (newProductDB.GetNewProductValues(int.Parse(Request.QueryString["PID"].ToString()), "Status") == "1")
            {
                Response.Write(WebUtils.ShowMsg(GetResourceString("ThisInformationHasEnded")));
                Response.Write(WebUtils.Redirect("/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "PMProducts.aspx"));
            }
            else {
                // DateTo is cut to its date and extended to 23:59:59, so bids are accepted through
                // the whole last day. For example, a DateTo with a time of noon still allows bids
                // until one second before midnight.
                if (DateTime.Now < DateTime.Parse(DateTime.Parse(newProductDB.GetNewProductValues(int.Parse(Request.QueryString["PID"].ToString()), "DateTo")).ToString("yyyy-MM-dd") + " 23:59:59"))
                {

                    // The check trims each field, so a field of only spaces counts as empty.
                    if (txtRAddress.Text.Trim() == "" || txtRPostalcode.Text.Trim() == "" || txtRName.Text.Trim() == "" || txtRTelephone.Text.Trim() == "" || txtBidding.Text.Trim() == "")
                    {
                        Response.Write(WebUtils.ShowMsg(GetResourceString("CheckOut_Alert1")));
                        Response.Write(WebUtils.Redirect("/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "ChuJia.aspx?PID=" + Request.QueryString["PID"]));
                    }
                    else {
                        // The bare catch turns any failure in the block into the "fill in the
                        // price" message. That includes a non-numeric bid, a bad Range value or a
                        // database error.
                        try
                        {

                            // The minimum bid is the current top bid plus the product's Range
                            // increment. With a top bid of 100 and a Range of 5, a bid must be at
                            // least 105. With no bids and a LowPrice of 50, the first bid must be
                            // at least 55.
                            if (decimal.Parse(txtBidding.Text.Trim()) >= (GetTopBidPrice() + decimal.Parse(newProductDB.GetNewProductValues(int.Parse(Request.QueryString["PID"].ToString()), "Range"))))
                            {
                                NewBidDB newBidDB = new NewBidDB();
                                int i = newBidDB.AddNewBid(int.Parse(Request.QueryString["PID"].ToString()), txtRAddress.Text.Trim(), txtRPostalcode.Text.Trim(), txtRName.Text.Trim(), txtRTelephone.Text.Trim(), decimal.Parse(txtBidding.Text.Trim()), WebUtils.CurrentUser.MemberID, WebUtils.CurrentUser.Name, 0, 0, System.DateTime.Now);
                                // A positive return from AddNewBid is taken as success.
                                if (i > 0)
                                {
                                    Response.Write(WebUtils.ShowMsg(GetResourceString("MsgYourRequestHasBeenCompleted")));
                                }
                                // This redirect to the listing runs whether or not the insert
                                // reported success.
                                Response.Write(WebUtils.Redirect("/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "PMProducts.aspx"));
                            }
                            else
                            {
                                Response.Write(WebUtils.ShowMsg(GetResourceString("TheRateOfIncreaseNotEnough")));
                                Response.Write(WebUtils.Redirect("/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "ChuJia.aspx?PID=" + Request.QueryString["PID"]));
                            }

                        }
                        catch
                        {
                            Response.Write(WebUtils.ShowMsg(GetResourceString("PleaseFillInThePrice")));
                            Response.Write(WebUtils.Redirect("/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "ChuJia.aspx?PID=" + Request.QueryString["PID"]));
                        }
                    }
                }
                else
                {
                    // This branch is reached when the current time is past the end of the DateTo
                    // day.
                    Response.Write(WebUtils.ShowMsg(GetResourceString("ThisProductHasExpired")));
                    Response.Write(WebUtils.Redirect("/" + System.Configuration.ConfigurationSettings.AppSettings["ShopFolder"] + "PMProducts.aspx"));
                }
            }
        }

        /// <summary>
        /// Every user-facing text on this page goes through this lookup by resource key.
        /// </summary>
        public string GetResourceString(string str)
        {
            return WebUtils.GetString(str);
        }

        #region Web 窗体设计器生成的代码

        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            //
            InitializeComponent();
            // InitializeComponent runs before base.OnInit, so the Load and Click handlers are
            // attached before those events fire.
            base.OnInit(e);
        }

        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.Load += new System.EventHandler(this.Page_Load);
            this.btnSure.Click += new System.EventHandler(this.btnSure_Click);

        }
        #endregion


        /// <summary>
        /// 得到产品的当前最高出价
        /// </summary>
        /// <returns></returns>
        public decimal GetTopBidPrice()
        {
            try
            {
                NewBidDB newBidDB = new NewBidDB();
                decimal topBid = newBidDB.GetTopBidPrice(int.Parse(Request.QueryString["PID"].ToString()));
                // A zero top bid is treated as "no bids yet", so the product's LowPrice becomes
                // the floor.
                if (topBid == 0)
                {
                    NewProductDB newProductDB = new NewProductDB();
                    topBid = decimal.Parse(newProductDB.GetNewProductValues(int.Parse(Request.QueryString["PID"].ToString()), "LowPrice"));
                }
                return topBid;
            }
            catch
            {
                // The exception is rethrown unchanged, so it reaches the caller's catch in
                // btnSure_Click.
                throw;
            }

        }

        public string GetRemainingTime(string time)
        {
            string timeStr = GetResourceString("ThisProductHasExpired");
            // Subtracting "now minus one day" adds one day to the remaining time, so a bare date
            // counts until the end of that day. For example, today's date at 00:00 viewed at 18:00
            // gives 6 hours.
            TimeSpan timeDiff = DateTime.Parse(time) - DateTime.Now.AddDays(-1);

            // A past deadline gives a span with no positive part, so the expired text is kept.
            if (timeDiff.Days > 0 || timeDiff.Hours > 0 || timeDiff.Minutes > 0 || timeDiff.Seconds > 0)
            {
                timeStr = "";

                if (timeDiff.Days > 0)
                {
                    // The plural key is used only for counts above one.
                    if (timeDiff.Days > 1)
                    {
                        timeStr = timeStr + timeDiff.Days.ToString() + GetResourceString("Days");
                    }
                    else
                    {
                        timeStr = timeStr + timeDiff.Days.ToString() + GetResourceString("Day");
                    }
                }
                if (timeDiff.Hours > 0)
                {
                    if (timeDiff.Hours > 1)
                    {
                        timeStr = timeStr + timeDiff.Hours.ToString() + GetResourceString("Hours");
                    }
                    else
                    {
                        timeStr = timeStr + timeDiff.Hours.ToString() + GetResourceString("Hour");
                    }
                }
                // Seconds are not shown, so a span of under one minute returns an empty string.
                if (timeDiff.Minutes > 0)
                {
                    timeStr = timeStr + timeDiff.Minutes.ToString() + GetResourceString("Minutes");
                }
            }

            return timeStr;
        }


    }
}
