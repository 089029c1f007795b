/*
 * Handles bidding on an auction item named by the PID query value. Page_Load sends a signed-out
 * visitor to login, loads the item and sets state to a bidProductStatus value for the markup to
 * show. btnSure_Click reads Status, DateFrom, DateTo and Range again from the database at submit
 * time, so any change made after the page was shown is honored. It then checks the form and stores
 * the bid through NewBidDB only if the bid reaches the current top bid plus the item's Range.
 * GetTopBidPrice and GetRemainingTime are public so the page markup can call them.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using MeltaRo.WebUI.Modules;
using MeltaRo.Common;
using MeltaRo.Entity;
using MeltaRo.Utility;



namespace MeltaRo.WebUI
{
    public class ChuJia : WebUIBase
    {
        protected MeltaRo.WebUI.Modules.Header Header1;
        protected MeltaRo.WebUI.Modules.LeftNavTop2Level LeftNavTop2Level1;
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.TextBox txtRAddress;
        protected System.Web.UI.WebControls.TextBox txtRName;
        protected System.Web.UI.WebControls.TextBox txtRPostalcode;
        protected System.Web.UI.WebControls.TextBox txtRTelephone;
        protected System.Web.UI.WebControls.TextBox txtBidding;
        protected System.Web.UI.WebControls.Button btnSure;
        protected MeltaRo.WebUI.Modules.Helper Helper1;
        protected MeltaRo.WebUI.Modules.Footer Footer1;
        /// <summary>
        /// Stays a blank MemberDetails until Page_Load copies CurrentUser into it on the first
        /// load.
        /// </summary>
        public MemberDetails user = new MemberDetails();
        public NewProductDetails newProduct = new NewProductDetails();
        /// <summary>
        /// Holds a bidProductStatus value cast to int; it is 0 until Page_Load sets it, and stays 0
        /// when no PID is given.
        /// </summary>
        public int state = 0;

        /// <summary>
        /// 页面加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, System.EventArgs e)
        {
            btnSure.Text = GetResourceString("Bidding");
            if (CurrentUser == null)
            {
                // Response.Redirect with one argument ends the response, so nothing below runs for
                // a signed-out visitor; the PID is carried back in the return URL.
                Response.Redirect("Login.aspx?ReturnUrl=/" + WebUIBase.ShopFolder + "ChuJia.aspx?PID=" + Request.QueryString["PID"]);
            }
            if (!IsPostBack)
            {
                if (Request.QueryString["PID"] != null)
                {
                    NewProductDB newProductDB = new NewProductDB();
                    this.newProduct = newProductDB.GetNewProductDetails(int.Parse(Request.QueryString["PID"].ToString()));
                    // Trace: a status other than Zhuizhong with DateTo still ahead gives Weikaishi
                    // if DateFrom is also ahead, otherwise Jinxingzhong. A Zhuizhong status or a
                    // DateTo already past gives Lvzhiyijie.
                    if (newProduct.Status != (int)NewProductStatus.Zhuizhong && newProduct.DateTo > DateTime.Now)
                    {
                        if (newProduct.DateFrom > DateTime.Now)
                        {
                            state = (int)bidProductStatus.Weikaishi;
                        }
                        else {
                            state = (int)bidProductStatus.Jinxingzhong;
                        }
                    }
                    else
                    {
                        state = (int)bidProductStatus.Lvzhiyijie;
                    }
                    
                }
                if (CurrentUser != null)
                {
                    this.user = CurrentUser;
                }
            }
        }

        /// <summary>
        /// 确定竞价
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnSure_Click(object sender, System.EventArgs e)
        {
            NewProductDB newProductDB = new NewProductDB();
            // Status is fetched as text and compared with the Zhuizhong enum value turned into a
            // string.
            if (newProductDB.GetNewProductValues(int.Parse(Request.QueryString["PID"].ToString()), "Status") == ((int)NewProductStatus.Zhuizhong).ToString())
            {
                Response.Write(Utils.ShowMsg(GetResourceString("ThisInformationHasEnded")));
                Response.Write(Utils.Redirect("/" + WebUIBase.ShopFolder + "PMProducts.aspx"));
            }            
            else
            {
                // Bids are taken only strictly between DateFrom and DateTo, each read again and
                // parsed with DateTime.Parse; outside that window the visitor goes back to the
                // item list.
                if (DateTime.Now < DateTime.Parse(newProductDB.GetNewProductValues(int.Parse(Request.QueryString["PID"].ToString()), "DateTo")) && DateTime.Now > DateTime.Parse(newProductDB.GetNewProductValues(int.Parse(Request.QueryString["PID"].ToString()), "DateFrom")))
                {
                    // All five fields must be non-blank after trimming; otherwise the page reloads
                    // with the same PID.
                    if (txtRAddress.Text.Trim() == "" || txtRPostalcode.Text.Trim() == "" || txtRName.Text.Trim() == "" || txtRTelephone.Text.Trim() == "" || txtBidding.Text.Trim() == "")
                    {
                        Response.Write(Utils.ShowMsg(GetResourceString("CheckOut_Alert1")));
                        Response.Write(Utils.Redirect("/" + WebUIBase.ShopFolder + "ChuJia.aspx?PID=" + Request.QueryString["PID"]));
                        
                        
                        
                    }
                    else
                    {
                        // Any exception in this block lands in the catch below and shows the
                        // fill-in-price message. That includes failures parsing the bid, reading
                        // Range or storing the bid.
                        try
                        {
                            // Example: a top bid of 100 and a Range of 5 give a minimum of 105, so
                            // a bid of 105 passes and 104.99 gets the increase-too-small message.
                            if (decimal.Parse(txtBidding.Text.Trim()) >= GetTopBidPrice() + decimal.Parse(newProductDB.GetNewProductValues(int.Parse(Request.QueryString["PID"].ToString()), "Range")))
                            {
                                NewBidDB newBidDB = new NewBidDB();

                                // AddNewBid's return counts as success only when it is above 0;
                                // the two zeros and the current time are passed as they stand.
                                int i = newBidDB.AddNewBid(int.Parse(Request.QueryString["PID"].ToString()),
                                    txtRAddress.Text.Trim(), txtRPostalcode.Text.Trim(), txtRName.Text.Trim(), txtRTelephone.Text.Trim(),
                                    decimal.Parse(txtBidding.Text.Trim()), CurrentUser.MemberID, CurrentUser.Name,
                                    0, 0, DateTime.Now);
                                if (i > 0)
                                {
                                    Response.Write(Utils.ShowMsg(GetResourceString("MsgYourRequestHasBeenCompleted")));
                                }
                                
                                // The redirect to the item list runs whether or not the insert
                                // reported success.
                                Response.Write(Utils.Redirect("/" + WebUIBase.ShopFolder + "PMProducts.aspx"));
                            }
                            else
                            {
                                Response.Write(Utils.ShowMsg(GetResourceString("TheRateOfIncreaseNotEnough")));
                                Response.Write(Utils.Redirect("/" + WebUIBase.ShopFolder + "ChuJia.aspx?PID=" + Request.QueryString["PID"]));
                                
                            }
                        }
                        catch
                        {
                            Response.Write(Utils.ShowMsg(GetResourceString("PleaseFillInThePrice")));
                            Response.Write(Utils.Redirect("/" + WebUIBase.ShopFolder + "ChuJia.aspx?PID=" + Request.QueryString["PID"]));
                            
                        }
                    }
                }
                else
                {
                    Response.Write(Utils.ShowMsg("此拍卖商品不在有效时间范围内！"));
                    Response.Write(Utils.Redirect("/" + WebUIBase.ShopFolder + "PMProducts.aspx"));
                    
                }
            }
        }

        /// <summary>
        /// 取得目前最高出价
        /// </summary>
        /// <returns></returns>
        public decimal GetTopBidPrice()
        {
            try
            {
                // A stored top of exactly 0 counts as no bids yet, and the item's LowPrice is used
                // instead, so the first bid is measured against the starting price. Exceptions
                // from parsing PID or the stored values are rethrown to the caller.
                NewBidDB newBidDB = new NewBidDB();
                decimal top = newBidDB.GetTopBidPrice(int.Parse(Request.QueryString["PID"].ToString()));
                if (top == 0.00M)
                {
                    NewProductDB newProductDB = new NewProductDB();
                    top = decimal.Parse(newProductDB.GetNewProductValues(int.Parse(Request.QueryString["PID"].ToString()), "LowPrice"));
                }
                return top;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Turns the time left until the given moment into text made of numbers followed by
        /// resource unit words, or returns the expired message. Example: 1 day, 2 hours and 5
        /// minutes ahead gives "1" + Day + "2" + Hours + "5" + Minutes. With only 45 seconds ahead
        /// the check passes but nothing is appended, so an empty string is returned.
        /// </summary>
        public string GetRemainingTime(string time)
        {
            string returnstring = GetResourceString("ThisProductHasExpired");
            DateTime now = DateTime.Parse(time);
            DateTime nows = DateTime.Now;
            TimeSpan remaining = now - nows;
            // Once the moment has passed, every component is zero or negative, so the expired text
            // is kept.
            if ((((remaining.Days > 0) || (remaining.Hours > 0)) || (remaining.Minutes > 0)) || (remaining.Seconds > 0))
            {
                returnstring = "";
                if (remaining.Days > 0)
                {
                    // Days and hours choose a singular or plural resource key; minutes always use
                    // the plural key.
                    if (remaining.Days > 1)
                    {
                        returnstring = returnstring + remaining.Days.ToString() + GetResourceString("Days");
                    }
                    else
                    {
                        returnstring = returnstring + remaining.Days.ToString() + GetResourceString("Day");
                    }
                }
                if (remaining.Hours > 0)
                {
                    if (remaining.Hours > 1)
                    {
                        returnstring = returnstring + remaining.Hours.ToString() + GetResourceString("Hours");
                    }
                    else
                    {
                        returnstring = returnstring + remaining.Hours.ToString() + GetResourceString("Hour");
                    }
                }
                if (remaining.Minutes > 0)
                {
                    returnstring = returnstring + remaining.Minutes.ToString() + GetResourceString("Minutes");
                }

            }
            return returnstring;
        }
        
    }
}
