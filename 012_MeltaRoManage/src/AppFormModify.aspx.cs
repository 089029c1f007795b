/*
 * Runs the admin detail page for one application form, identified by the "ano" query value. On
 * first load, a single AppFormDB call returns five tables read by position (form, products,
 * operation log, shipping, refunds), and BindRelateInfo shows them as locked fields and repeaters
 * while pre-filling the editable shipment forms. Each button handler reads aid, ano and usually
 * type from the query string and takes the remaining values from its own text boxes. It then calls
 * one store method: UpdateAppForm with an action string for the three confirmations, AddAppRefund
 * for refunds, or AddAppShipping with a false/true flag for outgoing and return shipments. Every
 * handler ends by showing the returned message and redirecting to this page with the same ano,
 * which reloads the form through the first-load path.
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
using MeltaRo.Utility;
using MeltaRo.Entity;
using MeltaRo.DBUtility;

namespace MeltaRo.Manage
{
    public class AppFormModify : AdminBase
    {

        /// <summary>
        /// These tables are filled only in the first-load branch of Page_Load and are read by
        /// BindRelateInfo in the same request; on postbacks they stay null.
        /// </summary>
        private DataTable dtAppForm;
        private DataTable dtAppPdt;
        private DataTable dtAppOpLog;
        private DataTable dtAppShipping;
        private DataTable dtAppRefund;
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.Repeater rptAppOpLog;
        protected System.Web.UI.WebControls.RadioButtonList rblRepaireType;
        protected System.Web.UI.WebControls.TextBox txtReason;
        protected System.Web.UI.WebControls.RadioButtonList rblRefundType;
        protected System.Web.UI.WebControls.TextBox txtBankName;
        protected System.Web.UI.WebControls.TextBox txtBankAccount;
        protected System.Web.UI.WebControls.TextBox txtAccountName;
        protected System.Web.UI.WebControls.TextBox txtReceiverAddress;
        protected System.Web.UI.WebControls.TextBox txtReceiverName;
        protected System.Web.UI.WebControls.TextBox txtMobile;
        protected System.Web.UI.WebControls.TextBox txtAddTime;
        protected System.Web.UI.WebControls.Repeater rptAppPdt;
        protected System.Web.UI.WebControls.Repeater rptAppShipping;
        protected System.Web.UI.WebControls.Repeater rptAppRefund;
        protected System.Web.UI.WebControls.TextBox txtConfirmRemark;
        protected System.Web.UI.WebControls.Button btnConfirm;
        protected System.Web.UI.WebControls.TextBox txtReturnConfirmRemark;
        protected System.Web.UI.WebControls.Button btnReturnConfirm;
        protected System.Web.UI.WebControls.RadioButtonList rblPayMethod;
        protected System.Web.UI.WebControls.TextBox txtRefundMoney;
        protected System.Web.UI.WebControls.TextBox txtDeductMoney;
        protected System.Web.UI.WebControls.TextBox txtRefundBankName;
        protected System.Web.UI.WebControls.TextBox txtRefundBankAccount;
        protected System.Web.UI.WebControls.TextBox txtRefundAccountName;
        protected System.Web.UI.WebControls.TextBox txtRefundRealName;
        protected System.Web.UI.WebControls.TextBox txtRefundMobile;
        protected System.Web.UI.WebControls.TextBox txtRefundRemark;
        protected System.Web.UI.WebControls.TextBox txtRefundMemberID;
        protected System.Web.UI.WebControls.TextBox txtRefundType;
        protected System.Web.UI.WebControls.Button btnRefund;
        protected System.Web.UI.WebControls.TextBox txtSendShippName;
        protected System.Web.UI.WebControls.TextBox txtSendShippNo;
        protected System.Web.UI.WebControls.TextBox txtSendShipType;
        protected System.Web.UI.WebControls.TextBox txtSendShippPrice;
        protected System.Web.UI.WebControls.TextBox txtSendSenderName;
        protected System.Web.UI.WebControls.TextBox txtSendSenderPhone;
        protected System.Web.UI.WebControls.TextBox txtSendSenderPostalcode;
        protected System.Web.UI.WebControls.TextBox txtSendSenderAddress;
        protected System.Web.UI.WebControls.TextBox txtSendReceiverName;
        protected System.Web.UI.WebControls.TextBox txtSendReceiverPhone;
        protected System.Web.UI.WebControls.TextBox txtSendReceiverPostalcode;
        protected System.Web.UI.WebControls.TextBox txtSendReceiverAddress;
        protected System.Web.UI.WebControls.TextBox txtSendRemark;
        protected System.Web.UI.WebControls.Button btnSend;
        protected System.Web.UI.WebControls.TextBox txtReturnShippName;
        protected System.Web.UI.WebControls.TextBox txtReturnShippNo;
        protected System.Web.UI.WebControls.TextBox txtReturnShipType;
        protected System.Web.UI.WebControls.TextBox txtReturnShippPrice;
        protected System.Web.UI.WebControls.TextBox txtReturnSenderName;
        protected System.Web.UI.WebControls.TextBox txtReturnSenderPhone;
        protected System.Web.UI.WebControls.TextBox txtReturnSenderPostalCode;
        protected System.Web.UI.WebControls.TextBox txtReturnSenderAddress;
        protected System.Web.UI.WebControls.TextBox txtReturnReceiverName;
        protected System.Web.UI.WebControls.TextBox txtReturnReceiverPhone;
        protected System.Web.UI.WebControls.TextBox txtReturnReceiverPostalCode;
        protected System.Web.UI.WebControls.TextBox txtReturnReceiverAddress;
        protected System.Web.UI.WebControls.TextBox txtReturnRemark;
        protected System.Web.UI.WebControls.Button btnReturn;
        protected System.Web.UI.WebControls.TextBox txtSendConfirmRemark;
        protected System.Web.UI.WebControls.Button btnSendConfirm;


        /// <summary>
        /// This starts as an empty AppFormDetail and is replaced only by BindRelateInfo; on
        /// postbacks it stays the empty instance.
        /// </summary>
        protected AppFormDetail appFormDetail = new AppFormDetail();
        /// <summary>
        /// Only btnRefund_Click and btnSend_Click assign these fields; the other handlers declare
        /// locals with the same names that hide them.
        /// </summary>
        protected int aid = 0;
        protected string ano = "";

        protected void Page_Load(object sender, System.EventArgs e)
        {
           
            if (!IsPostBack)
            {
                // Without a non-empty ano, nothing is loaded or bound, and the page renders with
                // its controls empty.
                if (Utils.ReqStrParams("ano", "") != "")
                {
                    string anoTmp = Utils.ReqStrParams("ano", "");
                    int aidTmp = 0;
                    string msg = "";
                    // The code depends on the table order in the returned DataSet: index 0 is the
                    // form, 1 the products, 2 the log, 3 the shipping and 4 the refunds.
                    DataSet ds = AppFormDB.GetAppFormRelateInfo(anoTmp, ref aidTmp, ref msg);
                    dtAppForm = ds.Tables[0];
                    dtAppPdt = ds.Tables[1];
                    dtAppOpLog = ds.Tables[2];
                    dtAppShipping = ds.Tables[3];
                    dtAppRefund = ds.Tables[4];

                    BindRelateInfo();

                }
            }

        }


        private void BindRelateInfo()
        {

            // GetAppFormDetail turns the form table into an AppFormDetail, and every field below
            // is read from that object.
            appFormDetail = AppFormDB.GetAppFormDetail(dtAppForm);
            rblRepaireType.SelectedValue = appFormDetail.Type.ToString();
            // The applicant's own request data is shown locked: lists are disabled and text boxes
            // are read-only.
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

            // The return-shipment sender fields start out as the applicant's receiver details and
            // stay editable, so the admin can correct them before btnReturn_Click reads them.
            txtReturnSenderName.Text = appFormDetail.ReceiverName;
            txtReturnSenderPhone.Text = appFormDetail.Mobile;
            txtReturnSenderPostalCode.Text = appFormDetail.ReceiverPostalcode;
            txtReturnSenderAddress.Text = appFormDetail.ReceiverAddress;

            // RefundType 1 selects "1", and any other value selects "2"; for example, RefundType 3
            // selects "2".
            rblPayMethod.SelectedValue = appFormDetail.RefundType == 1 ? "1" : "2";
            rblPayMethod.Enabled = false;

            rptAppOpLog.DataSource = dtAppOpLog;
            rptAppOpLog.DataBind();

            rptAppPdt.DataSource = dtAppPdt;
            rptAppPdt.DataBind();

            rptAppShipping.DataSource = dtAppShipping;
            rptAppShipping.DataBind();

            rptAppRefund.DataSource = dtAppRefund;
            rptAppRefund.DataBind();

            // For a return, the outgoing shipment reverses the stored shipping record: that
            // record's receiver becomes the sender here, and its sender becomes the receiver.
            if (appFormDetail.IsReturn)
            {
                AppShippingDetail appShippingDetail = AppShippingDB.GetAppShippingDetail(dtAppShipping);
                txtSendSenderName.Text = appShippingDetail.ReceiverName;
                txtSendSenderPhone.Text = appShippingDetail.ReceiverPhone;
                txtSendSenderPostalcode.Text = appShippingDetail.ReceiverPostalcode;
                txtSendSenderAddress.Text = appShippingDetail.ReceiverAddress;

                txtSendReceiverName.Text = appShippingDetail.SenderName;
                txtSendReceiverPhone.Text = appShippingDetail.SenderPhone;
                txtSendReceiverPostalcode.Text = appShippingDetail.SenderPostalcode;
                txtSendReceiverAddress.Text = appShippingDetail.SenderAddress;
            }

            // The refund amount is shown, locked, only for Type 1 or 4; for other types the box
            // keeps whatever it already held.
            if (appFormDetail.Type == 1 || appFormDetail.Type == 4)
            {
                txtRefundMoney.Text = appFormDetail.RefundMoney.ToString();
                txtRefundMoney.ReadOnly = true;
            }
        }
        /// <summary>
        /// This confirms or rejects the form through the "isconfirm" action. The confirm query
        /// value defaults to 2, type defaults to 0 and aid defaults to -1 when absent; the admin's
        /// AdminName is the name recorded.
        /// </summary>
        protected void btnConfirm_Click(object sender, System.EventArgs e)
        {

            int aid = Utils.ReqIntParams("aid", -1);
            string ano = Utils.ReqStrParams("ano", "");
            string remark = txtConfirmRemark.Text.Trim();
            int IsSucceed = 1;
            string exist_Message = "";
            int Type = Utils.ReqIntParams("type", 0);

            int ConfirmStatus = Utils.ReqIntParams("confirm", 2);

            // UpdateAppForm reports back through IsSucceed and exist_Message by ref; they start at
            // 1 and empty before the call.
            AppFormDB.UpdateAppForm(aid, ano, CurrentAdmin.AdminID, CurrentAdmin.AdminName, "isconfirm", ConfirmStatus,Type, remark, ref IsSucceed, ref exist_Message);
            // Whatever IsSucceed comes back as, the returned message is shown and the browser is
            // sent to this page again for the same ano.
            if (IsSucceed == 0)
            {
                Response.Write(Utils.ShowMsg(exist_Message));
                Response.Write(Utils.Redirect("AppFormModify.aspx?from=list&ano=" + ano));
            }
            else
            {
                Response.Write(Utils.ShowMsg(exist_Message));
                Response.Write(Utils.Redirect("AppFormModify.aspx?from=list&ano=" + ano));
            }
        }

        /// <summary>
        /// This records a refund through AddAppRefund, logged with the admin's RealName.
        /// </summary>
        protected void btnRefund_Click(object sender, System.EventArgs e)
        {
            string remark = txtRefundRemark.Text.Trim();
           aid = Utils.ReqIntParams("aid", -1);
          ano = Utils.ReqStrParams("ano", "");

          // The amount comes from txtDeductMoney, not txtRefundMoney. Convert.ToDecimal throws a
          // FormatException for empty or non-numeric text, so that case never reaches
          // AddAppRefund.
          decimal refundMoney = Convert.ToDecimal(txtDeductMoney.Text.Trim());

            int IsSucceed = 1;
            string exist_Message = "";


            AppRefundDB.AddAppRefund(aid,ano,CurrentAdmin.AdminID,CurrentAdmin.RealName, refundMoney, remark, ref IsSucceed, ref exist_Message);

            if (IsSucceed == 0)
            {
                Response.Write(Utils.ShowMsg(exist_Message));
                Response.Write(Utils.Redirect("AppFormModify.aspx?from=list&ano=" + ano));
            }
            else
            {
                Response.Write(Utils.ShowMsg(exist_Message));
                Response.Write(Utils.Redirect("AppFormModify.aspx?from=list&ano=" + ano));
            }
        }

        /// <summary>
        /// This records the outgoing shipment. The freight is validated first, and on bad input a
        /// message is written and the handler returns before anything is built or stored.
        /// </summary>
        protected void btnSend_Click(object sender, System.EventArgs e)
        {
            AppShippingDetail appShippingDetail = new AppShippingDetail();
            string remark = txtSendRemark.Text.Trim();
            decimal shippPrice;
            if (!decimal.TryParse(txtSendShippPrice.Text.Trim(), out shippPrice))
            {
                Response.Write(Utils.ShowMsg("请输入正确的运费"));
                return;
            }
            appShippingDetail.ShippPrice = shippPrice;
            aid = Utils.ReqIntParams("aid", -1);
            ano = Utils.ReqStrParams("ano", "");
            // AID and ANo are read from the query again rather than copied from the fields just
            // set; the values are the same.
            appShippingDetail.AID = Utils.ReqIntParams("aid", -1);
            appShippingDetail.ANo = Utils.ReqStrParams("ano", "");
            appShippingDetail.ShippName = txtSendShippName.Text.Trim();
            appShippingDetail.ShippNo = txtSendShippNo.Text.Trim();
            appShippingDetail.ShipType = txtSendShipType.Text.Trim();
            appShippingDetail.SenderName = txtSendSenderName.Text.Trim();
            appShippingDetail.SenderPhone = txtSendSenderPhone.Text.Trim();
            appShippingDetail.SenderPostalcode = txtSendSenderPostalcode.Text.Trim();
            appShippingDetail.SenderAddress = txtSendSenderAddress.Text.Trim();
            appShippingDetail.ReceiverName = txtSendReceiverName.Text.Trim();
            appShippingDetail.ReceiverPhone = txtSendReceiverPhone.Text.Trim();
            appShippingDetail.ReceiverPostalcode = txtSendReceiverPostalcode.Text.Trim();
            appShippingDetail.ReceiverAddress = txtSendReceiverAddress.Text.Trim();
            // type defaults to 1 here, unlike btnConfirm_Click where it defaults to 0.
            int Type = Utils.ReqIntParams("type", 1);
            int IsSucceed = 1;
            string exist_Message = "";


            // The false flag is the only difference between this call and the one in
            // btnReturn_Click, which passes true; the name recorded here is AdminName.
            AppShippingDB.AddAppShipping(appShippingDetail, remark, CurrentAdmin.AdminID, CurrentAdmin.AdminName, false, Type, ref IsSucceed, ref exist_Message);

            if (IsSucceed == 0)
            {
                Response.Write(Utils.ShowMsg(exist_Message));
                Response.Write(Utils.Redirect("AppFormModify.aspx?from=list&ano=" + ano));
            }
            else
            {
                Response.Write(Utils.ShowMsg(exist_Message));
                Response.Write(Utils.Redirect("AppFormModify.aspx?from=list&ano=" + ano));
            }
        }

        /// <summary>
        /// This handles the "checkconfirm" action, with the status query value defaulting to 0 and
        /// type to 1.
        /// </summary>
        protected void btnReturnConfirm_Click(object sender, System.EventArgs e)
        {

            int aid = Utils.ReqIntParams("aid", -1);
            string ano = Utils.ReqStrParams("ano", "");
            string remark = txtReturnConfirmRemark.Text.Trim();
            int Type = Utils.ReqIntParams("type", 1);
            int checkstatus = Utils.ReqIntParams("status", 0);
           
      
            int IsSucceed = 1;
            string exist_Message = "";
            AppFormDB.UpdateAppForm(aid, ano, CurrentAdmin.AdminID, CurrentAdmin.AdminName, "checkconfirm", checkstatus, Type, remark, ref IsSucceed, ref exist_Message);
            if (IsSucceed == 0)
            {
                Response.Write(Utils.ShowMsg(exist_Message));
                Response.Write(Utils.Redirect("AppFormModify.aspx?from=list&ano=" + ano));
            }
            else
            {
                Response.Write(Utils.ShowMsg(exist_Message));
                Response.Write(Utils.Redirect("AppFormModify.aspx?from=list&ano=" + ano));
            }

        }

        /// <summary>
        /// This records the customer's return shipment from the return fields that BindRelateInfo
        /// pre-filled, with aid defaulting to 0 rather than -1.
        /// </summary>
        protected void btnReturn_Click(object sender, System.EventArgs e)
        {
            AppShippingDetail appShippingDetail = new AppShippingDetail();
            int aid = Utils.ReqIntParams("aid", 0);
            string ano = Utils.ReqStrParams("ano", "");
            int IsSucceed = 0;
            string exist_Message = "";
            appShippingDetail.AID = aid;
            appShippingDetail.ANo = ano;
            int Type = Utils.ReqIntParams("type", 1);
            appShippingDetail.ShippName = txtReturnShippName.Text.Trim();
            appShippingDetail.ShippNo = txtReturnShippNo.Text.Trim();
            appShippingDetail.ShipType = txtReturnShipType.Text.Trim();
            decimal shippPrice;
            // The freight check runs after some fields are already set on the new object, but
            // returning here still stores nothing.
            if (!decimal.TryParse(txtReturnShippPrice.Text.Trim(), out shippPrice))
            {
                Response.Write(Utils.ShowMsg("请输入正确的运费"));
                return;
            }
            appShippingDetail.ShippPrice = shippPrice;
            appShippingDetail.SenderName = txtReturnSenderName.Text.Trim();
            appShippingDetail.SenderPhone = txtReturnSenderPhone.Text.Trim();
            appShippingDetail.SenderPostalcode = txtReturnSenderPostalCode.Text.Trim();
            appShippingDetail.SenderAddress = txtReturnSenderAddress.Text.Trim();
            appShippingDetail.ReceiverName = txtReturnReceiverName.Text.Trim();
            appShippingDetail.ReceiverPhone = txtReturnReceiverPhone.Text.Trim();
            appShippingDetail.ReceiverPostalcode = txtReturnReceiverPostalCode.Text.Trim();
            appShippingDetail.ReceiverAddress = txtReturnReceiverAddress.Text.Trim();
            string remark = txtReturnRemark.Text.Trim();
            // Passing true marks this as the return shipment; the admin is recorded by RealName.
            AppShippingDB.AddAppShipping(appShippingDetail, remark, CurrentAdmin.AdminID, CurrentAdmin.RealName, true, Type, ref IsSucceed, ref exist_Message);

            if (IsSucceed == 0)
            {
                Response.Write(Utils.ShowMsg(exist_Message));
                Response.Write(Utils.Redirect("AppFormModify.aspx?from=list&ano=" + ano));
            }
            else
            {
                Response.Write(Utils.ShowMsg(exist_Message));
                Response.Write(Utils.Redirect("AppFormModify.aspx?from=list&ano=" + ano));
            }
        }

        /// <summary>
        /// This handles the "sendConfirm" action. The status is always 1, because no query value is
        /// read for it.
        /// </summary>
        protected void btnSendConfirm_Click(object sender, System.EventArgs e)
        {

            int aid = Utils.ReqIntParams("aid", -1);
            string ano = Utils.ReqStrParams("ano", "");
            string remark = txtSendConfirmRemark.Text.Trim();
            int Type = Utils.ReqIntParams("type", 1);
            int IsSucceed = 1;
            string exist_Message = "";
            AppFormDB.UpdateAppForm(aid, ano, CurrentAdmin.AdminID, CurrentAdmin.RealName, "sendConfirm",1, Type, remark, ref IsSucceed, ref exist_Message);
            if (IsSucceed == 0)
            {
                Response.Write(Utils.ShowMsg(exist_Message));
                Response.Write(Utils.Redirect("AppFormModify.aspx?from=list&ano=" + ano));
            }
            else
            {
                Response.Write(Utils.ShowMsg(exist_Message));
                Response.Write(Utils.Redirect("AppFormModify.aspx?from=list&ano=" + ano));
            }
        }
    }
}
