/*
 * Shows one after-sales repair request, chosen by the ID query value, to an admin with the Service
 * power, and lets the admin record the shipment going back to the member. On the first GET,
 * Page_Load loads the record through RepairDB and fills the labels. The shipping panels are filled
 * only when the request is confirmed and the member's shipment status is 1. Three other paths
 * write back through RepairDB using the same ID: an ajax request with type and Action that updates
 * IsConfirm and ends the response, the ship button that saves the admin's send details, and the
 * receive button that sets AdminShipStatus. Both button handlers answer with a message and a
 * redirect back to this page.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using MeltaRo.Common;
using MeltaRo.Entity;
using MeltaRo.Utility;

namespace MeltaRo.Manage
{
    /// <summary>
    /// 售后查看详情
    /// </summary>
    public class RepairDetail : AdminBase
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.Label lbOrderNo;
        protected System.Web.UI.WebControls.Label lbProductNo;
        protected System.Web.UI.WebControls.Label lbProductName;
        protected System.Web.UI.WebControls.Label lbRepairType;
        protected System.Web.UI.WebControls.Label lbMemberName;
        protected System.Web.UI.WebControls.Label lbAddTime;
        protected System.Web.UI.WebControls.Label lbMemberRemark;
        protected System.Web.UI.WebControls.RadioButtonList rblConfirm;
        protected System.Web.UI.WebControls.Label lbUserShipName;
        protected System.Web.UI.WebControls.Label lbUserShipPrice;
        protected System.Web.UI.WebControls.Label lbUserShipNo;
        protected System.Web.UI.WebControls.Label lbUserShipPostalCode;
        protected System.Web.UI.WebControls.Label lbUserShipAddress;
        protected System.Web.UI.WebControls.Label lbUserName;
        protected System.Web.UI.WebControls.Label lbUserPhone;
        protected System.Web.UI.WebControls.Label lbUserAddress;
        protected System.Web.UI.WebControls.Label lbUserPostalCode;
        protected System.Web.UI.WebControls.CheckBox cbxReceived;
        protected System.Web.UI.WebControls.Button btnChangeReceiveStatus;
        protected System.Web.UI.WebControls.CheckBox cbFinished;
        protected System.Web.UI.WebControls.TextBox txtUserReceiveName;
        protected System.Web.UI.WebControls.TextBox txtAdminShipName;
        protected System.Web.UI.WebControls.TextBox txtUserReceivePhone;
        protected System.Web.UI.WebControls.TextBox txtAdminShipNo;
        protected System.Web.UI.WebControls.TextBox txtUserReceiveAddress;
        protected System.Web.UI.WebControls.TextBox txtAdminShipPrice;
        protected System.Web.UI.WebControls.TextBox txtUserReceivePost;
        protected System.Web.UI.WebControls.TextBox txtAdminRemark;
        protected System.Web.UI.WebControls.Button btnSubmitShip;
        /// <summary>
        /// Loaded only on the first GET. On postbacks it stays a fresh empty instance, because the
        /// handlers read form fields and the query string instead.
        /// </summary>
        public RepairDetails detail = new RepairDetails();
        #region 窗体事件

        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs before any branch, so the ajax path and both buttons are checked too.
            CheckPower(CurrentAdmin.Powers.Service);
            if (!IsPostBack)
            {
                
                // ID must be present and numeric, or int.Parse throws.
                detail = new RepairDB().GetRepairDetails(int.Parse(Request.QueryString["ID"]));
                lbProductNo.Text = detail.ProductNo;
                lbProductName.Text = detail.ProductName;
                // Only RepairType 1 and 2 get a text; any other value leaves the label as the
                // markup sets it.
                switch (detail.RepairType)
                {
                    case 1:
                        lbRepairType.Text = "返修";
                        break;
                    case 2:
                        lbRepairType.Text = "换货";
                        break;
                }
                lbMemberName.Text = MemberDB.GetMemberNameByMemberID(detail.MemberID);
                lbAddTime.Text = detail.AddTime.ToString();
                lbOrderNo.Text = detail.OrderNo;
                lbMemberRemark.Text = detail.MemberRemark;

                try
                {
                    // Setting SelectedValue throws when no list item has that value. The empty
                    // catch leaves the list unselected in that case.
                    rblConfirm.SelectedValue = detail.IsConfirm.ToString();
                }
                catch { }
                //如果已经确认
                if (detail.IsConfirm == 1 && detail.MemberShipStatus == 1)
                {
                    // Once confirmed and shipped by the member, the confirmation choice is locked
                    // and both the member's shipment and the editable reply fields are shown.
                    rblConfirm.Enabled = false;
                    //显示会员发货地址
                    lbUserShipName.Text = detail.ShippingName;
                    lbUserShipNo.Text = detail.ShippingNo;
                    lbUserShipPrice.Text = detail.ShippingPrice.ToString();
                    // The member shipped to the admin side, so the admin address and postal code
                    // show where that parcel was sent.
                    lbUserShipAddress.Text = detail.AdminAddress ;
                    lbUserShipPostalCode.Text = detail.AdminPostalcode ;
                    lbUserName.Text = detail.SenderName;
                    lbUserPhone.Text = detail.SenderPhone;
                    lbUserPostalCode.Text = detail.SenderPostalcode;
                    lbUserAddress.Text = detail.SenderAddress;

                    //显示我方发货信息
                    txtUserReceiveName.Text = detail.SenderName;
                    txtUserReceivePhone.Text = detail.SenderPhone;
                    txtUserReceiveAddress.Text = detail.SenderAddress;
                    txtUserReceivePost.Text = detail.SenderPostalcode;
                    txtAdminShipName.Text = detail.AdminShipName;
                    txtAdminShipNo.Text = detail.AdminShipNo;
                    txtAdminShipPrice.Text = detail.AdminShipPrice.ToString();
                    txtAdminRemark.Text = detail.AdminRemark;
                    // As read here, any value above 0 means the admin has marked the item
                    // received, and 2 also means it has been sent back. Each stage disables its
                    // own controls so it is not repeated from the page.
                    if (detail.AdminShipStatus > 0)
                    {
                        cbxReceived.Checked = true;
                        cbxReceived.Enabled = false;
                        btnChangeReceiveStatus.Enabled = false;
                    }
                    if (detail.AdminShipStatus == 2)
                    {
                        cbFinished.Checked = true;
                        cbFinished.Text = "已发货";
                        cbFinished.Enabled = false;
                        btnSubmitShip.Enabled = false;
                    }
                }
            }
            // Checked on every request, postbacks included. When both values are present the page
            // acts as an ajax endpoint, and Response.End stops the normal page output.
            if (Request.QueryString["type"] != null && Request.QueryString["Action"] != null)
            {
                switch (Request.QueryString["Action"])
                {
                    case "ChangeConfirm":
                        ChangeConfirm();
                        break;
                }

                Response.End();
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
        /// 改变处理状态或相关数据
        /// </summary>
        private void ChangeConfirm()
        {
            // The update count is the whole response body for the calling script to read. ID and
            // IsConfirm must both parse as integers.
            int result = new RepairDB().UpdateStatus(int.Parse(Request.QueryString["ID"]), "IsConfirm", int.Parse(Request.QueryString["IsConfirm"]));
            Response.Write(result);
        }

        #endregion
        /// <summary>
        /// 通知会员发货信息
        /// 不需验证是否是已经发货，可多次通知
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnSubmitShip_Click(object sender, EventArgs e)
        {
            decimal adminShipPrice;
            // The price is checked before any write, so a bad price leaves the record untouched.
            if (!decimal.TryParse(txtAdminShipPrice.Text.Trim(), out adminShipPrice))
            {
                Response.Write(Utils.ShowMsg("运费格式不正确"));
                return;
            }
            // Every text field is trimmed and stored as typed, empty strings included.
            int result = new RepairDB().UpdateAdminSendInfo(int.Parse(Request.QueryString["ID"]), txtAdminShipName.Text.Trim(), txtAdminShipNo.Text.Trim(),adminShipPrice, txtUserReceiveName.Text.Trim(), txtUserReceiveAddress.Text.Trim(), txtUserReceivePhone.Text.Trim(), txtUserReceivePost.Text.Trim(), txtAdminRemark.Text.Trim(), 1);
            if (result > 0)
            {
                Response.Write(Utils.ShowMsg("操作成功"));
            }
            // The redirect is written whether or not the update succeeded, so a failed save
            // returns to the page without a message.
            Response.Write(Utils.Redirect("RepairDetail.aspx?ID=" + Request.QueryString["ID"]));
        }

        protected void btnChangeReceiveStatus_Click(object sender, EventArgs e)
        {
            // Unchecking writes 0, so while the button is enabled it can also clear the received
            // state. It only ever sets 0 or 1, never 2.
            int AdminShipStatus = 0;
            if (cbxReceived.Checked)
            {
                AdminShipStatus = 1;
            }
            int result = new RepairDB().UpdateStatus(int.Parse(Request.QueryString["ID"]), "AdminShipStatus", AdminShipStatus);
            if(result>0)
            {
                Response.Write(Utils.ShowMsg("操作成功"));
            }
            Response.Write(Utils.Redirect("RepairDetail.aspx?ID=" + Request.QueryString["ID"]));
        }
    }//end
}
