/*
 * Serves a bidding product page and, on the same URL, two short text replies. When the query
 * string has a type, Page_Load runs CheckMember or CheckBidding, which write a bare result string,
 * and then ends the response so no page markup is sent. Otherwise, on first load, it reads the
 * product by PID, derives state from the product's Status and date window, and copies the
 * logged-in member into user. The public helpers below are not called inside this class. Each
 * reads PID from the query string again, so PID must be present and numeric for them to work.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Common;
using MeltaRo.Utility;
using MeltaRo.WebUI.Modules;

namespace MeltaRo.WebUI
{
    /// <summary>
    /// 类NewShow的摘要说明。
    /// </summary>
    public  class NewShow : WebUIBase
    {
        /// <summary>
        /// Starts as an empty MemberDetails so readers never meet null when nobody is logged in; it
        /// is replaced by CurrentUser only on a first load with a member logged in.
        /// </summary>
        public MemberDetails user = new MemberDetails();
        /// <summary>
        /// 竞价商品明细
        /// </summary>
        public NewProductDetails newProduct = new NewProductDetails();
        /// <summary>
        /// 商品竞价状态，0为未开始，1为进行中，2为结束
        /// </summary>
        public int state = 0;
        protected System.Web.UI.WebControls.DataGrid dgList;
        protected System.Web.UI.WebControls.TextBox txtTitle;
        protected System.Web.UI.WebControls.Button btnSubmit;
        protected System.Web.UI.WebControls.TextBox txtContent;
        protected System.Web.UI.WebControls.RadioButtonList rblScore;
        protected MeltaRo.WebUI.Modules.Header Header1;
        protected System.Web.UI.UserControl LeftNavPM01;
        protected System.Web.UI.UserControl LeftNavPM11;
        protected System.Web.UI.UserControl LeftNavPM21;
        protected MeltaRo.WebUI.Modules.Helper Helper1;
        protected MeltaRo.WebUI.Modules.Footer Footer1;

        protected void Page_Load(object sender, System.EventArgs e)
        {
            // A type parameter turns the request into a small endpoint instead of a page view.
            if (Request.QueryString["type"] != null)
            {
                switch (Request.QueryString["type"])
                {
                    case "CheckMember":
                        //检查是否是此会员等级
                        CheckMember();
                        break;
                    case "CheckBidding":
                        CheckBidding();
                        break;
                }
                // Reached even for an unrecognised type value, in which case the reply is empty;
                // ending here keeps the normal page load below from running.
                Response.End();
            }
            if (!IsPostBack)
            {
                if (Request.QueryString["PID"] != null)
                {
                    //当前商品明细
                    NewProductDB newProductDB = new NewProductDB();
                    // int.Parse throws on a non-numeric PID, and the request then fails.
                    newProduct = newProductDB.GetNewProductDetails(int.Parse(Request.QueryString["PID"].ToString()));
                    // Worked example: Status 1, DateFrom tomorrow and DateTo next week gives state
                    // 0; the same product with DateFrom yesterday gives 1; Status 2, or any DateTo
                    // already past, gives 2 whatever DateFrom is.
                    if (newProduct.Status != 2 && newProduct.DateTo > DateTime.Now)
                    {
                        if (newProduct.DateFrom > DateTime.Now)
                        {
                            state = 0;
                        }
                        else
                        {
                            state = 1;
                        }
                    }
                    else
                    {
                        state = 2;
                    }
                }
                if (CurrentUser != null)
                {
                    //获取当前登陆用户详细信息
                    user = CurrentUser;
                }
            }
        }

        #region Web 窗体设计器生成的代码
        protected override void OnInit(EventArgs e)
        {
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
        #endregion

        /// <summary>
        /// 获取最高出价
        /// </summary>
        public decimal GetTopBidPrice()
        {
            NewBidDB newBid = new NewBidDB();
            // A top bid of 0.00 is taken to mean no bids yet, so the product's LowPrice field is
            // read and parsed instead; with no bids and LowPrice "100" the result is 100.
            decimal bidPrice = newBid.GetTopBidPrice(int.Parse(Request.QueryString["PID"].ToString()));
            if (bidPrice == 0.00M)
            {
                NewProductDB newProduct = new NewProductDB();
                bidPrice = decimal.Parse(newProduct.GetNewProductValues(int.Parse(Request.QueryString["PID"].ToString()), "LowPrice"));
            }
            return bidPrice;
        }

        /// <summary>
        /// 获取剩余时间
        /// </summary>
        public string GetRemainingTime(string time)
        {
            // Stays as the expired text unless some part of the remaining span is positive.
            string strTime = GetResourceString("ThisProductHasExpired");
            TimeSpan ts = DateTime.Parse(time) - DateTime.Now;
            // Tests the parts of the span, not its total. Once the end time has passed, every part
            // is zero or negative, so the expired text is kept. A span of under one minute, such
            // as 45 seconds, passes this test but returns an empty string, because seconds are
            // never appended.
            if (ts.Days > 0 || ts.Hours > 0 || ts.Minutes > 0 || ts.Seconds > 0)
            {
                strTime = "";
                // Example: 1 day 3 hours 20 minutes gives "1"+Day+"3"+Hours+"20"+Minutes. The
                // singular resource is used only for a count of exactly 1, and minutes use one
                // resource for every count.
                if (ts.Days > 0)
                {
                    if (ts.Days > 1)
                    {
                        strTime += ts.Days + GetResourceString("Days");
                    }
                    else
                    {
                        strTime += ts.Days + GetResourceString("Day");
                    }
                }
                if (ts.Hours > 0)
                {
                    if (ts.Hours > 1)
                    {
                        strTime += ts.Hours + GetResourceString("Hours");
                    }
                    else
                    {
                        strTime += ts.Hours + GetResourceString("Hour");
                    }
                }
                if (ts.Minutes > 0)
                {
                    strTime += ts.Minutes + GetResourceString("Minutes");
                }
            }
            return strTime;
        }

        /// <summary>
        /// 绑定可参与此次活动的会员等级
        /// </summary>
        public string BindMemberGroup(string memberGroups)
        {
            string groupNames = "";
            MemberGroupDB memberGroup = new MemberGroupDB();
            SqlDataReader reader = memberGroup.GetMemberGroups(memberGroups);
            while (reader.Read())
            {
                // Joins names from the second column (index 1) with commas and no leading comma;
                // groups A and B give "A,B", and no rows give "".
                groupNames += (groupNames == "" ? "" : ",") + reader.GetString(1);
            }
            reader.Close();
            return groupNames;
        }

        /// <summary>
        /// 检查是否为此会员等级
        /// </summary>
        private void CheckMember()
        {
            string result = "";
            if (CurrentUser != null)
            {
                string memberGroup = Request.QueryString["MemberGroup"];
                // Both the allowed group list and the member's GroupId pass through
                // Utils.LeeAddSign before the substring test. Reply "" means the member may take
                // part, "^2" means the wrong member group, and "^1" means not logged in.
                if (Utils.LeeAddSign(memberGroup).IndexOf(Utils.LeeAddSign(CurrentUser.GroupId.ToString())) > -1)
                {
                    result = "";
                }
                else
                {
                    //不是针对此会员等级
                    result = "^2";
                }
            }
            else
            {
                //会员还没登录
                result = "^1";
            }
            Response.Write(result);
            Response.End();
        }

        /// <summary>
        /// 绑定参与记录
        /// </summary>
        protected string BindRecord()
        {
            string html = "";
            // Any PID that fails Utils.request yields the no-records text without touching the
            // database.
            if (Utils.request(Request.QueryString["PID"]))
            {
                int productID = int.Parse(Request.QueryString["PID"]);
                NewBidDB newProduct = new NewBidDB();
                DataTable dt = newProduct.GetNewBid(productID);
                // When records exist, dgList is bound as a side effect and the method returns "".
                // Text is returned only when there is nothing to show.
                if (dt.Rows.Count > 0)
                {
                    dgList.DataSource = dt;
                    dgList.DataBind();
                }
                else
                {
                    html = "<b>暂时没有参与记录</b>";
                }
            }
            else
            {
                html = "<b>暂时没有参与记录</b>";
            }
            return html;
        }

        private void CheckBidding()
        {
            string strTemp = "0";
            // Range is the required step above the current top price. Example: top price 100 and
            // Range 5 give "1" for a bid of 105 and "0" for 104.99. Because GetTopBidPrice falls
            // back to LowPrice, the first bid must reach LowPrice plus Range.
            decimal intRange = decimal.Parse(new NewProductDB().GetNewProductValues(int.Parse(Request.QueryString["PID"].ToString()), "Range"));
            // The bid is read from the posted form field txtBidding, so the request must be a form
            // post that carries it.
            if (decimal.Parse(Request.Form["txtBidding"]) >= GetTopBidPrice() + intRange)
            {
                strTemp = "1";
            }
            // Does not end the response itself; Page_Load does that right after this returns.
            Response.Write(strTemp);
        }
    }
}
