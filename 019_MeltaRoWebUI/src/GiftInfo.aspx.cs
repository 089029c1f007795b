/*
 * Gift-exchange checkout page. `Session["Gift"]` holds a comma-separated list of chosen gift IDs.
 * `Page_Load` appends the `gid` query value on each first load, binds `dlGift` to those gifts and
 * refills the receiver fields from the query string. `GetTotal` sums the gifts' Integral column.
 * `btnSave_Click` checks the member's score against that total, records a gift order plus one item
 * per gift, deducts the score, logs the deduction and clears the selection.
 */
namespace MeltaRo.WebUI
{
    using System;
    using System.Data;
#pragma warning disable 0168
#pragma warning restore 0168
#pragma warning disable 0168
using System.Web;
#pragma warning restore 0168
#pragma warning disable 0168
using System.Web.SessionState;
#pragma warning restore 0168
using System.Web.UI;
#pragma warning disable 0168
using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
#pragma warning restore 0168
#pragma warning disable 0168
    using MeltaRo.Common;
    using MeltaRo.Utility;
#pragma warning restore 0168

    public class GiftInfo : WebUIBase
    {
        protected Button btnSave;
        protected DataList dlGift;
        protected HtmlForm Form1;
        private GiftDB giftDB = new GiftDB();
        private MemberDB memberDB = new MemberDB();
        protected TextBox txtReceiverAddress;
        protected TextBox txtReceiverName;
        protected TextBox txtReceiverPhone;
        protected TextBox txtReceiverPostalcode;

        protected void btnSave_Click(object sender, EventArgs e)
        {
            // The receiver fields are packed into a query string so the validation redirect below
            // can bring the typed values back through `Page_Load`.
            string receiverQuery = "ReceiverName=" + this.txtReceiverName.Text + "&ReceiverPhone=" + this.txtReceiverPhone.Text + "&ReceiverAddress=" + this.txtReceiverAddress.Text + "&ReceiverPostalcode=" + this.txtReceiverPostalcode.Text;
            if (this.CurrentUser == null)
            {
                // The final target is
                // `/<ShopFolder>Login.aspx?ReturnUrl=/<ShopFolder>GiftInfo.aspx?GID=<gid>`, so
                // login returns to this page with the same gift.
                string url = "Login.aspx?ReturnUrl=/" + MeltaRo.WebUI.WebUIBase.ShopFolder + "GiftInfo.aspx?GID=" + base.Request.QueryString["GID"];
                base.Response.Redirect("/" + MeltaRo.WebUI.WebUIBase.ShopFolder + url);
            }
            else
            {
                // `GetTotal` returns "0" when nothing is selected or the list is empty, which
                // routes to the "choose a gift first" message.
                if (this.GetTotal() != "0")
                {
                    // `Session["CurrentUser"]` is reloaded from the database before the score is
                    // compared with the total.
                    this.Session["CurrentUser"] = this.memberDB.GetMemberDetails(this.CurrentUser.MemberID);
                    if (this.CurrentUser.Score < int.Parse(this.GetTotal()))
                    {
                        base.Response.Write(Utils.ShowMsg("您的积分不够"));
                        base.Response.Write(Utils.Redirect("/" + MeltaRo.WebUI.WebUIBase.ShopFolder + "Gifts.aspx"));
                    }
                    else if ((((this.txtReceiverAddress.Text.Trim() == "") || (this.txtReceiverName.Text.Trim() == "")) || (this.txtReceiverPhone.Text.Trim() == "")) || (this.txtReceiverPostalcode.Text.Trim() == ""))
                    {
                        base.Response.Write(Utils.ShowMsg("请填完整信息"));
                        base.Response.Write(Utils.Redirect("/" + MeltaRo.WebUI.WebUIBase.ShopFolder + "GiftInfo.aspx?" + receiverQuery));
                    }
                    else
                    {
                        string giftIDs = "";
                        // Gift IDs come from the `txtID` box in each `DataList` row, joined with
                        // trailing commas; e.g. rows 3 and 5 give "3,5," before the next line
                        // trims it.
                        for (int i = 0; i < this.dlGift.Items.Count; i++)
                        {
                            TextBox box = (TextBox) this.dlGift.Items[i].FindControl("txtID");
                            giftIDs = giftIDs + box.Text + ",";
                        }
                        // This `Remove` needs at least one character; it is reached only when
                        // `GetTotal` was non-zero, which requires `dlGift` to have items.
                        giftIDs = giftIDs.Remove(giftIDs.Length - 1, 1);
                        int integration = int.Parse(this.GetTotal());
                        GiftOrderDB giftOrderDB = new GiftOrderDB();
                        int giftOrderID = giftOrderDB.AddGiftOrder(this.CurrentUser.MemberID, DateTime.Now, this.txtReceiverName.Text, this.txtReceiverPhone.Text, "", this.txtReceiverAddress.Text, this.txtReceiverPostalcode.Text, integration, giftIDs, "exchange");
                        // Order items are built from the gifts in `Session["Gift"]`, passing row
                        // columns 0, 1 and 6 for each gift.
                        DataTable table = GiftDB.GetDSGifts(this.Session["Gift"].ToString()).Tables[0];
                        for (int j = 0; j < table.Rows.Count; j++)
                        {
                            giftOrderDB.AddGiftOrderItem(giftOrderID, int.Parse(table.Rows[j][0].ToString()), table.Rows[j][1].ToString(), int.Parse(table.Rows[j][6].ToString()));
                        }
                        base.Response.Write(Utils.ShowMsg("提交成功"));
                        // The selection is cleared once the order and items are written, so a
                        // reload does not resubmit the same gifts.
                        this.Session["Gift"] = "";
                        // Passing the negative total deducts it; e.g. a total of 350 lowers the
                        // score by 350.
                        this.memberDB.UpdateMemberScore(this.CurrentUser.MemberID, -integration);
                        new ScoreLogDB().AddScoreLog(this.CurrentUser.MemberID, integration, "积分换礼消费积分", this.CurrentUser.Name, false, DateTime.Now);
                        // Refreshed again after the deduction so the session holds the lowered
                        // score.
                        this.Session["CurrentUser"] = this.memberDB.GetMemberDetails(this.CurrentUser.MemberID);
                        base.Response.Write(Utils.Redirect("/" + MeltaRo.WebUI.WebUIBase.ShopFolder + "Gifts.aspx"));
                    }
                }
                else
                {
                    base.Response.Write(Utils.ShowMsg("请先选择礼品"));
                    base.Response.Write(Utils.Redirect("/" + MeltaRo.WebUI.WebUIBase.ShopFolder + "Gifts.aspx"));
                }
            }
        }

