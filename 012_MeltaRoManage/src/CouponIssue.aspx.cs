/*
 * Issues a chosen coupon to a member from the admin console. Page_Load checks the CouponsIssue
 * power on every request and fills the dropdown only on first view, with coupons from
 * CouponDB.GetWaitIssueCoupon placed behind a "-1" placeholder. btnIssue_Click parses the form and
 * passes it, together with the admin's id and name, to CouponDB.CouponIssue. That call reports
 * back through a ref result code and message, and 0 means success.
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
using MeltaRo.DBUtility;
using MeltaRo.Utility;
//优惠券发放
namespace MeltaRo.Manage
{
    public class CouponIssue : AdminBase
    {
        protected HtmlHead Head1;
        protected Label lbTitle2;
        protected HtmlForm Form1;
        protected Label lbTitle;
        protected DropDownList ddlCoupon;
        protected TextBox txtMemberName;
        protected TextBox txtNumber;
        protected TextBox txtValidity;
        protected TextBox txtSendReason;
        protected Button btnIssue;
        protected Button btnReset;

        protected void Page_Load(object sender, EventArgs e)
        {
            // The check runs before the IsPostBack test, so button postbacks need the power too.
            CheckPower(CurrentAdmin.Powers.CouponsIssue);
            if (!this.IsPostBack)
            {
                BindCoupon();
            }
        }

        private void BindCoupon()
        {
            DataTable dt = MeltaRo.Utility.CouponDB.GetWaitIssueCoupon();
            this.ddlCoupon.Items.Clear();
            // AppendDataBoundItems keeps the placeholder added below when DataBind adds the coupon
            // rows, and the Clear above stops items from piling up.
            ddlCoupon.AppendDataBoundItems = true;
            ListItem li = new ListItem("请选择优惠券", "-1");
            ddlCoupon.Items.Add(li);
            ddlCoupon.DataSource = dt.DefaultView;
            ddlCoupon.DataTextField = "CouponName";
            ddlCoupon.DataValueField = "CouponID";
            ddlCoupon.DataBind();
        }

        protected void btnIssue_Click(object sender, EventArgs e)
        {
            // The result starts at 1, so the success branch runs only if CouponIssue sets it to 0.
            int _ret = 1;
            string _reason = "";
            // The placeholder's value of -1 is passed on unchanged, while int.Parse and
            // Convert.ToInt32 throw on non-numeric validity or number text.
            int couponID = Convert.ToInt32(ddlCoupon.SelectedValue);
            string memberName = txtMemberName.Text.Trim();
            int date = int.Parse(txtValidity.Text.Trim());
            int count = Convert.ToInt32(txtNumber.Text.Trim());
            int resultCount = 0;
            string sendReason = txtSendReason.Text.Trim();
            //默认为否
            bool gift = false;
            //管理系统
            byte type = 5;
            //备注
            string remark = null;
            int adminID = this.CurrentAdmin.AdminID;
            string adminName = this.CurrentAdmin.RealName;
            MeltaRo.Utility.CouponDB.CouponIssue(couponID, memberName, date, count, type, resultCount, sendReason, gift, remark, adminID, adminName, ref _ret, ref _reason);
            // On success the message and a redirect back to this page are written, and the
            // response ends so the form returns empty.
            if (_ret == 0)//发放成功
            {
                Response.Write(Utils.ShowMsg(_reason));
                Response.Write(Utils.Redirect("CouponIssue.aspx"));
                Response.End();
            }
            else
            {
                // On failure the page renders normally, so the admin can correct the entered
                // values.
                Utils.ShowMsg2(this, _reason);
            }
        }

        protected void btnReset_Click(object sender, EventArgs e)
        {
            Response.Write(Utils.Redirect("CouponIssue.aspx"));
        }
    }
}
