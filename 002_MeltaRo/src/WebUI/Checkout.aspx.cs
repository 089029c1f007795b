/*
 * Runs a shop checkout page. On the first load it fills the buyer fields from the member's last
 * address and lists the cart, the top-level shipping areas, the payment methods and the coupons
 * that qualify. It also shows or hides the delivery-time tables based on the config Settings
 * string. On submit, btnSave_Click checks the receiver fields and delivery time, then takes the
 * receiver address from a posted saved-address id or from the typed fields. It prices the order
 * from the coupon- and group-discounted items, the area's shipping expression, an agent discount
 * and free-shipping rules, then creates the order and redirects. Page_Load must run before the
 * click handler because it loads `member` and `config`, which the handler reads.
 */
namespace MeltaRo.WebUI
{
    using Discuz.Common;
    using System;
    using System.Configuration;
    using System.Data.SqlClient;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using MeltaRo.Utility;

    public class Checkout : Page
    {
        /// <summary>
        /// Used only after an order is created, to count and queue the order message built from
        /// config.PhoneMessage.
        /// </summary>
        private MeltaRo.Message.Message messageServer = new MeltaRo.Message.Message();
        /// <summary>
        /// Replaced by ConfigDB.GetSystemConfig in every Page_Load, including postbacks, so the
        /// click handler sees the stored ShopStop, Settings, MarkUnit and PhoneMessage values.
        /// </summary>
        public MeltaRo.Utility.ConfigDetails config = new MeltaRo.Utility.ConfigDetails();
        public MeltaRo.Utility.TemplateSettings settings = new MeltaRo.Utility.TemplateSettings();
        /// <summary>
        /// Reloaded from memberDB in every Page_Load; its AdvancePayment balance and GroupId drive
        /// the advance-payment check and the coupon/group discount rules.
        /// </summary>
        public MeltaRo.Utility.MemberDetails member = new MeltaRo.Utility.MemberDetails();
        private MemberDB memberDB = new MemberDB();
        protected DropDownList ddlTopAreas;
        protected DropDownList ddlSubAreas;
        protected Button btnSave;
        protected CheckBox cbxSame;
        protected TextBox txtRAddress;
        protected TextBox txtRName;
        protected TextBox txtREmail;
        protected TextBox txtRPhone;
        protected TextBox txtRPostalcode;
        protected TextBox txtBAddress;
        protected TextBox txtBName;
        protected TextBox txtBEmail;
        protected TextBox txtRMobile;
        protected TextBox txtBPhone;
        protected TextBox txtBPostalcode;
        protected Repeater rptShoppingCart;
        protected RadioButtonList rblShipping;
        protected RadioButtonList rblCoupon;
        protected RadioButtonList rblPayment;
        protected TextBox txtRemark;
        protected TextBox txt_Date;
        /// <summary>
        /// TABLE1 holds the delivery date and TABLE2 the hour range. Their visibility is set only
        /// on the first load from Settings field 4, and btnSave_Click uses it to decide which
        /// delivery-time text to build.
        /// </summary>
        protected HtmlTable TABLE1;
        protected DropDownList ddlHours1;
        protected HtmlTable TABLE2;
        protected DropDownList ddlHours;
        protected Repeater rptSpecialProducts;
        protected CheckBox cbPayment;

