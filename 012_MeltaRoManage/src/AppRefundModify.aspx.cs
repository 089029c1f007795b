/*
 * Shows a refund application found by the ano query value and lets an admin confirm it or record
 * the refund payment. On first load BindRelateInfo takes one DataSet of five tables (form,
 * products, operation log, shipping, refund). It fills read-only form fields and four repeaters
 * from them. Both buttons read aid, ano and other values from the request again. Each passes them
 * to a DB method that reports through ref resCode and resMessage, then writes that message and a
 * redirect script back to this page with ano URL-encoded.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Entity;
using MeltaRo.Utility;
using MeltaRo.Common;

namespace MeltaRo.Manage
{
    public class AppRefundModify : AdminBase
    {
        protected HtmlForm Form1;
        protected Repeater rptAppOpLog;
        protected RadioButtonList rblRepaireType;
        protected TextBox txtReason;
        protected RadioButtonList rblRefundType;
        protected TextBox txtBankName;
        protected TextBox txtBankAccount;
        protected TextBox txtAccountName;
        protected TextBox txtReceiverAddress;
        protected TextBox txtReceiverName;
        protected TextBox txtMobile;
        protected TextBox txtAddTime;
        protected Repeater rptAppPdt;
        protected Repeater rptAppShipping;
        protected Repeater rptAppRefund;
        protected TextBox txtConfirmRemark;
        protected Button btnConfirm;
        protected RadioButtonList rblPayMethod;
        protected TextBox txtRefundPayBank;
        protected TextBox txtRefundPayBankAccount;
        protected TextBox txtRefundPayerName;
        protected TextBox txtRefundBank;
        protected TextBox txtRefundBankAccount;
        protected TextBox txtRefundAccountName;
        protected TextBox txtRefundMoney;
        protected TextBox txtRefundOutTradeNo;
        protected TextBox txtRefundPayTime;
        protected TextBox txtRefundRemark;
        protected Button btnRefund;
		protected AppFormDetail appFormDetail = new AppFormDetail();
		protected AppRefundDetail appRefundDetail = new AppRefundDetail();
		/// <summary>
		/// Instance fields start as 0 and "" on every request, because a new page object serves
		/// each postback; the handlers set them again from the request.
		/// </summary>
		private int aid = 0;
		private string ano = "";
		private DataTable dtAppForm;
		private DataTable dtAppPdt;
		private DataTable dtAppOpLog;
		private DataTable dtAppShipping;
        private DataTable dtAppRefund;

        protected void Page_Load(object sender, System.EventArgs e)
        {
            if (!IsPostBack)
            {
                // Nothing is bound when ano is missing or empty.
                if (Utils.ReqStrParams("ano", "") != "")
                {
                    ano = Utils.ReqStrParams("ano", "");
                    BindRelateInfo();
                }
            }
        }

        private void BindRelateInfo()
        {
			int orderType = 0;
			string refOrderNo = "";
			
            DataSet ds = AppFormDB.GetAppFormRelateInfo(ano,ref orderType,ref refOrderNo);
			// The tables are taken by position, so the order returned by GetAppFormRelateInfo must
			// stay form, products, log, shipping, refund.
			dtAppForm = ds.Tables[0];
			dtAppPdt = ds.Tables[1];
			dtAppOpLog = ds.Tables[2];
			dtAppShipping =ds.Tables[3];
			dtAppRefund =ds.Tables[4];

			appFormDetail=AppFormDB.GetAppFormDetail(dtAppForm);
			// Setting a SelectedValue that is not among the radio items throws, so Type and
			// RefundType must match the list values.
			rblRepaireType.SelectedValue=appFormDetail.Type.ToString();
			rblRepaireType.Enabled=false;
			txtReason.Text=appFormDetail.Reason;
			txtReason.ReadOnly=true;
			rblRefundType.SelectedValue=appFormDetail.RefundType.ToString();
            rblRefundType.Enabled = false;
			txtBankName.Text=appFormDetail.BankName;
			txtBankName.ReadOnly=true;
			txtBankAccount.Text=appFormDetail.BankAccount;
			txtBankAccount.ReadOnly=true;
			txtAccountName.Text=appFormDetail.AccountName;
			txtAccountName.ReadOnly=true;
			txtReceiverAddress.Text=appFormDetail.ReceiverAddress;
			txtReceiverAddress.ReadOnly=true;
			txtReceiverName.Text=appFormDetail.ReceiverName;
			txtReceiverName.ReadOnly=true;
			txtMobile.Text=appFormDetail.Mobile;
			txtMobile.ReadOnly=true;
            txtAddTime.Text = appFormDetail.AddTime.ToString();
            txtAddTime.ReadOnly = true;

			appRefundDetail = AppRefundDB.GetAppRefundDetail(dtAppRefund);
            // RefundType 1 selects "1"; any other value selects "2".
            rblPayMethod.SelectedValue = appRefundDetail.RefundType==1?"1":"2";
			rptAppOpLog.DataSource=dtAppOpLog;
			rptAppOpLog.DataBind();

			rptAppPdt.DataSource=dtAppPdt;
			rptAppPdt.DataBind();

			rptAppShipping.DataSource=dtAppShipping;
			rptAppShipping.DataBind();

			rptAppRefund.DataSource=dtAppRefund;
			rptAppRefund.DataBind();

            //退款单审核后显示退款到银行信息
            if (appRefundDetail.IsConfirm == 1 && appRefundDetail.RefundType == 2)
            {
                txtRefundBank.Text = appRefundDetail.BankName;
                txtRefundBankAccount.Text = appRefundDetail.BankAccount;
                txtRefundMoney.Text = appRefundDetail.Money.ToString();
                txtRefundAccountName.Text = appRefundDetail.AccountName;
            }
            //退款余额
            txtRefundMoney.Text = appRefundDetail.Money.ToString();
        }

        protected void btnConfirm_Click(object sender, EventArgs e)
        {
            // Defaults are -1 for aid and 0 for the confirm status when the request lacks them.
            aid = Utils.ReqIntParams("aid", -1);
            ano = Utils.ReqStrParams("ano", "");
            string strValue = txtConfirmRemark.Text.Trim();
            int resCode = 1;
            string resMessage = "";
            int status = Utils.ReqIntParams("confirm", 0);
            // "isconfirm" names what is being updated, with status as its new value and the
            // trimmed remark as text.
            AppRefundDB.UpdateAppRefund(aid, ano, base.CurrentAdmin.AdminID, base.CurrentAdmin.AdminName, "isconfirm", status, strValue, ref resCode, ref resMessage);
            if (resCode == 0)
            {
                Response.Write(Utils.ShowMsg(resMessage));
                Response.Write(Utils.Redirect("AppRefundModify.aspx?from=list&ano=" + HttpUtility.UrlEncode(ano)));
            }
            else
            {
                Response.Write(Utils.ShowMsg(resMessage));
                Response.Write(Utils.Redirect("AppRefundModify.aspx?from=list&ano=" + HttpUtility.UrlEncode(ano)));
            }
        }

        protected void btnRefund_Click(object sender, EventArgs e)
        {
            ReceivePayDetail receivePayDetail = new ReceivePayDetail();
            aid = Utils.ReqIntParams("aid", -1);
            ano = Utils.ReqStrParams("ano", "");
            // Read from the request under the name rblPayMethod with -1 as default, while
            // PayMethod below stores the list's zero-based SelectedIndex instead of its value.
            int refundPayType = Utils.ReqIntParams("rblPayMethod", -1);
            receivePayDetail.OrderNo = Utils.ReqStrParams("orderno", "");
            receivePayDetail.Bank = txtRefundBank.Text.Trim();
            receivePayDetail.BankAccount = txtRefundBankAccount.Text.Trim();
            receivePayDetail.PayerName = txtRefundPayerName.Text.Trim();
            // Convert.ToDecimal throws on an empty or non-numeric amount, and this handler has no
            // catch.
            receivePayDetail.Money = Convert.ToDecimal(txtRefundMoney.Text.Trim());
            receivePayDetail.PayMethod = rblPayMethod.SelectedIndex;
            receivePayDetail.WorkPeople = base.CurrentAdmin.RealName;
            // A blank time leaves PayTime as the object already holds it.
            if (txtRefundPayTime.Text.Trim() != "")
                receivePayDetail.PayTime = Convert.ToDateTime(txtRefundPayTime.Text.Trim());
            receivePayDetail.Status = 1;
            receivePayDetail.Remark = txtRefundRemark.Text.Trim();
            receivePayDetail.IsReceive = false;

            receivePayDetail.OutTradeNo = txtRefundOutTradeNo.Text.Trim();
            receivePayDetail.PayBank = txtRefundPayBank.Text.Trim();
            receivePayDetail.PayBankAccount = txtRefundPayBankAccount.Text.Trim();
            int resCode = 1;
            string resMessage = "";
            // Both result codes are handled the same way: message first, then a redirect back to
            // this application.
            ReceivePayDB.AddReceivePay(refundPayType, receivePayDetail,aid,ano, base.CurrentAdmin.AdminID, base.CurrentAdmin.AdminName, ref resCode, ref resMessage);
            if (resCode == 0)
            {
                Response.Write(Utils.ShowMsg(resMessage));
                Response.Write(Utils.Redirect("AppRefundModify.aspx?from=list&ano=" + HttpUtility.UrlEncode(ano)));
            }
            else
            {
                Response.Write(Utils.ShowMsg(resMessage));
                Response.Write(Utils.Redirect("AppRefundModify.aspx?from=list&ano=" + HttpUtility.UrlEncode(ano)));
            }

        }
    }
}
