using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using MeltaRo.Common;
using MeltaRo.Utility;
using MeltaRo.Entity;

namespace MeltaRo.WebUI
{
    /// <summary>
    /// MyRefundDetail 的摘要说明。
    /// </summary>
    public class MyRefundDetail : WebUIBase
    {
        #region 字段定义

        DataTable dtAppForm, dtAppPdt, dtAppOpLog, dtAppShipping, dtAppRefund;    //数据表

        protected AppFormDetail appFormDetail = new AppFormDetail();

        #endregion

        #region 控件
        protected MeltaRo.WebUI.Modules.Header Header1;
        protected MeltaRo.WebUI.Modules.MemberMenu MemberMenu1;
        protected HtmlForm Form1;
        protected Repeater rptAppOpLog;
        protected TextBox txtOrderNo;
        protected TextBox txtApplicant;
        protected RadioButtonList rblRepaireType;
        protected TextBox txtReason;
        protected RadioButtonList rblRefundType;
        protected TextBox txtBankName;
        protected TextBox txtAccountName;
        protected TextBox txtBankAccount;
        protected TextBox txtReceiverAddress;
        protected TextBox txtReceiverName;
        protected TextBox txtMobile;
        protected TextBox txtAddTime;
        protected MeltaRo.WebUI.Modules.Helper Helper1;
        protected MeltaRo.WebUI.Modules.Footer Footer1;
        #endregion

        protected void Page_Load(object sender, System.EventArgs e)
        {
            string strReturn;
            if (CurrentUser == null)
            {
                strReturn = "Login.aspx?ReturnUrl=/" + ShopFolder + "MyRefundDetail.aspx?ano=" + Request.QueryString["ano"];
                Response.Redirect("/" + ShopFolder + strReturn);
            }
            else
            {
                if (CurrentUser.Name == "anonymous")
                {
                    strReturn = "index." + config.html;
                    Response.Write(GetResourceString("MsgPleaseSignInFirst"));
                    Response.Write(Utils.Redirect("/" + ShopFolder + strReturn));
                    Response.End();
                }

                if (!IsPostBack)
                {
                    #region 基本信息
                    if (Utils.ReqStrParams("ano", "") != "")
                    {
                        string appId = Utils.ReqStrParams("ano", "");
                        int msg = 0;
                        string errmes = "";
                        DataSet ds = AppFormDB.GetAppFormRelateInfo(appId, ref msg, ref errmes);
                        dtAppForm = ds.Tables[0];
                        dtAppPdt = ds.Tables[1];
                        dtAppOpLog = ds.Tables[2];
                        dtAppShipping = ds.Tables[3];
                        dtAppRefund = ds.Tables[4];

                        appFormDetail = AppFormDB.GetAppFormDetail(dtAppForm);

                        BindRelateInfo();
                    }
                    if (appFormDetail.MemberID != CurrentUser.MemberID)
                    {
                        Response.Redirect("/" + ShopFolder + "MyRefund.aspx");
                        return;
                    }

                    #endregion
                }

            }

        }

        #region Web 窗体设计器生成的代码
        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN： 该调用是 ASP.NET Web 窗体设计器所必需的。
            //
            base.OnInit(e);
            InitializeComponent();
        }

        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器
        /// 修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {

        }
        #endregion

        /// <summary>
        /// 得到申请单状态
        /// </summary>
        /// <param name="status"></param>
        /// <returns></returns>
        public string GetStatus(int status)
        {
            string strStatus = "";
            switch (status)
            {
                case 1:
                    strStatus = "申请通过";
                    break;
                case 0:
                    strStatus = "未确认";
                    break;
                case -1:
                    strStatus = "申请未通过";
                    break;
            }

            return strStatus;
        }

        /// <summary>
        /// 绑定数据
        /// </summary>
        private void BindRelateInfo()
        {
            #region 基本设置
            txtOrderNo.Text = appFormDetail.OrderNo;
            txtOrderNo.ReadOnly = false;
            txtApplicant.Text = appFormDetail.Applicant;
            txtApplicant.ReadOnly = false;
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
            #endregion

            #region 处理访问记录
            rptAppOpLog.DataSource = dtAppOpLog;
            rptAppOpLog.DataBind();
            #endregion
        }

    }
}