        /// <summary>
        /// Validates input, resolves the receiver and area, prices the order, creates it and
        /// redirects. Every failed check writes a script message and ends the handler, either
        /// through an early return or by falling out of the nested else chain.
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            string str2;
            // When the shop is stopped, the stop message is shown and the browser is sent to the
            // shop home, which is the static index.html when config.html is non-empty and
            // default.aspx otherwise.
            if (this.config.ShopStop)
            {
                base.Response.Write(WebUtils.ShowMsg(this.config.ShopStopWords));
                str2 = "/" + ConfigurationSettings.AppSettings["ShopFolder"] + "default.aspx";
                if (this.config.html != "")
                {
                    str2 = "/" + ConfigurationSettings.AppSettings["ShopFolder"] + "index.html";
                }
                base.Response.Write(WebUtils.Redirect(str2));
                return;
            }
            // A posted "said" field that is empty means a new receiver address was typed, so only
            // then are address, name, email and phone required; a null "said" (no picker posted)
            // or a saved-address id skips these checks.
            if (((base.Request.Form["said"] != null) && (base.Request.Form["said"] == "")) && (this.txtRAddress.Text == ""))
            {
                base.Response.Write(WebUtils.ShowMsg(this.GetResourceString("CheckOut_Alert1")));
            }
            else
            {
                if (((base.Request.Form["said"] != null) && (base.Request.Form["said"] == "")) && (this.txtRName.Text == ""))
                {
                    base.Response.Write(WebUtils.ShowMsg(this.GetResourceString("CheckOut_Alert1")));
                }
                else
                {
                    if (((base.Request.Form["said"] != null) && (base.Request.Form["said"] == "")) && (this.txtREmail.Text == ""))
                    {
                        base.Response.Write(WebUtils.ShowMsg(this.GetResourceString("CheckOut_Alert1")));
                    }
                    else
                    {
                        if (((base.Request.Form["said"] != null) && (base.Request.Form["said"] == "")) && (this.txtRPhone.Text == ""))
                        {
                            base.Response.Write(WebUtils.ShowMsg(this.GetResourceString("CheckOut_Alert1")));
                        }
                        else
                        {
                            // Holds the delivery-time text stored with the order: empty when
                            // TABLE1 is hidden, the date alone when only TABLE1 shows, and
                            // "date,From…To…" when both tables show.
                            string str = "";
                            if (!this.TABLE1.Visible)
                            {
                                str = "";
                            }
                            if (this.TABLE1.Visible && !this.TABLE2.Visible)
                            {
                                str = this.txt_Date.Text.ToString();
                            }
                            // Any parse failure of the date plus hour text, or a missing selected
                            // item, lands in the catch and is reported with the same alert as a
                            // missing field.
                            try
                            {
                                if (this.TABLE2.Visible)
                                {
                                    // An hour value of "24" in either list is rejected before any
                                    // date parsing.
                                    if ((this.ddlHours.SelectedValue == "24") || (this.ddlHours1.SelectedValue == "24"))
                                    {
                                        base.Response.Write(WebUtils.ShowMsg(this.GetResourceString("CheckOut_Alert7")));
                                        return;
                                    }
                                    // The start is the date text joined with the start hour's
                                    // text; it must not be earlier than the server's current time.
                                    if (DateTime.Parse(this.txt_Date.Text.Trim() + " " + this.ddlHours.SelectedItem.Text) < DateTime.Now)
                                    {
                                        base.Response.Write(WebUtils.ShowMsg(this.GetResourceString("CheckOut_Alert6")));
                                        return;
                                    }
                                    // The end hour must be at least one hour after the start: if
                                    // the items parse as 9:00 and 9:30 the order is rejected,
                                    // while 9:00 and 10:00 passes.
                                    if (DateTime.Parse(this.txt_Date.Text.Trim() + " " + this.ddlHours.SelectedItem.Text).AddHours(1.0) > DateTime.Parse(this.txt_Date.Text.Trim() + " " + this.ddlHours1.SelectedItem.Text))
                                    {
                                        base.Response.Write(WebUtils.ShowMsg(this.GetResourceString("CheckOut_Alert6")));
                                        return;
                                    }
                                }
                                if (this.TABLE1.Visible && this.TABLE2.Visible)
                                {
                                    str = this.txt_Date.Text.Trim() + "," + this.GetResourceString("CheckOut_From") + this.ddlHours.SelectedItem.Text + this.GetResourceString("CheckOut_To") + this.ddlHours1.SelectedItem.Text;
                                }
                            }
                            catch
                            {
                                base.Response.Write(WebUtils.ShowMsg(this.GetResourceString("CheckOut_Alert1")));
                                return;
                            }
                            // Checked after the delivery-time validation, so an empty cart is only
                            // reported once the time fields pass.
                            ShoppingCartDB db = new ShoppingCartDB();
                            string cartID = db.GetShoppingCartId();
                            if (db.GetItemCount(cartID) == 0)
                            {
                                base.Response.Write(WebUtils.ShowMsg(this.GetResourceString("CheckOut_Alert5")));
                            }

                            else if (base.Request.Form["rblShipping"] == null)
                            {
                                base.Response.Write(WebUtils.ShowMsg(this.GetResourceString("CheckOut_Alert2")));
                            }
                            else if (base.Request.Form["rblPayment"] == null)
                            {
                                base.Response.Write(WebUtils.ShowMsg(this.GetResourceString("CheckOut_Alert3")));
                            }
                            else
                            {
                                // areaID starts as the posted top area and may later become the
                                // sub area, to select the shipping price expression; num4 keeps
                                // the top area and is used only for the receiver area code.
                                int areaID = int.Parse(base.Request.Form["ddlTopAreas"]);
                                int num4 = int.Parse(base.Request.Form["ddlTopAreas"]);
                                string receiverAddress = "";
                                string receiverName = "";
                                string email = "";
                                string mobile = "";
                                string zip = "";
                                string addressID = "";
                                // With no "said" field posted, neither branch runs: the receiver
                                // fields stay empty, addressID stays empty and both area ids stay
                                // at the posted top area.
                                if (base.Request.Form["said"] != null)
                                {
                                    ReceiverAddressDB db2 = new ReceiverAddressDB();
                                    if (base.Request.Form["said"] == "")
                                    {
                                        // Builds the "sub,third," part of the address, leaving a
                                        // segment empty when its id is 0. For example, top "A",
                                        // sub 0 and third 5 named "C" give "A,,C,detail". This
                                        // four-segment shape is what GetAddress later splits.
                                        string str10 = int.Parse(base.Request.Form["ddlSubAreas"]) > 0 ? (new ShippingAreaDB().GetShippingAreaName(int.Parse(base.Request.Form["ddlSubAreas"])) + ",") : ",";
                                        str10 += int.Parse(base.Request.Form["ddlThirdAreas"]) > 0 ? (new ShippingAreaDB().GetShippingAreaName(int.Parse(base.Request.Form["ddlThirdAreas"])) + ",") : ",";
                                        receiverAddress = this.ddlTopAreas.SelectedItem.Text + "," + str10 + this.txtRAddress.Text.Trim();
                                        receiverName = this.txtRName.Text.Trim();
                                        email = this.txtREmail.Text.Trim();
                                        // Mobile and phone are stored together as "mobile,phone".
                                        mobile = this.txtRMobile.Text.Trim() + "," + this.txtRPhone.Text.Trim();
                                        zip = this.txtRPostalcode.Text.Trim();
                                        // Records the area as "topId,subId", for example "3,12" or
                                        // "3,0". The saved-address branch and the free-shipping
                                        // rule split this string on the comma.
                                        addressID = this.ddlTopAreas.SelectedValue + "," + base.Request.Form["ddlSubAreas"];
                                        // Only a signed-in, non-anonymous member gets the newly
                                        // typed address saved to the address book.
                                        if (WebUtils.CurrentUser.Name != "anonymous")
                                        {
                                            db2.AddReceiverAddress(receiverName, receiverAddress, zip, this.txtRPhone.Text.Trim(), this.txtRMobile.Text.Trim(), WebUtils.CurrentUser.MemberID, addressID);
                                        }
                                        // A chosen sub area overrides the top area for the
                                        // shipping price lookup.
                                        if (int.Parse(base.Request.Form["ddlSubAreas"]) > 0)
                                        {
                                            areaID = int.Parse(base.Request.Form["ddlSubAreas"]);
                                        }
                                    }
                                    else
                                    {
                                        ReceiverAddressDetails details = new ReceiverAddressDetails();
                                        // The posted id must belong to the current member's
                                        // address list before its details are read; otherwise the
                                        // handler stops with the generic alert.
                                        int receiverAddressID = int.Parse(base.Request.Form["said"]);
                                        if (!this.IsMemberReceiverAddress(db2, receiverAddressID))
                                        {
                                            base.Response.Write(WebUtils.ShowMsg(this.GetResourceString("CheckOut_Alert1")));
                                            return;
                                        }
                                        details = db2.GetReceiverAddressDetails(receiverAddressID);
                                        receiverAddress = details.ReceiverAddress;
                                        receiverName = details.ReceiverName;
                                        mobile = details.ReceiverMobile + "," + details.ReceiverPhone;
                                        zip = details.ReceiverZip;
                                        addressID = details.AddressID;
                                        // A stored "3,12" gives areaID 12 and num4 3, and "3,0"
                                        // gives areaID 3 and num4 3; an addressID without a comma
                                        // leaves both ids at the posted top area.
                                        if (addressID.Split(new char[] { ',' }).Length > 1)
                                        {
                                            if (addressID.Split(new char[] { ',' })[1] != "0")
                                            {
                                                areaID = int.Parse(addressID.Split(new char[] { ',' })[1]);
                                            }
                                            else
                                            {
                                                areaID = int.Parse(addressID.Split(new char[] { ',' })[0]);
                                            }
                                            num4 = int.Parse(addressID.Split(new char[] { ',' })[0]);
                                        }
                                    }
                                }
                                // Buyer fields are taken as entered in the form.
                                string addressStr = this.txtBAddress.Text.Trim();
                                string buyerName = this.txtBName.Text.Trim();
                                string buyerEmail = this.txtBEmail.Text.Trim();
                                string buyerPhone = this.txtBPhone.Text.Trim();
                                string buyerPostalcode = this.txtBPostalcode.Text.Trim();
                                int shippingID = int.Parse(base.Request.Form["rblShipping"]);
                                // The shipping cost comes back as text from the area/method
                                // expression and is parsed here, so a non-numeric result throws.
                                decimal shippingprice = decimal.Parse(this.GetShippingPrice(shippingID, areaID));
                                // Value "0" is the advance-payment item that BindPayment always
                                // adds first; any other value is a public payment method id.
                                int payment_id = int.Parse(this.rblPayment.SelectedValue);
                                string remark = this.txtRemark.Text.Trim();


                                ShoppingCartDB db3 = new ShoppingCartDB();
                                string str16 = db3.GetShoppingCartId();
                                decimal customItemTotalPrice = this.GetCustomItemTotal();
                                // Reflects the coupon selected in rblCoupon and the member group
                                // discount; see GetDiscountTotal. This value is the base for the
                                // agent discount, free shipping and the grand total.
                                decimal discountTotalPrice = this.GetDiscountTotal();
                                string agentnumber = "";
                                int isAgent = 0;
                                string discription = "";
                                // The agent rules apply only when WebUtils.Agent accepts the
                                // request URL. An anonymous user's agent number comes from the
                                // "code" cookie; a member's comes from their own Code, falling
                                // back to that cookie when Code is empty.
                                if (WebUtils.Agent(base.Request.Url.ToString()))
                                {
                                    if (WebUtils.CurrentUser.Name == "anonymous")
                                    {
                                        HttpCookie cookie = base.Request.Cookies["code"];
                                        if (cookie != null)
                                        {
                                            agentnumber = cookie.Value;
                                        }
                                    }
                                    else
                                    {
                                        agentnumber = WebUtils.CurrentUser.Code;
                                        if (agentnumber == "")
                                        {
                                            HttpCookie cookie2 = base.Request.Cookies["code"];
                                            if (cookie2 != null)
                                            {
                                                agentnumber = cookie2.Value;
                                            }
                                        }
                                    }
                                    AgentDB db4 = new AgentDB();
                                    AgentDiscountDB db5 = new AgentDiscountDB();
                                    // The agent percentage applies only when the discounted total
                                    // exceeds AgentLower and the agent number is known to AgentDB.
                                    // For example, a total of 200 with AgentLower 100 and AgentDis
                                    // 90 becomes 180 and isAgent is 1. An unknown number is
                                    // cleared so it is not stored.
                                    if ((discountTotalPrice > decimal.Parse(db5.GetAgentDiscountVulues(1, "AgentLower"))) && (agentnumber != ""))
                                    {
                                        if (db4.GetAgentNoCount(agentnumber) > 0)
                                        {
                                            discountTotalPrice = (discountTotalPrice * decimal.Parse(db5.GetAgentDiscountVulues(1, "AgentDis"))) / 100.0M;
                                            isAgent = 1;
                                        }
                                        else
                                        {
                                            agentnumber = "";
                                        }
                                    }
                                    // The description is built from the AgentLower and AgentDis
                                    // values whenever the agent rules apply, whether or not the
                                    // discount was granted.
                                    discription = this.GetResourceString("IFF1") + db5.GetAgentDiscountVulues(1, "AgentLower") + this.GetResourceString("Yuan") + "," + db5.GetAgentDiscountVulues(1, "AgentDis")+this.GetResourceString("IFF2");
                                }
                                ShippingAreaDB db6 = new ShippingAreaDB();
                                ShippingFreeDB db7 = new ShippingFreeDB();
                                ShippingFreeDetails details2 = new ShippingFreeDetails();
                                // Free-shipping rule record 1 picks the mode. FreeType 0 gives
                                // none. FreeType 1 uses one global LeastMoney threshold. Any other
                                // value uses the receiver area's own threshold, and only when
                                // addressID is set.
                                details2 = db7.GetShippingFreeDetails(1);
                                int isFreeship = 0;
                                if (details2.FreeType == 0)
                                {
                                }
                                else if (details2.FreeType == 1)
                                {
                                    // Compared with the discounted item total, not the grand
                                    // total. For example, LeastMoney 99 and a total of 120 zero
                                    // the shipping and set isFreeship.
                                    if (discountTotalPrice >= details2.LeastMoney)
                                    {
                                        shippingprice = 0M;
                                        isFreeship = 1;
                                    }
                                }
                                else if (addressID != "")
                                {
                                    // The sub area's threshold is used unless the sub id is "0",
                                    // in which case the top area's threshold is used.
                                    string str18 = addressID.Split(new char[] { ',' })[0];
                                    string str19 = addressID.Split(new char[] { ',' })[1];
                                    if (str19 != "0")
                                    {
                                        if (discountTotalPrice >= db6.GetShippingAreaLeast(int.Parse(str19)))
                                        {
                                            shippingprice = 0M;
                                            isFreeship = 1;
                                        }
                                    }
                                    else if (discountTotalPrice >= db6.GetShippingAreaLeast(int.Parse(str18)))
                                    {
                                        shippingprice = 0M;
                                        isFreeship = 1;
                                    }
                                }
                                // Grand total = shipping + discounted items + custom items. For
                                // example, 10 + 180 + 5 gives 195.
                                decimal num8 = (shippingprice + discountTotalPrice) + customItemTotalPrice;
                                decimal payment = 0M;
                                // For advance payment the member's balance must cover the whole
                                // total; otherwise the user is sent back to Checkout.aspx and no
                                // order is created. payment stays 0 for every other method.
                                if (payment_id == 0)
                                {
                                    if (this.member.AdvancePayment < num8)
                                    {
                                        base.Response.Write(WebUtils.ShowMsg(this.GetResourceString("AdvanceBalanceNotEnough")));
                                        base.Response.Write(WebUtils.Redirect("/" + ConfigurationSettings.AppSettings["ShopFolder"] + "Checkout.aspx"));
                                        return;
                                    }
                                    payment = num8;
                                }
                                // When a real coupon is chosen (list not empty and value not "0"),
                                // its use time is stamped now. The list value is a coupon-member
                                // id, which is mapped to the CouponID first.
                                if ((this.rblCoupon.Items.Count != 0) && (this.rblCoupon.SelectedValue != "0"))
                                {
                                    CouponDB db8 = new CouponDB();
                                    db8.UpdateUsetime(int.Parse(db8.GetCouponMemberValues(int.Parse(this.rblCoupon.SelectedValue), "CouponID")), DateTime.Now, WebUtils.CurrentUser.MemberID);
                                }
                                decimal totalWeight = db3.GetTotalWeight(str16);
                                int totalQuantity = db3.GetTotalQuantity(str16);
                                // The score is computed from the cart using config.MarkUnit.
                                int num12 = db3.GetCartScore(str16, this.config.MarkUnit);

                                // The receiver area code always comes from the top area (num4),
                                // never from the sub area.
                                ShippingAreaDetails details3 = db6.GetShippingAreaDetails(num4);
                                string receiverArea = details3.Code;
                                OrderDB db9 = new OrderDB();
                                // Returns the new order id; a value of 0 or below is treated as
                                // failure. The argument in the status-like position is 2 for
                                // advance payment and 0 otherwise.
                                int num13 = db9.AddOrder(WebUtils.CurrentUser.MemberID, str16, DateTime.Now, str, buyerName, buyerPhone, buyerEmail, addressStr, buyerPostalcode, receiverName, mobile, email, receiverAddress, zip, remark, num8, discountTotalPrice, customItemTotalPrice, this.GetDiscount(), shippingprice, payment, payment_id, shippingID, num12, totalWeight, totalQuantity, false, "", false, false, (payment_id == 0) ? 2 : 0, 0, false, 1, receiverArea, agentnumber, isAgent, discription, isFreeship, 1, false);
                                if (num13 <= 0)
                                {
                                    base.Response.Write(WebUtils.ShowMsg(this.GetResourceString("Error")));
                                    return;
                                }
                                // After an advance-payment order, a negative balance movement is
                                // logged and the member balance is reduced by the same amount.
                                // Session["CurrentUser"] is then reloaded so the cached user
                                // carries the new balance.
                                if ((num13 > 0) && (payment_id == 0))
                                {
                                    AdvancePaymentDB db10 = new AdvancePaymentDB();
                                    db10.AddAdvancePayment(WebUtils.CurrentUser.MemberID, -payment, "", WebUtils.CurrentUser.Name, DateTime.Now);
                                    this.memberDB.UpdateMemberAdvancePayment(WebUtils.CurrentUser.MemberID, -payment);
                                    Session["CurrentUser"] = this.memberDB.GetMemberDetails(WebUtils.CurrentUser.MemberID);
                                    base.Response.Write(WebUtils.ShowMsg(this.GetResourceString("AdvancePaySuccess")));
                                }
                                // PhoneMessage is split on '|'. Fields 0 and 1 go to
                                // GetMessageCount and AddMessageOrders, and field 2 is a comma
                                // list. A message is queued only when the count reaches that
                                // list's length. Any exception here is swallowed, so the order
                                // still redirects.
                                try
                                {
                                    int count = this.messageServer.GetMessageCount(this.config.PhoneMessage.Split(new char[] { '|' })[0].ToString(), this.config.PhoneMessage.Split(new char[] { '|' })[1].ToString());
                                    if (count >= this.config.PhoneMessage.Split(new char[] { '|' })[2].ToString().Split(new char[] { ',' }).Length)
                                    {
                                        string phonemes = "";
                                        // The text lists the order number, each item with its
                                        // quantity, the total, the address, the phone, the contact
                                        // and, when set, the delivery time.
                                        phonemes = phonemes + "No:" + db9.GetOrderNo(num13) + ",";
                                        phonemes = phonemes + "购买:";
                                        SqlDataReader itemReader = db9.GetOrderItems(num13);
                                        while (itemReader.Read())
                                        {
                                            phonemes = phonemes + itemReader["ProductName"].ToString() + " " + itemReader["Quantity"].ToString() + "件,";
                                        }
                                        itemReader.Close();
                                        phonemes = phonemes + "总费用:" + num8.ToString() + ",";
                                        phonemes = phonemes + "送货地址:" + receiverAddress + ",";
                                        phonemes = phonemes + "电话:" + mobile + ",";
                                        phonemes = phonemes + "联系人:" + receiverName;
                                        if (str.ToString() != "")
                                        {
                                            phonemes = phonemes + ",送货时间:" + str.ToString();
                                        }
                                        int num16 = this.messageServer.AddMessageOrders(phonemes, this.config.PhoneMessage.Split(new char[] { '|' })[2].ToString(), base.Request.Url.ToString(), this.config.PhoneMessage.Split(new char[] { '|' })[0].ToString(), this.config.PhoneMessage.Split(new char[] { '|' })[1].ToString());
                                    }
                                }
                                catch
                                {
                                }
                                // The success page gets the buyer email, or the receiver email
                                // when cbxSame is checked.
                                string str26 = txtBEmail.Text.Trim();
                                if (this.cbxSame.Checked)
                                {
                                    str26 = txtREmail.Text.Trim();
                                }
                                // The redirect is written as script output with OrderID and BEmail
                                // in the query string.
                                base.Response.Write(WebUtils.Redirect(string.Concat(new object[] { "/", ConfigurationSettings.AppSettings["ShopFolder"], "CheckoutSucc.aspx?OrderID=", num13, "&BEmail=", str26 })));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebinds the sub-area list whenever the top area changes on the server side.
        /// </summary>
        private void ddlTopAreas_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.BindShippingArea();
        }

        /// <summary>
        /// Returns true only when the id matches the first column of one of the current member's
        /// saved addresses. The reader is closed in finally, so the early return also releases it.
        /// </summary>
        private bool IsMemberReceiverAddress(ReceiverAddressDB db, int receiverAddressID)
        {
            string id = receiverAddressID.ToString();
            SqlDataReader reader = db.GetReceiverAddresss(WebUtils.CurrentUser.MemberID);
            try
            {
                while (reader.Read())
                {
                    if (reader[0].ToString() == id)
                    {
                        return true;
                    }
                }
            }
            finally
            {
                reader.Close();
            }
            return false;
        }

        /// <summary>
        /// Adds each coupon whose fifth-index column is not above the cart total. The first
        /// qualifying coupon also inserts a selected "0" item at index 0, which is why
        /// GetDiscountTotal and rblCoupon_SelectedIndexChanged start at 1. If nothing qualifies the
        /// list stays empty, and btnSave_Click checks for that.
        /// </summary>
        private void GetCoupons()
        {
            CouponDB db = new CouponDB();
            SqlDataReader reader = db.GetCoupons(WebUtils.CurrentUser.MemberID);
            string str = "";
            int num = 0;
            while (reader.Read())
            {
                if (reader.GetDecimal(5) <= decimal.Parse(this.GetTotal()))
                {
                    if (num == 0)
                    {
                        this.rblCoupon.Items.Add(new ListItem("不使用优惠券", "0"));
                        this.rblCoupon.Items[0].Selected = true;
                        num = 1;
                    }
                    // Type 1 labels the coupon as a discount rate and type 2 as an amount. Each
                    // item's value is the id in column 0, which callers map to a CouponID.
                    switch (reader.GetInt32(3))
                    {
                        case 1:
                            str = (((this.GetResourceString("CouponName") + ":" + reader.GetString(1) + " ") + this.GetResourceString("CouponDiscount") + ":" + reader.GetString(4)) + this.GetResourceString("Dis"));
                            break;

                        case 2:
                            str = (((this.GetResourceString("CouponName") + ":" + reader.GetString(1) + " ") + this.GetResourceString("CouponPrice") + ":" + reader.GetString(4)) + "元");
                            break;
                    }
                    ListItem item = new ListItem(str, reader.GetInt32(0).ToString());
                    this.rblCoupon.Items.Add(item);
                }
            }
            reader.Close();
        }

        /// <summary>
        /// Renders the member's saved addresses as HTML, each with a hidden_said input carrying its
        /// id. Column 2 is split into exactly four comma segments (top, sub, third, detail), the
        /// shape built in btnSave_Click. It returns an empty string when the member has no address.
        /// </summary>
        public string GetAddress()
        {
            string str = "";
            int memberID = WebUtils.CurrentUser.MemberID;
            ReceiverAddressDB db = new ReceiverAddressDB();
            SqlDataReader reader = db.GetReceiverAddresss(memberID);
            if (db.GetReceiverAddressCount(memberID) > 0)
            {
                str = str + "<ul>";
                while (reader.Read())
                {
                    str = str + "<li>";
                    string str2 = reader[2].ToString();
                    str = (str + "<table width='100%' cellpadding='0' cellspacing='0'>" + "<tr>" + "<td><input type='button' name='btnSelectShipping' value='配送到这个地址' /><input type='hidden' id='hidden_said_" + reader[0] + "' name='hidden_said' value='" + reader[0] + "' /></td>" + "</tr>" + "<tr>") + "<td>" + this.GetResourceString("Names") + "：" + reader[1] + "</td>" + "</tr>" + "<tr>" + "<td>" + this.GetResourceString("Area") + "：" + str2.Split(new char[] { ',' })[0] + "—" + str2.Split(new char[] { ',' })[1] + "—" + str2.Split(new char[] { ',' })[2] + "</td>" + "</tr>" + "<tr>" + "<td>" + this.GetResourceString("DetailAddress") + "：" + str2.Split(new char[] { ',' })[3] + "</td>" + "</tr>" + "<tr>" + "<td>" + this.GetResourceString("OrderEmail_Postalcode") + "：" + reader[3] + "</td>" + "</tr>" + "<tr>" + "<td>" + this.GetResourceString("PhoneNumber") + "：" + reader[4] + "</td>" + "</tr>" + "<tr>" + "<td>" + this.GetResourceString("Mobile") + "：" + reader[5] + "</td>" + "</tr>" + "</table>" + "</li>";
                }
                str = str + "</ul>";
            }
            reader.Close();
            return str;
        }

        /// <summary>
        /// Passes the value to WebUtils.bShow and returns its result unchanged.
        /// </summary>
        public string bShow(object lee)
        {
            return WebUtils.bShow(lee);
        }

        /// <summary>
        /// Always lists advance payment first with value "0" and the member's current balance, then
        /// each public method with its id from column 0 and a label built from columns 1 and 6.
        /// </summary>
        private void BindPayment()
        {
            PaymentDB db = new PaymentDB();
            this.rblPayment.Items.Clear();
            ListItem item = new ListItem(this.GetResourceString("AdvancePayment") + "<br>&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;" + this.GetResourceString("AdvancePaymentBalance") + this.member.AdvancePayment, "0");
            this.rblPayment.Items.Add(item);
            SqlDataReader reader = db.GetPublicPayments();
            while (reader.Read())
            {
                item = new ListItem(reader.GetString(1) + "<br>&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;" + reader.GetString(6), reader.GetInt32(0).ToString());
                this.rblPayment.Items.Add(item);
            }
            reader.Close();
        }

        /// <summary>
        /// Fills ddlSubAreas with the children of the selected top area, using the Name and
        /// ShippingAreaID columns; the reader is closed after DataBind.
        /// </summary>
        private void BindShippingArea()
        {
            ShippingAreaDB db = new ShippingAreaDB();
            int num = int.Parse(this.ddlTopAreas.SelectedItem.Value);
            SqlDataReader dataReader = db.GetSubAreas(num);
            this.ddlSubAreas.DataSource = dataReader;
            this.ddlSubAreas.DataTextField = "Name";
            this.ddlSubAreas.DataValueField = "ShippingAreaID";
            this.ddlSubAreas.DataBind();
            dataReader.Close();
        }

        /// <summary>
        /// Same list as the other overload, but built item by item so that the sub area whose
        /// trimmed name equals oldAddress is preselected.
        /// </summary>
        private void BindShippingArea(string oldAddress)
        {
            ShippingAreaDB db = new ShippingAreaDB();
            int num = int.Parse(this.ddlTopAreas.SelectedItem.Value);
            SqlDataReader reader = db.GetSubAreas(num);
            this.ddlSubAreas.Items.Clear();
            while (reader.Read())
            {
                ListItem item = new ListItem(reader.GetString(1), reader.GetInt32(0).ToString());
                this.ddlSubAreas.Items.Add(item);
                if (reader.GetString(1).Trim() == oldAddress)
                {
                    item.Selected = true;
                }
            }
            reader.Close();
        }

        /// <summary>
        /// Binds the repeater straight to the reader, so the reader may be closed only after
        /// DataBind has consumed it.
        /// </summary>
        private void BindShoppingCart()
        {
            ShoppingCartDB db = new ShoppingCartDB();
            SqlDataReader dataReader = db.GetItems(db.GetShoppingCartId());
            this.rptShoppingCart.DataSource = dataReader;
            this.rptShoppingCart.DataBind();
            dataReader.Close();
        }

        public string GetCurrency()
        {
            CurrencyDB db = new CurrencyDB();
            return db.GetDefaultCurrencySign();
        }

        public decimal GetCustomItemTotal()
        {
            ShoppingCartDB db = new ShoppingCartDB();
            return db.GetCustomItemsTotalPrice(db.GetShoppingCartId());
        }

        /// <summary>
        /// Returns the discountable items priced with coupon and group rules, plus the one-argument
        /// GetDiscountTotalPrice amount added unchanged. num is the group percent, or 100 when
        /// GroupId is "0". For a type 1 coupon, Price is in tenths: Price 8 means ×0.8.
        /// </summary>
        public decimal GetDiscountTotal()
        {
            CouponDB db = new CouponDB();
            float num = 100f;
            string couponID = "";
            for (int i = 1; i < this.rblCoupon.Items.Count; i++)
            {
                if (this.rblCoupon.Items[i].Selected)
                {
                    couponID = db.GetCouponMemberValues(int.Parse(this.rblCoupon.Items[i].Value.ToString()), "CouponID");
                }
            }
            if (WebUtils.CurrentUser.GroupId != "0")
            {
                MemberGroupDB db2 = new MemberGroupDB();
                MemberGroupDetails memberGroupDetails = db2.GetMemberGroupDetails(int.Parse(WebUtils.CurrentUser.GroupId));
                num = float.Parse(memberGroupDetails.Discount);
            }
            ShoppingCartDB db3 = new ShoppingCartDB();
            string shoppingCartId = db3.GetShoppingCartId();
            if (couponID != "")
            {
                CouponDetails details = db.GetCouponDetails(int.Parse(couponID));
                if (details.Type == 1)
                {
                    // When the coupon may not combine with the group discount, the lower of the
                    // two prices wins. For example, with 200 undiscounted and a group at 90%, the
                    // group price is 180 and a Price 8 coupon gives 160, so 160 is used.
                    if (details.Memberdiscount.Trim() == "N" && this.member.GroupId != "0")
                    {
                        if (db3.GetDiscountTotalPrice(shoppingCartId, num) <= ((db3.GetDiscountTotalPrice(shoppingCartId, 100f) * decimal.Parse(details.Price)) / 10M))
                        {
                            return (db3.GetDiscountTotalPrice(shoppingCartId, num) + db3.GetDiscountTotalPrice(shoppingCartId));
                        }
                        return (((db3.GetDiscountTotalPrice(shoppingCartId, 100f) * decimal.Parse(details.Price)) / 10M) + db3.GetDiscountTotalPrice(shoppingCartId));
                    }
                    // When the coupon may combine, it applies on top of the group price: 180 × 8 /
                    // 10 = 144.
                    return (((db3.GetDiscountTotalPrice(shoppingCartId, num) * decimal.Parse(details.Price)) / 10M) + db3.GetDiscountTotalPrice(shoppingCartId));
                }
                // For a type 2 coupon, Price is an amount subtracted. With 200 undiscounted, a
                // group price of 180 and Price 30, a coupon that may not combine yields min(180,
                // 170) = 170, and one that may combine yields 180 − 30 = 150.
                if (details.Memberdiscount.Trim() == "N" && this.member.GroupId != "0")
                {
                    if (db3.GetDiscountTotalPrice(shoppingCartId, num) <= (db3.GetDiscountTotalPrice(shoppingCartId, 100f) - decimal.Parse(details.Price)))
                    {
                        return (db3.GetDiscountTotalPrice(shoppingCartId, num) + db3.GetDiscountTotalPrice(shoppingCartId));
                    }
                    return ((db3.GetDiscountTotalPrice(shoppingCartId, 100f) - decimal.Parse(details.Price)) + db3.GetDiscountTotalPrice(shoppingCartId));
                }
                return ((db3.GetDiscountTotalPrice(shoppingCartId, num) - decimal.Parse(details.Price)) + db3.GetDiscountTotalPrice(shoppingCartId));
            }
            return (db3.GetDiscountTotalPrice(shoppingCartId, num) + db3.GetDiscountTotalPrice(shoppingCartId));
        }

        /// <summary>
        /// Returns an HTML fragment of the field items' names, adding the surcharge text when
        /// column 5 is non-zero. The result is empty when items is empty or no rows match.
        /// </summary>
        public string GetItemNames(string items)
        {
            string str = "";
            if (items.Length > 0)
            {
                ProductDB db = new ProductDB();
                SqlDataReader dataReader = db.GetProductFieldItems(items);
                if (dataReader.HasRows)
                {
                    str = "<font color=blue>";
                    while (dataReader.Read())
                    {
                        str = str + dataReader.GetString(4) + ((dataReader.GetDecimal(5) == 0M) ? "" : ("(" + this.GetResourceString("CheckOut_AddPay") + dataReader.GetDecimal(5).ToString() + " )")) + "<br>";
                    }
                }
                dataReader.Close();
            }
            return str;
        }

        /// <summary>
        /// Returns "100" for group "0", otherwise the group's Discount as stored; callers parse it
        /// as a percent.
        /// </summary>
        public string GetDiscount()
        {
            if (WebUtils.CurrentUser.GroupId == "0")
            {
                return "100";
            }
            MemberGroupDB db = new MemberGroupDB();
            MemberGroupDetails memberGroupDetails = db.GetMemberGroupDetails(int.Parse(WebUtils.CurrentUser.GroupId));
            return memberGroupDetails.Discount;
        }

        /// <summary>
        /// Applies the group percent only to products flagged IsDiscount. For example, "50" at 90
        /// gives 45. The group Discount must parse as an int here.
        /// </summary>
        public decimal getMemberPrice(string memberPrice, string productID)
        {
            ProductDB db = new ProductDB();
            ProductDetails productDetails = db.GetProductDetails(int.Parse(productID));
            if (productDetails.IsDiscount && (WebUtils.CurrentUser != null))
            {
                int discount = 100;
                if (WebUtils.CurrentUser.GroupId != "0")
                {
                    MemberGroupDB db2 = new MemberGroupDB();
                    MemberGroupDetails memberGroupDetails = db2.GetMemberGroupDetails(int.Parse(WebUtils.CurrentUser.GroupId));
                    discount = int.Parse(memberGroupDetails.Discount);
                }
                return decimal.Parse(memberPrice) * discount / 100M;
            }
            return decimal.Parse(memberPrice);
        }

        public string GetResourceString(string str)
        {
            return WebUtils.GetString(str);
        }

        /// <summary>
        /// Same percent rule as getMemberPrice, formatted with two decimals: "20" at 85 gives
        /// "17.00". Any failure during the product or group lookup leaves the percent at 100, so
        /// the full price is shown.
        /// </summary>
        public string GetPetPrice(string memberPrice, string productID)
        {
            decimal num = 100M;
            try
            {
                ProductDB db = new ProductDB();
                ProductDetails productDetails = db.GetProductDetails(int.Parse(productID));
                if (productDetails.IsDiscount && (WebUtils.CurrentUser != null))
                {
                    num = decimal.Parse(this.GetDiscount());
                }
            }
            catch
            {
            }
            return string.Format("{0:f}", decimal.Parse(memberPrice) * num / 100M);
        }

        /// <summary>
        /// Decimal form of GetPetPrice; a failed lookup likewise falls back to the full price.
        /// </summary>
        public decimal GetPPrice(string memberPrice, string productID)
        {
            decimal num = 100M;
            try
            {
                ProductDB db = new ProductDB();
                ProductDetails productDetails = db.GetProductDetails(int.Parse(productID));
                if (productDetails.IsDiscount && (WebUtils.CurrentUser != null))
                {
                    MemberGroupDB db2 = new MemberGroupDB();
                    MemberGroupDetails memberGroupDetails = db2.GetMemberGroupDetails(int.Parse(WebUtils.CurrentUser.GroupId));
                    num = decimal.Parse(this.GetDiscount());
                }
            }
            catch
            {
            }
            return decimal.Parse(memberPrice) * num / 100M;
        }

        /// <summary>
        /// Shows the member group's name, or the resource text for normal members when the user is
        /// missing or in group "0".
        /// </summary>
        public string GetPriceName()
        {
            string str = this.GetResourceString("NormalMember");
            if ((WebUtils.CurrentUser != null) && (WebUtils.CurrentUser.GroupId != "0"))
            {
                MemberGroupDB db = new MemberGroupDB();
                MemberGroupDetails memberGroupDetails = db.GetMemberGroupDetails(int.Parse(WebUtils.CurrentUser.GroupId));
                str = memberGroupDetails.GroupName;
            }
            return str;
        }

        public decimal GetFieldItemPrice(string items)
        {
            ShoppingCartDB db = new ShoppingCartDB();
            return db.GetRecordItemPrice(items);
        }

        /// <summary>
        /// Looks up the pricing expression for the area and shipping method, then evaluates it with
        /// the cart's weight, undiscounted total price and quantity. The result is returned as
        /// text.
        /// </summary>
        public string GetShippingPrice(int shippingID, int areaID)
        {
            ShoppingCartDB db = new ShoppingCartDB();
            string shoppingCartId = db.GetShoppingCartId();
            ShippingPriceDB db2 = new ShippingPriceDB();
            string shippingPriceExpression = db2.GetShippingPriceExpression(areaID, shippingID);
            return db2.CountExpression(db.GetTotalWeight(shoppingCartId), db.GetTotalPrice(shoppingCartId), db.GetTotalQuantity(shoppingCartId), shippingPriceExpression);
        }

        /// <summary>
        /// The undiscounted cart total with two decimals; GetCoupons parses it back for each coupon
        /// comparison.
        /// </summary>
        public string GetTotal()
        {
            ShoppingCartDB db = new ShoppingCartDB();
            string shoppingCartId = db.GetShoppingCartId();
            return string.Format("{0:f}", db.GetTotalPrice(shoppingCartId));
        }

        public string GetTotalQuantity()
        {
            ShoppingCartDB db = new ShoppingCartDB();
            string shoppingCartId = db.GetShoppingCartId();
            return db.GetTotalQuantity(shoppingCartId).ToString();
        }

        public string GetTotalWeight()
        {
            ShoppingCartDB db = new ShoppingCartDB();
            string shoppingCartId = db.GetShoppingCartId();
            return db.GetTotalWeight(shoppingCartId).ToString();
        }

        /// <summary>
        /// Runs on every request. A missing user, or any exception while loading, redirects to
        /// login with a return URL back to checkout. member and config are loaded before the
        /// postback check, so btnSave_Click can use them.
        /// </summary>
        private void Page_Load(object sender, EventArgs e)
        {
            try
            {
                if (WebUtils.CurrentUser == null)
                {
                    base.Response.Redirect("Login.aspx?ReturnUrl=/" + ConfigurationSettings.AppSettings["ShopFolder"] + "Checkout.aspx");
                }
                else
                {
                    member = memberDB.GetMemberDetails(WebUtils.CurrentUser.MemberID);
                    ConfigDB db = new ConfigDB();
                    config = db.GetSystemConfig();
                    if (!base.IsPostBack)
                    {

                        this.btnSave.Text = this.GetResourceString("Submit");
                        this.cbxSame.Text = this.GetResourceString("ReceiverSameAsBuyer");
                        // The default date has no zero padding, for example year-3-7, and the
                        // delivery-time checks parse it back.
                        this.txt_Date.Text = DateTime.Now.Year.ToString() + "-" + DateTime.Now.Month + "-" + DateTime.Now.Day;
                        // Field 4 of Settings controls delivery time: empty hides TABLE1, "0"
                        // hides TABLE2 and any other value shows TABLE2. When the field is
                        // missing, the index error is caught and TABLE1 is hidden.
                        string[] strArray = this.config.Settings.Split(new char[] { '|' });
                        try
                        {
                            if (strArray[4].ToString() == "")
                            {
                                this.TABLE1.Visible = false;
                            }
                            if (strArray[4].ToString() == "0")
                            {
                                this.TABLE2.Visible = false;
                            }
                            else
                            {
                                this.TABLE2.Visible = true;
                            }
                        }
                        catch
                        {
                            this.TABLE1.Visible = false;
                        }
                        // Passes Settings field 4 (or empty when absent) and the user name to
                        // client script; the length check avoids the index error here.
                        this.RegisterStartupScript("1", "<script type='text/javascript'>var useShippingTime = '" + (strArray.Length > 4 ? strArray[4].ToString() : "") + "';var username = '" + WebUtils.CurrentUser.Name + "'; </script>");
                        this.BindShoppingCart();
                        // Prefills the buyer fields from the member's last order address, then
                        // replaces the email with the email on the member record.
                        if (WebUtils.CurrentUser.Name != "anonymous")
                        {
                            MemberLastAddress memberLastAddress = this.memberDB.GetMemberLastAddress(WebUtils.CurrentUser.MemberID);
                            this.txtBName.Text = memberLastAddress.BuyerName;
                            this.txtBEmail.Text = memberLastAddress.BuyerEmail;
                            this.txtBPhone.Text = memberLastAddress.BuyerPhone;
                            this.txtBPostalcode.Text = memberLastAddress.BuyerPostalcode;
                            this.txtBAddress.Text = memberLastAddress.BuyerAddress;

                            //用户邮件从正确位置获取并赋值
                            this.txtBEmail.Text = member.Email;

                        }
                        // The top-area list always starts with a "select area" item valued "0";
                        // real areas follow with their ids.
                        ShippingAreaDB db3 = new ShippingAreaDB();
                        SqlDataReader reader = db3.GetTopShippingAreas();
                        this.ddlTopAreas.Items.Clear();
                        this.ddlTopAreas.Items.Add(new ListItem(this.GetResourceString("SelectArea"), "0"));
                        while (reader.Read())
                        {
                            ListItem item = new ListItem(reader.GetString(1), reader.GetInt32(0).ToString());
                            this.ddlTopAreas.Items.Add(item);
                        }
                        reader.Close();
                        this.BindPayment();
                        this.GetCoupons();
                    }
                }
            }
            catch
            {
                base.Response.Redirect("Login.aspx?ReturnUrl=/" + ConfigurationSettings.AppSettings["ShopFolder"] + "Checkout.aspx");
            }
        }

        /// <summary>
        /// For the chosen coupon, shows a fixed warning when it may not combine with the member's
        /// group discount; the same condition applies to both coupon types. The lower-price choice
        /// itself is made in GetDiscountTotal.
        /// </summary>
        protected void rblCoupon_SelectedIndexChanged(object sender, EventArgs e)
        {
            for (int i = 1; i < this.rblCoupon.Items.Count; i++)
            {
                if (this.rblCoupon.Items[i].Selected)
                {
                    CouponDB db = new CouponDB();
                    CouponDetails details = db.GetCouponDetails(int.Parse(db.GetCouponMemberValues(int.Parse(this.rblCoupon.Items[i].Value.ToString()), "CouponID")));
                    if (details.Type == 1 && (details.Memberdiscount.Trim() == "N" && this.member.GroupId != "0"))
                    {
                        base.Response.Write(WebUtils.ShowMsg("您选择的优惠券不能与会员折扣同时使用\\n\\n如果您打算继续使用\\n\\n我们将会以相对优惠的那一种方式进行结算"));
                    }
                    else
                    {
                        if (details.Type == 2 && (details.Memberdiscount.Trim() == "N" && this.member.GroupId != "0"))
                        {
                            base.Response.Write(WebUtils.ShowMsg("您选择的优惠券不能与会员折扣同时使用,\\n\\n如果您打算继续使用\\n\\n我们将会以相对优惠的那一种方式进行结"));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Wires the handlers before base.OnInit, so Page_Load is attached before the Load event
        /// fires.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            this.InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            this.ddlTopAreas.SelectedIndexChanged += new EventHandler(this.ddlTopAreas_SelectedIndexChanged);
            this.btnSave.Click += new EventHandler(this.btnSave_Click);
            base.Load += new EventHandler(this.Page_Load);
        }
    }
}
