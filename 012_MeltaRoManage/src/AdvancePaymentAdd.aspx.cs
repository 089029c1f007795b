/*
 * Records a manual advance-payment adjustment. Page_Load checks the AdvancePayment power, then the
 * add button reads the name, amount and remark from the form. It derives a sign from the amount
 * and passes everything to AdvancePaymentDB.AddAdvancePayment. The ref results then decide between
 * a success message with a redirect to AdvancePayment.aspx and showing the returned error text.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using MeltaRo.Common;
using MeltaRo.Utility;

namespace MeltaRo.Manage
{
    /// <summary>
    /// AdvancePaymentAdd 的摘要说明。
    /// </summary>
    public class AdvancePaymentAdd : AdminBase
    {
        protected HtmlForm Form1;
        protected Label lbTitle;
        protected TextBox txtName;
        protected TextBox txtCost;
        protected TextBox txtRemark;
        protected Button btnAdd;
        protected TextBox txtDoPeople;

        protected void Page_Load(object sender, System.EventArgs e)
        {
            CheckPower(CurrentAdmin.Powers.AdvancePayment);
        }

        #region Web 窗体设计器生成的代码
        override protected void OnInit(EventArgs e)
        {
            base.OnInit(e);
            InitializeComponent();
        }

        /// <summary>
        ///		设计器支持所需的方法 - 不要使用代码编辑器修改
        ///		此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {

        }
        #endregion

        protected void btnAdd_Click(object sender, System.EventArgs e)
        {
            // The user id is always sent as -1, so Name is the only account field taken from the
            // form.
            int Uid = -1;
            string Name = txtName.Text.Trim();

            // Decimal.Parse throws on empty or non-numeric input, and then no adjustment is
            // attempted.
            decimal Money = Decimal.Parse(txtCost.Text.Trim());
            // A negative amount gives -1, and zero or a positive amount gives 1; e.g. "-50" gives
            // -1 while "0" gives 1. The amount itself keeps its own sign.
            int IncreaseOrDecrease = Money < 0 ? -1 : 1;
            string dopeople = CurrentAdmin.AdminName;
            // A blank remark is replaced by a default text; a non-blank remark is stored
            // untrimmed.
            string rmk = (txtRemark.Text.Trim() != "") ? txtRemark.Text : "管理员修改预付款";

            int retval = 0;
            string returninfo = string.Empty;
            AdvancePaymentDB.AddAdvancePayment(Uid, Name, Money, IncreaseOrDecrease, dopeople, rmk, ref retval, ref returninfo);

            // A retval of 0 from the call means success; any other value comes with a message in
            // returninfo.
            if (retval.Equals(0))
            {
                Response.Write(Utils.ShowMsg("添加成功"));
                Response.Write(Utils.Redirect("AdvancePayment.aspx"));
            }
            else
            {
                Utils.ShowMsg2(this, returninfo);
            }
        }
    }
}
