/*
 * Shows one application (AppForm) to the member who owns it and lets them record a return shipment
 * or confirm a step. On first load Page_Load requires a signed-in, non-anonymous member. It loads
 * the application named by the 'ano' query value together with its products, operation log,
 * shipments and refunds. BindRelateInfo then fills a read-only form, and members who do not own
 * the application are sent to MyRepaire.aspx. The button handlers read aid, ano and type from the
 * query string rather than from the loaded tables. They report results through script written with
 * Utils.ShowMsg and Utils.Redirect.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MeltaRo.Common;
using MeltaRo.Entity;
using MeltaRo.Utility;
namespace MeltaRo.WebUI
{
    public partial class MyRepairDetail : WebUIBase
    {

        /// <summary>
        /// These five tables come from GetAppFormRelateInfo in this order and are filled only on
        /// the first load, so they are null during postbacks; only BindRelateInfo reads them.
        /// </summary>
        private DataTable dtAppForm;
        private DataTable dtAppPdt;
        private DataTable dtAppOpLog;
        private DataTable dtAppShipping;
        private DataTable dtAppRefund;
        /// <summary>
        /// Starts as an empty AppFormDetail so the owner check in Page_Load has an object to read
        /// even when no 'ano' was given.
        /// </summary>
        protected AppFormDetail appFormDetail = new AppFormDetail();

        protected void Page_Load(object sender, EventArgs e)
        {
            if (this.CurrentUser == null)
            {
                // The return address is built before the shop prefix is added. For example,
                // ShopFolder 'shop/' and ano 'A1' send the browser to
                // /shop/Login.aspx?ReturnUrl=/shop/MyRepairDetail.aspx?ano=A1.
                string RequestURL = "Login.aspx?ReturnUrl=/" + ShopFolder + "MyRepairDetail.aspx?ano=" + Request.QueryString["ano"];
                Response.Redirect("/" + ShopFolder + RequestURL);
                return;
            }
            if (this.CurrentUser.Name == "anonymous")
            {
                string Request1 = "index." + config.html;
                Response.Write(GetResourceString("MsgPleaseSignInFirst"));
                Response.Write(Utils.Redirect("/" + ShopFolder + Request1));
                // Response.End stops the request here, so the message and script redirect written
                // above are all that is sent.
                Response.End();
            }
            if (!this.IsPostBack)
            {
                if (Utils.ReqStrParams("ano", "") != "")
                {
                    string ano = Utils.ReqStrParams("ano", "");
                    int errorNum=0;
                    string errorMess="";
                    #region 取得相关联信息
                    // errorNum and errorMess are filled by the data layer but not inspected here,
                    // and the tables are taken by position.
                    DataSet ds = AppFormDB.GetAppFormRelateInfo(ano, ref errorNum, ref errorMess);
                    dtAppForm = ds.Tables[0];
                    dtAppPdt = ds.Tables[1];
                    dtAppOpLog = ds.Tables[2];
                    dtAppShipping = ds.Tables[3];
                    dtAppRefund = ds.Tables[4];
                    appFormDetail = AppFormDB.GetAppFormDetail(dtAppForm);
                    BindRelateInfo();
                    #endregion
                }
                // The ownership check runs only on the first load; button postbacks do not repeat
                // it.
                if (appFormDetail.MemberID != this.CurrentUser.MemberID)
                {
                    Response.Redirect("/" + ShopFolder + "MyRepaire.aspx");
                    return;
                }
                

            }

        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            InitializeComponent();
        }

        private void InitializeComponent()
        {
        }

        /// <summary>
        /// Maps a status code to its Chinese label: 1 approved, 0 unconfirmed, -1 not approved. Any
        /// other value yields an empty string.
        /// </summary>
        public string GetStatus(int status)
        {
            string statusText = "";
            switch (status)
            {
                case 1:
                    statusText = "申请通过";
                    break;
                case 0:
                    statusText = "未确认";
                    break;
                case -1:
                    statusText = "申请未通过";
                    break;
            }
            return statusText;
        }

        /// <summary>
        /// Must run after the tables and appFormDetail are loaded. It shows the application fields
        /// read-only and binds dtAppPdt to both dgAppPdt and rptAppPdt. It also pre-fills the
        /// editable return-sender fields from the application's receiver name, mobile, postcode and
        /// address.
        /// </summary>
        private void BindRelateInfo()
        {
            rblRepaireType.SelectedValue = appFormDetail.Type.ToString();
            rblRepaireType.Enabled = false;
            txtReason.Text = appFormDetail.Reason;
            txtReason.ReadOnly = true;
            rblRefundType.SelectedValue = appFormDetail.RefundType.ToString();
            rblRefundType.Enabled = false;
            txtBankName.Text = appFormDetail.BankName;
            txtBankName.ReadOnly = true;
            txtBankAccount.Text = appFormDetail.BankAccount;
            txtBankAccount.ReadOnly = true;
            txtAccountName.Text = appFormDetail.AccountName;
            txtAccountName.ReadOnly = true;
            txtReceiverAddress.Text = appFormDetail.ReceiverAddress;
            txtReceiverAddress.ReadOnly = true;
            txtReceiverName.Text = appFormDetail.ReceiverName;
            txtReceiverName.ReadOnly = true;
            txtMobile.Text = appFormDetail.Mobile;
            txtMobile.ReadOnly = true;
            txtAddTime.Text = appFormDetail.AddTime.ToString();
            txtAddTime.ReadOnly = true;
            txtReturnSenderName.Text = appFormDetail.ReceiverName;
            txtReturnSenderPhone.Text = appFormDetail.Mobile;
            txtReturnSenderPostalCode.Text = appFormDetail.ReceiverPostalcode;
            txtReturnSenderAddress.Text = appFormDetail.ReceiverAddress;
            rptAppOpLog.DataSource = dtAppOpLog;
            rptAppOpLog.DataBind();
            dgAppPdt.DataSource = dtAppPdt;
            dgAppPdt.DataBind();
            rptAppPdt.DataSource = dtAppPdt;
            rptAppPdt.DataBind();
            dgAppShippping.DataSource = dtAppShipping;
            dgAppShippping.DataBind();
            dgAppRefund.DataSource = dtAppRefund;
            dgAppRefund.DataBind();
        }

        protected void btnReturn_Click(object sender, EventArgs e)
        {
            AppShippingDetail shipping = new AppShippingDetail();
            int aid = Utils.ReqIntParams("aid", 0);
            string ano = Utils.ReqStrParams("ano", "");
            int errorNum = 0;
            string errorMess = "";
            shipping.AID = aid;
            shipping.ANo = ano;
            int type = Utils.ReqIntParams("type", 1);
            shipping.ShippName = txtReturnShippName.Text.Trim();
            shipping.ShippNo = txtReturnShippNo.Text.Trim();
            shipping.ShipType = txtReturnShipType.Text.Trim();
            decimal shippPrice;
            // A price that is not a valid decimal, such as 'abc', ends the handler with a message
            // before anything is saved.
            if (!decimal.TryParse(txtReturnShippPrice.Text.Trim(), out shippPrice))
            {
                Response.Write(Utils.ShowMsg("请输入正确的运费"));
                return;
            }
            shipping.ShippPrice = shippPrice;
            shipping.SenderName = txtReturnSenderName.Text.Trim();
            shipping.SenderPhone = txtReturnSenderPhone.Text.Trim();
            shipping.SenderPostalcode = txtReturnSenderPostalCode.Text.Trim();
            shipping.SenderAddress = txtReturnSenderAddress.Text.Trim();
            shipping.ReceiverName = txtReturnReceiverName.Text.Trim();
            shipping.ReceiverPhone = txtReturnReceiverPhone.Text.Trim();
            shipping.ReceiverPostalcode = txtReturnReceiverPostalCode.Text.Trim();
            shipping.ReceiverAddress = txtReturnReceiverAddress.Text.Trim();
            string remark = txtReturnRemark.Text.Trim();
            // The data layer sets errorNum to 0 on success, and its errorMess is shown in both
            // outcomes. Only success reloads the page, so after a failure the typed values stay
            // for another try.
            AppShippingDB.AddAppShipping(shipping, remark, this.CurrentUser.MemberID, this.CurrentUser.Name, true, type, ref errorNum, ref errorMess);
            if (errorNum == 0)
            {
                Response.Write(Utils.ShowMsg(errorMess));
                Response.Write(Utils.Redirect("/" + ShopFolder + "MyRepairDetail.aspx?ano=" + Request.QueryString["ano"]));
            }
            else
            {
                Response.Write(Utils.ShowMsg(errorMess));
            }
        }

        protected void btnSendConfirm_Click(object sender, EventArgs e)
        {
            int aid = Utils.ReqIntParams("aid", -1);
            string ano = Utils.ReqStrParams("ano", "");
            string remark = txtSendConfirmRemark.Text.Trim();
            int type = Utils.ReqIntParams("type", 1);
            // errorNum starts at 1, so the confirm counts as successful only if UpdateAppForm sets
            // it to 0. Either way the message is shown and the same detail page is reloaded.
            int errorNum = 1;
            string errorMess = "";
            AppFormDB.UpdateAppForm(aid, ano, this.CurrentUser.MemberID, this.CurrentUser.Name, "sendConfirm", 1, type, remark, ref errorNum, ref errorMess);
            if (errorNum == 0)
            {
                Response.Write(Utils.ShowMsg(errorMess));
                Response.Write(Utils.Redirect("/" + ShopFolder + "MyRepairDetail.aspx?ano=" + Request.QueryString["ano"]));
            }
            else
            {
                Response.Write(Utils.ShowMsg(errorMess));
                Response.Write(Utils.Redirect("/" + ShopFolder + "MyRepairDetail.aspx?ano=" + Request.QueryString["ano"]));
            }
        }
    }
}
