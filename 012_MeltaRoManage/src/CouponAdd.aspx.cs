/*
 * Creates or edits a coupon. A "cid" query value of -1, or none, means a new coupon; any other
 * value loads that coupon into the form on first load. Viewing the page needs any of the three
 * coupon powers, but saving checks the specific add or modify power. btnSave_Click fills a
 * CouponDetail from the form and audit fields, calls AddCoupon or UpdateCoupon, writes a message
 * and a redirect to Coupons.aspx, then ends the response.
 */
using System;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using MeltaRo.Common;
using MeltaRo.Utility;
using MeltaRo.Entity;

namespace MeltaRo.Manage
{
	public class CouponAdd : MeltaRo.Manage.AdminBase
	{
		protected HtmlForm Form1;
		protected TextBox txtCouponName;
		protected TextBox txtCouponPrefix;
		protected TextBox txtCouponValue;
		protected TextBox txtTotalNum;
		protected TextBox txtOrderMoneyFrom;
		protected DropDownList ddlSuitType;
		protected TextBox tbSuitValue;
		protected TextBox txtTimeBegin;
		protected TextBox txtTimeEnd;
		protected RadioButton rbtnStatusOn;
		protected RadioButton rbtnStatusOff;
		protected TextBox txtDescription;
		protected RadioButton rbtnTpyeA;
		protected RadioButton rbtnTpyeB;
		protected Button btnSave;
		protected Button btnCancel;

		protected void Page_Load(object sender, System.EventArgs e)
		{
			base.CheckPower(CurrentAdmin.Powers.Coupons || CurrentAdmin.Powers.CouponsAdd || CurrentAdmin.Powers.CouponsModify);
			// 在此处放置用户代码以初始化页面
			if(!IsPostBack)
			{
				int CouponID = Utils.ReqIntParams("cid", -1);
				if(!CouponID.Equals(-1))
				{
					//取得完整的优惠券详细信息
					CouponDetail CouponInfo = MeltaRo.Utility.CouponDB.GetCouponDetail(CouponID);
					txtCouponName.Text = CouponInfo.CouponName;
					txtCouponValue.Text = CouponInfo.CouponValue.ToString();																					
					// A stored TotalNumber of -1 is shown as an empty box, and saving reads the
					// field back with -1 as its default.
					txtTotalNum.Text = (CouponInfo.TotalNumber == -1) ? "" : CouponInfo.TotalNumber.ToString();
					txtTimeBegin.Text = CouponInfo.BeginTime.ToString();
					txtTimeEnd.Text = CouponInfo.EndTime.ToString();;
					txtOrderMoneyFrom.Text = CouponInfo.MinMoney.ToString();
					txtDescription.Text = CouponInfo.Remark;		
					ddlSuitType.SelectedValue = CouponInfo.SuitType;
					tbSuitValue.Text = CouponInfo.SuitValue;
					// Status 1 checks the on button and 0 the off one. Type 1 maps to rbtnTpyeB
					// and 0 to rbtnTpyeA, matching how btnSave_Click writes them back.
					rbtnStatusOn.Checked = (CouponInfo.Status == 1) ? true : false;
					rbtnStatusOff.Checked = (CouponInfo.Status == 0) ? true : false;
					rbtnTpyeB.Checked = (CouponInfo.Type == 1) ? true : false;
					rbtnTpyeA.Checked = (CouponInfo.Type == 0) ? true : false;
				}
			}
		}

        protected void btnSave_Click(object sender, System.EventArgs e)
        {
            int CouponID = Utils.ReqIntParams("cid", -1);
            // The permission checked depends on the mode, so an admin holding only the add power
            // cannot save edits.
            if (CouponID.Equals(-1))
            {
                if (!CurrentAdmin.Powers.CouponsAdd)
                {
                    Utils.ShowMsg2(this, "你没有添加优惠券的权限，请联系超级管理员！");
                    return;
                }
            }
            else
            {
                if (!CurrentAdmin.Powers.CouponsModify)
                {
                    Utils.ShowMsg2(this, "你没有修改优惠券的权限，请联系超级管理员！");
                    return;
                }
            }

            CouponDetail CouponInfo = new CouponDetail();
            CouponInfo.CouponID = CouponID;
            CouponInfo.CouponName = txtCouponName.Text.Trim();
            // decimal.Parse throws on an empty or non-numeric value, so both the coupon value and
            // the minimum order amount must be filled.
            CouponInfo.CouponValue = decimal.Parse(txtCouponValue.Text.Trim());
            // The dates are read from the request by field name, falling back to
            // DateTime.MinValue, rather than from the text boxes.
            CouponInfo.BeginTime = Utils.ReqDTParams("txtTimeBegin", DateTime.MinValue);
            CouponInfo.EndTime = Utils.ReqDTParams("txtTimeEnd", DateTime.MinValue);
            CouponInfo.Status = rbtnStatusOn.Checked ? 1 : 0;
            CouponInfo.Type = rbtnTpyeB.Checked ? 1 : 0;
            CouponInfo.SupplierID = 0;
            CouponInfo.TotalNumber = Utils.ReqIntParams("txtTotalNum", -1);
            CouponInfo.MinMoney = decimal.Parse(txtOrderMoneyFrom.Text.Trim());
            CouponInfo.SuitType = ddlSuitType.SelectedValue;
            CouponInfo.SuitValue = tbSuitValue.Text.Trim();
            CouponInfo.Remark = txtDescription.Text.Trim();
            //管理参数！
            CouponInfo.AddUser = CurrentAdmin.AdminID;
            CouponInfo.AddUserName = CurrentAdmin.AdminName;
            CouponInfo.AddIP = Request.ServerVariables["REMOTE_ADDR"];
            CouponInfo.AddTime = DateTime.Now;
            CouponInfo.UpdateUser = CurrentAdmin.AdminID;
            CouponInfo.UpdateUserName = CurrentAdmin.AdminName;
            CouponInfo.UpdateTime = DateTime.Now;

            int result = 0;
            if (CouponID.Equals(-1))
            {
                result = MeltaRo.Utility.CouponDB.AddCoupon(CouponInfo);
                // A positive result counts as success.
                if(result > 0)
                {
                    Response.Write (Utils.ShowMsg ("添加成功"));
                }
                else
                {
                    Response.Write (Utils.ShowMsg ("添加失败"));
                }
            }
            else
            {
                result = MeltaRo.Utility.CouponDB.UpdateCoupon(CouponInfo);
                if(result > 0)
                {
                    Response.Write (Utils.ShowMsg ("修改成功"));
                }
                else
                {
                    Response.Write (Utils.ShowMsg ("修改失败"));
                }
            }
            Response.Write(Utils.Redirect ("Coupons.aspx"));
            // Ending the response stops the page from rendering after the message and redirect
            // script have been written.
            Response.End();
        }
        protected void btnCancel_Click(object sender, System.EventArgs e)
        {
            Response.Redirect("Coupons.aspx");
        }
    }
}
