/*
 * Lets an admin list, add, edit and delete payment methods, and stores the AliPay button setting
 * alongside them. Page_Load first requires "Payment" in the current admin's Power string, then on
 * the first request dispatches on the Action query value. Manage fills the grid; Add and Modify
 * preselect the AliPay setting, and Modify also loads the stored record into the form.
 * InitSupportCoins is the shared step that, for one interface ID, rebuilds the currency checklist
 * and shows or hides the input panels. Both Modify and ddlInterface_SelectedIndexChanged rely on
 * it, and btnSave_Click reads back the checklist and fields to add or update a record.
 */
using System;

namespace MeltaRo.WebUI.Admin
{
    /// <summary>
    /// Every control field below is bound to the page markup by name, and their event handlers are
    /// attached in InitializeComponent rather than in markup.
    /// </summary>
    public class Payment : AdminBase
    {
        protected System.Web.UI.WebControls.Label lblAction;
        protected System.Web.UI.WebControls.TextBox txtName;
        protected System.Web.UI.WebControls.Button btnSave;
        protected System.Web.UI.WebControls.DataGrid dgPayment;
        /// <summary>
        /// Holds the account part of the stored UserID, the text before the first '|'. For
        /// interfaces 4 and 5, txtEmail plays this role when saving.
        /// </summary>
        protected System.Web.UI.WebControls.TextBox txtUserID;
        /// <summary>
        /// Saved as the payment's PrivateKey. Only interface 2 refuses to save with it empty.
        /// </summary>
        protected System.Web.UI.WebControls.TextBox txtPrivateKey;
        protected System.Web.UI.WebControls.DropDownList ddlInterface;
        /// <summary>
        /// Items are rebuilt by InitSupportCoins for each interface. The checked values are saved
        /// as one comma-joined string such as "CNY,USD".
        /// </summary>
        protected System.Web.UI.WebControls.CheckBoxList cblSupportCoins;
        protected System.Web.UI.WebControls.TextBox txtDescription;
        protected System.Web.UI.WebControls.Literal ltrPaymentInfo;
        protected System.Web.UI.WebControls.Panel pnlKeys;
        /// <summary>
        /// A selected value of "0" is saved as AliPay off. Any other value is saved as the button
        /// image name with AliPay on.
        /// </summary>
        protected System.Web.UI.WebControls.DropDownList ddlAliPaySetting;
        protected System.Web.UI.WebControls.Panel pnlAliPaySettings;
        protected System.Web.UI.WebControls.Button btnCancel;
        protected System.Web.UI.WebControls.TextBox txtEmail;
        protected System.Web.UI.WebControls.Panel pnlPaypal;
        /// <summary>
        /// Holds the second '|' segment of the stored UserID. It is appended after '|' on every
        /// save, whichever interface is chosen.
        /// </summary>
        protected System.Web.UI.WebControls.TextBox txtParentID;
        protected System.Web.UI.WebControls.Panel pnlParent;
        /// <summary>
        /// Its text, link target and visibility are set per interface in InitSupportCoins.
        /// </summary>
        protected System.Web.UI.WebControls.HyperLink HyperLink1;


