/*
 * Lets an admin set how many points a coupon costs in an exchange. Every request first checks the
 * CouponsExchange power. Ajax requests (type=ajax with an Action) either return one page of
 * exchange coupons as JSON or clear scores for a list of coupon IDs, then end the response. On a
 * normal first load, a CouponID query value shows that coupon's name and score for editing;
 * otherwise a drop-down offers coupons that have no score yet. Save writes the score through
 * UpdateCouponScore, the same call the delete action uses with a score of 0.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MeltaRo.Entity;
using MeltaRo.Common;
using MeltaRo.Utility;
using MeltaRo.DBUtility;

namespace MeltaRo.Manage
{
    /// <summary>
    /// ExchangeCoupons 的摘要说明。
    /// </summary>
    public class ExchangeCoupons : AdminBase
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.Label lblCouponsName;
        protected System.Web.UI.WebControls.DropDownList ddlCouponsName;
        protected System.Web.UI.WebControls.TextBox txtCouponsPoint;
        protected System.Web.UI.WebControls.Button btnSave;
    
        protected void Page_Load(object sender, System.EventArgs e)
        {
            // Checked before the ajax dispatch, so the ajax actions are covered too.
            base.CheckPower(CurrentAdmin.Powers.CouponsExchange);
            if (Request.QueryString["type"] != null && Request.QueryString["type"] == "ajax" && Request.QueryString["Action"] != null)
            {
                switch (Request.QueryString["Action"])
                {
                    case "SearchCouponsAjax":
                        SearchCoupons();
                        break;
                    case "DeleteExchangeCoupons":
                        DeleteExchangeCoupons();
                        break;
                }
                // Ends every ajax request here, so the page-load code below never runs for them;
                // an unknown Action returns an empty response.
                Response.End();
            }
            if (!IsPostBack)
            {
                int CouponID = MeltaRo.Common.Utils.ReqIntParams("CouponID", -1);
                if (!CouponID.Equals(-1))
                {
                    CouponDetail couponDetail = CouponDB.GetCouponDetail(CouponID);
                    lblCouponsName.Text = couponDetail.CouponName;
                    txtCouponsPoint.Text = couponDetail.Score.ToString();
                    // Editing shows the coupon name as a label and hides the drop-down; a new
                    // entry hides the label instead.
                    ddlCouponsName.Visible = false;
                }
                else
                {
                    lblCouponsName.Visible = false; ;

                    SqlDataReader dr = CouponDB.GetCouponssNoSet();
                    while (dr.Read())
                    {
                        ListItem listItem = new ListItem(dr["CouponName"].ToString(), dr["CouponID"].ToString());
                        ddlCouponsName.Items.Add(listItem);
                    }
                    dr.Close();
                }
            }
        }

        protected void btnSave_Click(object sender, System.EventArgs e)
        {
            int result = 0;// 返回值
            int point = int.Parse(txtCouponsPoint.Text.Trim());
            // -1 means a new entry, in which case the coupon comes from the drop-down selection.
            int couponID = MeltaRo.Common.Utils.ReqIntParams("couponID", -1);

            if (couponID.Equals(-1))//新增
            {
                couponID = int.Parse(ddlCouponsName.SelectedValue);
            }

            // Coupon IDs are passed as a string, the same form the delete action uses for a comma
            // list.
            result = CouponDB.UpdateCouponScore(couponID.ToString(), point);

            // The message and redirect are written only for a positive result; otherwise the
            // response ends with no output.
            if (result > 0)
            {// 记录成功写入 
                Response.Write(MeltaRo.Common.Utils.ShowMsg("操作成功！"));
                Response.Write(MeltaRo.Common.Utils.Redirect("ExchangeCoupons.aspx?Action=Manage"));
            }
            Response.End();
        }

        /// <summary>
        /// Writes {"totalCount":"N", ...} with the count as a quoted string. The first and last
        /// characters of DtToJSON's output are cut off so its contents join the outer object
        /// instead of being nested.
        /// </summary>
        private void SearchCoupons()
        {
            int pageIndex = MeltaRo.Common.Utils.ReqIntParams("Page", 1);
            int pageSize = MeltaRo.Common.Utils.ReqIntParams("PageSize", 20);
            int totalCount = 0;
            DataTable dt;
            dt = CouponDB.GetExchangeCoupons(pageIndex, pageSize, ref totalCount);

            StringBuilder sbJson = new StringBuilder();
            sbJson.Append("{");
            sbJson.Append("\"totalCount\":");
            sbJson.Append("\"" + totalCount + "\",");

            dt.TableName = "Coupons";
            string strDtJson = MeltaRoJson.DtToJSON(dt);
            if (strDtJson.Trim() != "")
            {
                strDtJson = strDtJson.Remove(0, 1);
                strDtJson = strDtJson.Remove(strDtJson.Length - 1, 1);
            }
            sbJson.Append(strDtJson);
            sbJson.Append("}");
            Response.Write(sbJson);
            Response.End();
        }


        /// <summary>
        /// Clears exchange points by setting score 0 for every ID in Cids; an empty Cids does
        /// nothing, and no body is written either way.
        /// </summary>
        private void DeleteExchangeCoupons()
        {
            string strCouponsIds = MeltaRo.Common.Utils.ReqStrParams("Cids", "");
            if (strCouponsIds.Length > 0)
            {
                CouponDB.UpdateCouponScore(strCouponsIds, 0);
            }
        }

    }
}