        /// <summary>
        /// Returns "0" for a visitor who is not logged in.
        /// </summary>
        public string GetMemberScore()
        {
            if (this.CurrentUser != null)
            {
                return this.CurrentUser.Score.ToString();
            }
            return "0";
        }

        /// <summary>
        /// Sums Integral over the gifts in `Session["Gift"]`, but only when `dlGift` is already
        /// bound with items. For example, gifts worth 100 and 250 return "350". Every call queries
        /// `GiftDB` again.
        /// </summary>
        public string GetTotal()
        {
            int total = 0;
            if ((this.dlGift.Items.Count > 0) && (this.Session["Gift"] != null) && (this.Session["Gift"].ToString() != ""))
            {
                DataTable table = GiftDB.GetDSGifts(this.Session["Gift"].ToString()).Tables[0];
                for (int i = 0; i < table.Rows.Count; i++)
                {
                    total += int.Parse(table.Rows[i]["Integral"].ToString());
                }
            }
            return total.ToString();
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // The full request URL is checked by `HaveGiftApply`; on false the page only writes a
            // script redirect to the index page.
            if (!base.HaveGiftApply(base.Request.Url.ToString()))
            {
                string url = "/" + MeltaRo.WebUI.WebUIBase.ShopFolder + "index." + config.html;
                base.Response.Write(Utils.Redirect(url));
            }
            else if (!base.IsPostBack)
            {
                if (this.CurrentUser != null)
                {
                    this.Session["CurrentUser"] = this.memberDB.GetMemberDetails(this.CurrentUser.MemberID);
                    // `QueryString` lookups are case-insensitive, so the `GID` used in the login
                    // return URL also lands here. On each first load the value is appended to the
                    // list, e.g. "3,5" plus gid=7 becomes "3,5,7".
                    if (base.Request.QueryString["gid"] != null)
                    {
                        if (this.Session["Gift"] != null)
                        {
                            if (this.Session["Gift"].ToString() != "")
                            {
                                this.Session["Gift"] = this.Session["Gift"].ToString() + "," + base.Request.QueryString["gid"];
                            }
                            else
                            {
                                this.Session["Gift"] = base.Request.QueryString["gid"];
                            }
                        }
                        else
                        {
                            this.Session["Gift"] = base.Request.QueryString["gid"];
                        }
                    }
                    // Binding happens only for a non-empty selection; the Receiver* query values
                    // exist only when `btnSave_Click` bounced back for missing fields.
                    if ((this.Session["Gift"] != null) && (this.Session["Gift"].ToString() != ""))
                    {
                        this.dlGift.DataSource = GiftDB.GetDSGifts(this.Session["Gift"].ToString());
                        this.dlGift.DataBind();                        
                        if (base.Request.QueryString["ReceiverName"] != null)
                        {
                            this.txtReceiverName.Text = base.Request.QueryString["ReceiverName"];
                        }
                        if (base.Request.QueryString["ReceiverPhone"] != null)
                        {
                            this.txtReceiverPhone.Text = base.Request.QueryString["ReceiverPhone"];
                        }
                        if (base.Request.QueryString["ReceiverAddress"] != null)
                        {
                            this.txtReceiverAddress.Text = base.Request.QueryString["ReceiverAddress"];
                        }
                        if (base.Request.QueryString["ReceiverPostalcode"] != null)
                        {
                            this.txtReceiverPostalcode.Text = base.Request.QueryString["ReceiverPostalcode"];
                        }
                    }
                }
                else
                {
                    base.Response.Write(Utils.ShowMsg("请先登录!"));
                    string url = "Login.aspx?ReturnUrl=/" + MeltaRo.WebUI.WebUIBase.ShopFolder + "GiftInfo.aspx?GID=" + base.Request.QueryString["GID"];
                    base.Response.Redirect("/" + MeltaRo.WebUI.WebUIBase.ShopFolder + url);
                }
            }
        }
    }
}