        /// <summary>
        /// Runs on every request, including postbacks, so the permission check below always comes
        /// before any button handler.
        /// </summary>
        private void Page_Load(object sender, System.EventArgs e)
        {
            MeltaRo.Utility.AdminDB adb = new MeltaRo.Utility.AdminDB();
            // Power is searched as a plain substring, so any power string containing "Payment"
            // anywhere passes the check.
            if (adb.GetAdminDetailsFromMemberID(WebUtils.CurrentUser.MemberID).Power.IndexOf("Payment") < 0)
            {
                Response.Write(WebUtils.ShowMsg("您没有此权限，请向超级管理员申请"));
                Response.Write(WebUtils.Redirect("Main.aspx"));
                // Ending the response here stops the rest of the page, so an admin without the
                // right gets only the message and redirect script.
                Response.End();
            }
            // Form filling happens only on the first request. On postbacks the controls keep their
            // posted and view-state values, so refilling them would overwrite the admin's edits.
            if (!this.IsPostBack)
            {
                if (Request.QueryString["Action"] != null)
                {
                    switch (Request.QueryString["Action"].Trim())
                    {
                        case "Manage":
                            lblAction.Text = "支付方法管理";
                            BindPayments();
                            break;
                        case "Add":
                            InitAliPaySetting();
                            lblAction.Text = "支付方法添加";
                            break;
                        case "Modify":
                            InitAliPaySetting();
                            MeltaRo.Utility.PaymentDB pdb = new MeltaRo.Utility.PaymentDB();
                            // PaymentID comes from the query string and must parse as an integer,
                            // or int.Parse throws.
                            MeltaRo.Utility.PaymentDetails detail = pdb.GetPaymentDetails(int.Parse(Request.QueryString["PaymentID"].Trim()));
                            lblAction.Text = "支付方法修改";
                            txtName.Text = detail.Name;
                            ddlInterface.SelectedValue = detail.InterfaceID.ToString();
                            // UserID is stored as "account|parent". For example, "1234|5678" puts
                            // "1234" here and "5678" in txtParentID.
                            txtUserID.Text = detail.UserID.Split('|')[0].ToString();
                            txtPrivateKey.Text = detail.PrivateKey;
                            txtDescription.Text = detail.Description;
                            // The same first segment also fills txtEmail, so the value appears
                            // whichever of the key or email panels the interface shows.
                            txtEmail.Text = detail.UserID.Split('|')[0].ToString();
                            txtParentID.Text = detail.UserID.Split('|')[1].ToString();
                            // For example, a stored value of "CNY,USD" splits into two codes that
                            // are matched against the checklist below.
                            string[] splitedCoins = detail.SupportCoins.Split(',');
                            // This must run before the checking loop, because it clears the
                            // checklist and adds the items for this interface. Checking first
                            // would mark items that are then thrown away.
                            InitSupportCoins(detail.InterfaceID.ToString());
                            // Each stored code checks the item with the same value. A code the
                            // interface no longer offers simply matches nothing.
                            foreach (string coin in splitedCoins)
                            {
                                foreach (System.Web.UI.WebControls.ListItem li in cblSupportCoins.Items)
                                    if (li.Value == coin) li.Selected = true;
                            }
                            break;
                        default:
                            // Any Action other than the three handled shows an error label and
                            // loads no data.
                            lblAction.Text = "<font color=red>非法操作</font>";
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Used before the Add and Modify forms show. When AliPay is open in config, it selects the
        /// dropdown item whose value equals AliPayButtonImage, ignoring case; otherwise the markup
        /// default stays selected.
        /// </summary>
        private void InitAliPaySetting()
        {
            if (config.AliPayOpen)
            {
                foreach (System.Web.UI.WebControls.ListItem li in ddlAliPaySetting.Items)
                    if (li.Value.ToLower() == config.AliPayButtonImage.ToLower()) li.Selected = true;
            }
        }

        /// <summary>
        /// Maps an interface ID string to a display label. IDs not listed here, such as "0" or "6",
        /// return an empty string.
        /// </summary>
        public string GetInterfaceName(string interfaceID)
        {
            switch (interfaceID)
            {
                case "1":
                    return "网下支付";
                case "2":
                    return "支付宝支付(即时到账)";
                case "15":
                    return "支付宝支付(双接口)";
                case "16":
                    return "支付宝担保支付";
                case "3":
                    return "网银在线支付";
                case "4":
                    return "Paypal支付";
                case "5":
                    return "贝宝支付";
                case "7":
                    return "快钱支付";
                case "8":
                    return "YeePay易宝支付";
                case "9":
                    return "IPS易捷支付";
                case "10":
                    return "腾讯财付通即时到帐支付";
                case "11":
                    return "支付宝鲜花支付";
                case "12":
                    return "腾讯财付通中介担保支付";
                case "13":
                    return "环讯支付";
            }
            return "";
        }

        /// <summary>
        /// Fills the grid from a data reader. The reader is closed only after DataBind, because
        /// binding reads every row from it.
        /// </summary>
        private void BindPayments()
        {
            MeltaRo.Utility.PaymentDB pdb = new MeltaRo.Utility.PaymentDB();
            System.Data.SqlClient.SqlDataReader dr = pdb.GetPayments();
            dgPayment.DataSource = dr;
            dgPayment.DataBind();
            dr.Close();

            // Rows exist only after DataBind, so the hover colour script is attached to each bound
            // row afterwards.
            for (int i = 0; i < dgPayment.Items.Count; i++)
            {
                dgPayment.Items[i].Attributes.Add("onMouseOver", "this.style.backgroundColor='#EDF6FF'");
                dgPayment.Items[i].Attributes.Add("onMouseOut", "this.style.backgroundColor='#f3f3f3'");
            }
        }

        /// <summary>
        /// Sets up the form for one interface ID. The checklist is cleared first so that repeated
        /// calls, from Modify and from each dropdown change, never stack duplicate currencies. An
        /// ID that matches no case leaves the list empty and keeps the panels as they were.
        /// </summary>
        private void InitSupportCoins(string interfaceID)
        {
            cblSupportCoins.Items.Clear();
            switch (interfaceID)
            {
                // "0" is the unselected placeholder, so every optional panel and the checklist are
                // hidden.
                case "0":
                    cblSupportCoins.Visible = false;
                    ltrPaymentInfo.Text = "";
                    pnlKeys.Visible = false;
                    pnlAliPaySettings.Visible = false;
                    pnlPaypal.Visible = false;
                    pnlParent.Visible = false;
                    HyperLink1.Visible = false;
                    break;
                // Offline payment needs no keys, but it offers the widest currency list: eleven
                // codes, from CNY through JPY.
                case "1":
                    ltrPaymentInfo.Text = "线下支付";
                    pnlKeys.Visible = false;
                    cblSupportCoins.Visible = true;
                    pnlAliPaySettings.Visible = false;
                    pnlPaypal.Visible = false;
                    pnlParent.Visible = false;
                    HyperLink1.Visible = false;
                    AddItemToCoins("CNY", "人民币", cblSupportCoins);
                    AddItemToCoins("HKD", "港币", cblSupportCoins);
                    AddItemToCoins("TWD", "新台币", cblSupportCoins);
                    AddItemToCoins("USD", "美元", cblSupportCoins);
                    AddItemToCoins("EUR", "欧元", cblSupportCoins);
                    AddItemToCoins("GBP", "英磅", cblSupportCoins);
                    AddItemToCoins("CAD", "加拿大元", cblSupportCoins);
                    AddItemToCoins("AUD", "澳元", cblSupportCoins);
                    AddItemToCoins("KRW", "韩元", cblSupportCoins);
                    AddItemToCoins("SGD", "新加波元", cblSupportCoins);
                    AddItemToCoins("JPY", "日元", cblSupportCoins);
                    break;
                // Cases "2", "16" and "15" set the same layout: key panel, AliPay settings panel,
                // parent ID panel and a red notice with a "#" link target. Each offers CNY only.
                case "2":
                    // Adds a client-side onchange call to ShowAlipayButton on the settings
                    // dropdown, so the page script reacts when a different button setting is
                    // chosen.
                    ddlAliPaySetting.Attributes.Add("onchange", "ShowAlipayButton()");
                    ltrPaymentInfo.Text = "支付宝支付(即时到账)";
                    pnlKeys.Visible = true;
                    pnlAliPaySettings.Visible = true;
                    cblSupportCoins.Visible = true;
                    pnlPaypal.Visible = false;
                    pnlParent.Visible = true;
                    HyperLink1.Visible = true;
                    HyperLink1.Text = "<font color=red>支付宝的特约商家才可以使用此支付接口，详情请联系客服</font>";
                    HyperLink1.NavigateUrl = "#";

                    AddItemToCoins("CNY", "人民币", cblSupportCoins);
                    break;
                case "16":
                    ddlAliPaySetting.Attributes.Add("onchange", "ShowAlipayButton()");
                    ltrPaymentInfo.Text = "支付宝支付";
                    pnlKeys.Visible = true;
                    pnlAliPaySettings.Visible = true;
                    cblSupportCoins.Visible = true;
                    pnlPaypal.Visible = false;
                    pnlParent.Visible = true;
                    HyperLink1.Visible = true;
                    HyperLink1.Text = "<font color=red>支付宝的特约商家才可以使用此支付接口，详情请联系客服</font>";
                    HyperLink1.NavigateUrl = "#";

                    AddItemToCoins("CNY", "人民币", cblSupportCoins);
                    break;
                case "15":
                    ddlAliPaySetting.Attributes.Add("onchange", "ShowAlipayButton()");
                    ltrPaymentInfo.Text = "支付宝支付";
                    pnlKeys.Visible = true;
                    pnlAliPaySettings.Visible = true;
                    cblSupportCoins.Visible = true;
                    pnlPaypal.Visible = false;
                    pnlParent.Visible = true;
                    HyperLink1.Visible = true;
                    HyperLink1.Text = "<font color=red>支付宝的特约商家才可以使用此支付接口，详情请联系客服</font>";
                    HyperLink1.NavigateUrl = "#";

                    AddItemToCoins("CNY", "人民币", cblSupportCoins);
                    break;
                // Cases "3" and "6" both show the key panel and offer CNY and USD.
                case "3":
                    ltrPaymentInfo.Text = "网银支付接口(国内)";
                    pnlKeys.Visible = true;
                    cblSupportCoins.Visible = true;
                    pnlAliPaySettings.Visible = false;
                    pnlPaypal.Visible = false;
                    pnlParent.Visible = false;
                    HyperLink1.Visible = false;
                    AddItemToCoins("CNY", "人民币", cblSupportCoins);
                    AddItemToCoins("USD", "美元", cblSupportCoins);
                    break;
                // Cases "4" and "5" swap the key panel for the email panel, matching
                // btnSave_Click, which stores txtEmail for these two IDs.
                case "4":
                    ltrPaymentInfo.Text = "Paypal支付接口";
                    pnlKeys.Visible = false;
                    cblSupportCoins.Visible = true;
                    pnlAliPaySettings.Visible = false;
                    pnlPaypal.Visible = true;
                    pnlParent.Visible = false;
                    HyperLink1.Visible = false;
                    AddItemToCoins("CNY", "人民币", cblSupportCoins);
                    AddItemToCoins("USD", "美元", cblSupportCoins);
                    break;
                case "5":
                    ltrPaymentInfo.Text = "贝宝支付接口";
                    pnlKeys.Visible = false;
                    cblSupportCoins.Visible = true;
                    pnlAliPaySettings.Visible = false;
                    pnlPaypal.Visible = true;
                    pnlParent.Visible = false;
                    HyperLink1.Visible = false;
                    AddItemToCoins("CNY", "人民币", cblSupportCoins);
                    AddItemToCoins("USD", "美元", cblSupportCoins);
                    break;
                case "6":
                    ltrPaymentInfo.Text = "网银支付接口(国外)";
                    pnlKeys.Visible = true;
                    cblSupportCoins.Visible = true;
                    pnlAliPaySettings.Visible = false;
                    pnlPaypal.Visible = false;
                    pnlParent.Visible = false;
                    HyperLink1.Visible = false;
                    AddItemToCoins("CNY", "人民币", cblSupportCoins);
                    AddItemToCoins("USD", "美元", cblSupportCoins);
                    break;
                case "7":
                    ltrPaymentInfo.Text = "快钱支付";
                    pnlKeys.Visible = true;
                    cblSupportCoins.Visible = true;
                    pnlAliPaySettings.Visible = false;
                    pnlPaypal.Visible = false;
                    pnlParent.Visible = false;
                    HyperLink1.Visible = false;
                    AddItemToCoins("CNY", "人民币", cblSupportCoins);
                    break;
                case "8":
                    ltrPaymentInfo.Text = "YeePay易宝支付";
                    pnlKeys.Visible = true;
                    cblSupportCoins.Visible = true;
                    pnlAliPaySettings.Visible = false;
                    pnlPaypal.Visible = false;
                    pnlParent.Visible = false;
                    HyperLink1.Visible = false;
                    AddItemToCoins("CNY", "人民币", cblSupportCoins);
                    break;
                // Cases "9", "10" and "12" also show a registration link built from the fixed URL
                // in NavigateUrl.
                case "9":
                    ltrPaymentInfo.Text = "IPS易捷支付";
                    pnlKeys.Visible = true;
                    cblSupportCoins.Visible = true;
                    pnlAliPaySettings.Visible = false;
                    pnlPaypal.Visible = false;
                    pnlParent.Visible = false;
                    AddItemToCoins("CNY", "人民币", cblSupportCoins);
                    HyperLink1.Visible = true;
                    HyperLink1.Text = "<font color=red>[点击这里进行IPS商户注册]</font>";
                    HyperLink1.NavigateUrl = "http://express.ips.com.cn/merchant/register_meltaro.asp";
                    break;
                case "10":
                    ltrPaymentInfo.Text = "腾讯财付通即时到帐支付";
                    pnlKeys.Visible = true;
                    cblSupportCoins.Visible = true;
                    pnlAliPaySettings.Visible = false;
                    pnlPaypal.Visible = false;
                    pnlParent.Visible = false;
                    AddItemToCoins("CNY", "人民币", cblSupportCoins);
                    HyperLink1.Visible = true;
                    HyperLink1.Text = "<font color=red>[点击这里进行财付通商户注册]</font>";
                    HyperLink1.NavigateUrl = "http://union.tenpay.com/mch/mch_index1.shtml?posid=YOUR_POSID";
                    break;
                // Uses the AliPay settings layout, but hides the notice link. On save, this ID
                // alone adds the "|Flower" suffix to the AliPay config.
                case "11":
                    ddlAliPaySetting.Attributes.Add("onchange", "ShowAlipayButton()");
                    ltrPaymentInfo.Text = "支付宝鲜花支付";
                    pnlKeys.Visible = true;
                    pnlAliPaySettings.Visible = true;
                    cblSupportCoins.Visible = true;
                    pnlPaypal.Visible = false;
                    pnlParent.Visible = true;
                    HyperLink1.Visible = false;
                    AddItemToCoins("CNY", "人民币", cblSupportCoins);
                    break;
                case "12":
                    ltrPaymentInfo.Text = "腾讯财付通中介担保支付";
                    pnlKeys.Visible = true;
                    cblSupportCoins.Visible = true;
                    pnlAliPaySettings.Visible = false;
                    pnlPaypal.Visible = false;
                    pnlParent.Visible = false;
                    AddItemToCoins("CNY", "人民币", cblSupportCoins);
                    HyperLink1.Visible = true;
                    HyperLink1.Text = "<font color=red>[点击这里进行财付通商户注册]</font>";
                    HyperLink1.NavigateUrl = "http://union.tenpay.com/mch/mch_index1.shtml?posid=YOUR_POSID";
                    break;
                case "13":
                    ltrPaymentInfo.Text = "环讯支付";
                    pnlKeys.Visible = true;
                    cblSupportCoins.Visible = true;
                    pnlAliPaySettings.Visible = false;
                    pnlPaypal.Visible = false;
                    pnlParent.Visible = false;
                    AddItemToCoins("CNY", "人民币", cblSupportCoins);
                    HyperLink1.Visible = false;
                    break;
            }
        }

        /// <summary>
        /// ListItem takes the display text first and the value second. The value, such as "CNY", is
        /// what gets saved and matched on Modify.
        /// </summary>
        private void AddItemToCoins(string liValue, string liText, System.Web.UI.WebControls.CheckBoxList cblCoins)
        {
            System.Web.UI.WebControls.ListItem li = new System.Web.UI.WebControls.ListItem(liText, liValue);
            cblCoins.Items.Add(li);
        }

        #region Web 窗体设计器生成的代码
        /// <summary>
        /// InitializeComponent attaches the handlers, including Load to Page_Load, during Init.
        /// They are therefore in place before the Load and postback events fire.
        /// </summary>
        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: 该调用是 ASP.NET Web 窗体设计器所必需的。
            //
            InitializeComponent();
            // The base class runs its own Init handling after the handlers are attached.
            base.OnInit(e);
        }

        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.dgPayment.DeleteCommand += new System.Web.UI.WebControls.DataGridCommandEventHandler(this.dgPayment_DeleteCommand);
            this.ddlInterface.SelectedIndexChanged += new EventHandler(this.ddlInterface_SelectedIndexChanged);
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion

        /// <summary>
        /// Leaves the form without saving and returns to the list view.
        /// </summary>
        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            Response.Redirect("Payment.aspx?Action=Manage");
        }
        /// <summary>
        /// Checks run in a fixed order, and the first failing one shows a message and stops the
        /// save. Next, the checked currencies are joined and the record is added or updated by
        /// Action. Last, the AliPay config is written.
        /// </summary>
        private void btnSave_Click(object sender, System.EventArgs e)
        {
            // "0" is the placeholder entry, so a real interface must be chosen.
            if (ddlInterface.SelectedValue == "0") WebUtils.ShowMsg2(this, "请选择支付接口");
            else if (txtName.Text == "") WebUtils.ShowMsg2(this, "支付名称必须提供");
            else
            {
                // Only interface 2 requires the user ID, private key and parent ID. Other
                // key-based interfaces can be saved with these fields empty.
                if (ddlInterface.SelectedValue == "2")
                {
                    if (txtUserID.Text == "") { WebUtils.ShowMsg2(this, "用户ID必须提供"); return; }
                    if (txtPrivateKey.Text == "") { WebUtils.ShowMsg2(this, "私钥必须提供"); return; }
                    if (txtParentID.Text == "") { WebUtils.ShowMsg2(this, "ParentID必须提供"); return; }
                }
                // PayPal-style interfaces 4 and 5 take an email account instead of a user ID, so
                // only the email is required for them.
                if (ddlInterface.SelectedValue == "4" || ddlInterface.SelectedValue == "5")
                    if (txtEmail.Text == "") { WebUtils.ShowMsg2(this, "Email帐号必须提供"); return; }
                // Without an Action in the query string, nothing is saved and no message is shown.
                if (Request.QueryString["Action"] != null)
                {
                    MeltaRo.Utility.PaymentDB pdb = new MeltaRo.Utility.PaymentDB();
                    int flag = 0;
                    string supportCoins = "";
                    // For example, checking CNY and USD builds "CNY,USD,". The line after removes
                    // the trailing comma to give "CNY,USD". With nothing checked, the string stays
                    // "".
                    foreach (System.Web.UI.WebControls.ListItem li in cblSupportCoins.Items)
                        if (li.Selected) supportCoins = supportCoins + li.Value + ",";
                    if (supportCoins.Length > 0) supportCoins = supportCoins.Remove(supportCoins.Length - 1, 1);

                    // Only "Add" and "Modify" write a record. Any other Action leaves flag at 0
                    // and falls through to the failure branch.
                    switch (Request.QueryString["Action"].Trim())
                    {
                        case "Add":
                            // The first '|' segment is txtUserID for most interfaces and txtEmail
                            // for 4 and 5. It always has the parent ID after it, which is the same
                            // "account|parent" form that Page_Load splits on Modify.
                            if (ddlInterface.SelectedItem.Value != "4" && ddlInterface.SelectedItem.Value != "5")
                                flag = pdb.AddPayment(txtName.Text.Trim(), int.Parse(ddlInterface.SelectedValue.Trim()),
                                    txtUserID.Text.Trim() + "|" + txtParentID.Text.Trim(), txtPrivateKey.Text.Trim(), supportCoins, txtDescription.Text.Trim(), 1);
                            else
                                flag = pdb.AddPayment(txtName.Text.Trim(), int.Parse(ddlInterface.SelectedValue.Trim()),
                                    txtEmail.Text.Trim() + "|" + txtParentID.Text.Trim(), txtPrivateKey.Text.Trim(), supportCoins, txtDescription.Text.Trim(), 1);
                            break;
                        case "Modify":
                            // Modify takes the record ID from the query string again, not from the
                            // form, so the same URL that loaded the record also decides which one
                            // is updated.
                            if (ddlInterface.SelectedItem.Value != "4" && ddlInterface.SelectedItem.Value != "5")
                                flag = pdb.UpdatePayment(int.Parse(Request.QueryString["PaymentID"].Trim()), txtName.Text.Trim(), int.Parse(ddlInterface.SelectedValue.Trim()),
                                  txtUserID.Text.Trim() + "|" + txtParentID.Text.Trim(), txtPrivateKey.Text.Trim(), supportCoins, txtDescription.Text.Trim());
                            else
                                flag = pdb.UpdatePayment(int.Parse(Request.QueryString["PaymentID"].Trim()), txtName.Text.Trim(), int.Parse(ddlInterface.SelectedValue.Trim()),
                                    txtEmail.Text.Trim() + "|" + txtParentID.Text.Trim(), txtPrivateKey.Text.Trim(), supportCoins, txtDescription.Text.Trim());
                            break;
                    }
                    // The AliPay config is written on every save, whichever interface is chosen
                    // and whether or not the record was stored. For example, "0" gives "0|0", and
                    // a non-zero value V gives "1|V".
                    string isOpenAlipay = ddlAliPaySetting.SelectedValue == "0" ? "0" : "1";
                    string buttonImage = ddlAliPaySetting.SelectedValue;
                    MeltaRo.Utility.ConfigDB cdb = new MeltaRo.Utility.ConfigDB();
                    // For interface 11 the stored value gets "|Flower" appended, for example
                    // "1|V|Flower".
                    if (ddlInterface.SelectedItem.Value == "11")
                        cdb.UpdateAliPayConfig(isOpenAlipay + "|" + buttonImage + "|Flower");
                    else cdb.UpdateAliPayConfig(isOpenAlipay + "|" + buttonImage);
                    // A positive flag from the add or update call counts as success, and the admin
                    // is sent back to the list. Otherwise the raw flag value is written out.
                    if (flag > 0)
                    {
                        Response.Write(WebUtils.ShowMsg("成功保存支付方法"));
                        Response.Write(WebUtils.Redirect("Payment.aspx?Action=Manage"));
                    }
                    else Response.Write(flag.ToString());
                }
            }
        }

        /// <summary>
        /// Runs on each postback change of the interface dropdown. InitSupportCoins runs first to
        /// rebuild the checklist and panels, then the switch below replaces ltrPaymentInfo with its
        /// own label for the listed IDs.
        /// </summary>
        private void ddlInterface_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            InitSupportCoins(ddlInterface.SelectedValue);
            // For "2" this replaces the longer label set by InitSupportCoins. The other panel
            // settings here repeat what InitSupportCoins already set, so the visible layout
            // matches it.
            switch (ddlInterface.SelectedValue)
            {
                case "0":
                    ltrPaymentInfo.Text = "";
                    pnlKeys.Visible = false;
                    break;
                case "1":
                    ltrPaymentInfo.Text = "线下支付";
                    pnlKeys.Visible = false;
                    break;
                case "2":
                    ltrPaymentInfo.Text = "支付宝支付";
                    pnlKeys.Visible = true;
                    break;
                case "3":
                    ltrPaymentInfo.Text = "网银支付接口";
                    pnlKeys.Visible = true;
                    break;
                case "4":
                    ltrPaymentInfo.Text = "Paypal接口";
                    pnlKeys.Visible = false;
                    pnlPaypal.Visible = true;
                    break;
                case "5":
                    ltrPaymentInfo.Text = "贝宝接口";
                    pnlKeys.Visible = false;
                    pnlPaypal.Visible = true;
                    break;
                case "7":
                    ltrPaymentInfo.Text = "快钱支付";
                    pnlKeys.Visible = true;
                    break;
                case "8":
                    ltrPaymentInfo.Text = "YeePay易宝支付";
                    pnlKeys.Visible = true;
                    break;
                case "9":
                    ltrPaymentInfo.Text = "IPS易捷支付";
                    pnlKeys.Visible = true;
                    pnlParent.Visible = false;
                    break;
                case "10":
                    ltrPaymentInfo.Text = "腾讯财付通即时到帐支付";
                    pnlKeys.Visible = true;
                    break;
                case "11":
                    ltrPaymentInfo.Text = "支付宝鲜花支付";
                    pnlKeys.Visible = true;
                    break;
                case "12":
                    ltrPaymentInfo.Text = "腾讯财付通中介担保支付";
                    pnlKeys.Visible = true;
                    break;
                case "13":
                    ltrPaymentInfo.Text = "环讯支付";
                    pnlKeys.Visible = true;
                    pnlParent.Visible = false;
                    break;
            }
        }
        /// <summary>
        /// Fires for a grid Delete command. The row index looks up that row's data key, parsed as
        /// the payment ID.
        /// </summary>
        private void dgPayment_DeleteCommand(object source, System.Web.UI.WebControls.DataGridCommandEventArgs e)
        {
            MeltaRo.Utility.PaymentDB pdb = new MeltaRo.Utility.PaymentDB();
            pdb.DeletePayment(int.Parse(dgPayment.DataKeys[e.Item.ItemIndex].ToString()));
            // Rebinding reloads the list, so the deleted payment no longer shows and the row hover
            // scripts are attached again.
            BindPayments();
        }
    }
}
