/*
 * Backs the promotion activity admin page. It answers AJAX requests with JSON for a paged list of
 * activities or the rules of one activity, and handles deletions. It also drives an add/edit form
 * for a single activity. Page_Load first checks the Promotion power. When type is ajax it
 * dispatches on Action and ends the response. On a first, non-ajax load it fills the form for
 * Modify or Add, or ends the response for any action other than Manage. btnSave_Click builds a
 * PmtDetail from the form and the current admin, then updates or adds it and writes a redirect
 * back to the Manage view.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Text;
using MeltaRo.Common;
using MeltaRo.DBUtility;
using MeltaRo.Utility;
using MeltaRo.Entity;

namespace MeltaRo.Manage
{
	/// <summary>
    /// 优惠列表
	/// </summary>
	public class PmtList : AdminBase
    {
        protected HtmlForm Form1;
        protected TextBox txtPromotionActivityName;
        protected RadioButton rbtnStatusNo;
        protected RadioButton rbtnStatusOff;
        protected TextBox txtTimeBegin;
        protected TextBox txtTimeEnd;
        protected TextBox txtDescription;
        protected Button btnSave;

        protected void Page_Load(object sender, System.EventArgs e)
		{
            // The power check runs before both the AJAX path and the form path, so neither is
            // reachable without it.
            CheckPower(CurrentAdmin.Powers.Promotion);
            // All three conditions must hold to take the AJAX path; an unknown Action value
            // matches no case and just yields an empty response.
            if (Request.QueryString["type"] != null && Request.QueryString["type"] == "ajax" && Request.QueryString["Action"] != null)
            {
                switch (Request.QueryString["Action"])
                {
                    case "SearchActivityAjax"://查询促销活动
                        SearchPromotionActivity();
                        break;

                    case "SearchPromotionAjax"://查询促销活动详情
                        int activityId = Utils.ReqIntParams("PromotionActivityID", 0);
                        SearchPromotion(activityId);
                        break;

                    case "DeletePromotion"://删除促销
                        DeletePromotion();
                        break;

                    case "DeletePromotionActivity"://删除促销活动
                        DeletePromotionActivity();
                        break;
                }
                // Stops the page markup from being appended to the JSON; the two search handlers
                // already end the response themselves.
                Response.End();
            }

            if (!IsPostBack)
            {
                //判断添加或修改
                string action = Utils.ReqStrParams("Action", "");
                if (action == "Modify" || action == "Add")
                {
                    int actId = Utils.ReqIntParams("ActivityID", 0);
                    // An absent ActivityID gives 0, so Add without an id leaves the form blank.
                    if (!actId.Equals(0))
                    {
                        //初始化
                        PmtDetail pmt = PromotionDB.GetPmtDetail(actId);
                        txtPromotionActivityName.Text = pmt.PmtName;
                        txtTimeBegin.Text = pmt.BeginTime.ToString("yyyy-MM-dd");
                        txtTimeEnd.Text = pmt.EndTime.ToString("yyyy-MM-dd");
                        txtDescription.Text = pmt.Description;
                        // Status 1 selects rbtnStatusNo and any other value selects rbtnStatusOff;
                        // btnSave_Click maps these back to 1 and 0.
                        if (pmt.Status == 1)
                        {
                            rbtnStatusNo.Checked = true;
                            rbtnStatusOff.Checked = false;
                        }
                        else
                        {
                            rbtnStatusNo.Checked = false;
                            rbtnStatusOff.Checked = true;
                        }
                    }
                }
                else if (action != "Manage")
                {
                    // Any other action, including an empty one, produces an empty response.
                    Response.End();
                }
            }
		}

        /// <summary>
        /// 添加修改促销活动
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            PmtDetail pmt = new PmtDetail();
            pmt.PmtName = txtPromotionActivityName.Text.Trim();
            // The dates come from request parameters named after the text boxes, not from the
            // controls' Text properties.
            pmt.BeginTime = Utils.ReqDTParams("txtTimeBegin");
            pmt.EndTime = Utils.ReqDTParams("txtTimeEnd");
            pmt.Description = txtDescription.Text.Trim();
            pmt.Status = rbtnStatusNo.Checked ? 1 : 0;
            pmt.AddUser = CurrentAdmin.AdminID;
            pmt.AddUserName = CurrentAdmin.AdminName;
            pmt.UpdateUser = CurrentAdmin.AdminID;
            pmt.UpdateUserName = CurrentAdmin.AdminName;
            pmt.UpdateTime = DateTime.Now;
            pmt.SupplierID = 0;

            // An absent ActivityID yields -1 and takes the add branch; any other value, 0
            // included, is treated as an update of that id.
            int actID = Utils.ReqIntParams("ActivityID", -1);
            if (!actID.Equals(-1))
            {
                //修改
                pmt.PmtID = actID;
                int i = PromotionDB.UpdatePmt(pmt);
                // A result of 0 or less shows no message, but the redirect below is still written.
                if (i > 0)
                {
                    Response.Write(Utils.ShowMsg("修改成功！"));
                }
            }
            else
            {
                //新增
                int i = PromotionDB.AddPmt(pmt);
                if (i > 0)
                {
                    Response.Write(Utils.ShowMsg("添加成功！"));
                }
            }
            Response.Write(Utils.Redirect("PmtList.aspx?Action=Manage"));
        }

        /// <summary>
        /// 分页查询促销活动
        /// </summary>
        private void SearchPromotionActivity()
        {
            int pageNo = Utils.ReqIntParams("Page", 1);
            // With no parameters the first page of 20 records is returned.
            int pageSize = Utils.ReqIntParams("PageSize", 20);//每页显示记录数
            int totalCount = 0;

            // totalCount is filled through ref and is written into the JSON as a quoted string,
            // e.g. "57".
            DataTable dt = PromotionDB.GetPmtList(pageNo, pageSize, ref totalCount);
            StringBuilder json = new StringBuilder();
            json.Append("{");
            json.Append("\"totalCount\":");
            json.Append("\"" + totalCount + "\",");
            dt.TableName = "PromotionActivity";
            string pmtJson = MeltaRoJson.DtToJSON(dt);
            // Removing the first and last characters strips the serialized object's outer braces
            // so its members sit beside totalCount; for {"A":[]} this leaves "A":[].
            if (pmtJson.Trim() != "")
            {
                pmtJson = pmtJson.Remove(0, 1);
                pmtJson = pmtJson.Remove(pmtJson.Length - 1, 1);
            }
            json.Append(pmtJson);
            json.Append("}");
            Response.Write(json);
            Response.End();
        }

        /// <summary>
        /// 促销活动详情
        /// </summary>
        private void SearchPromotion(int pmtID)
        {
            PromotionDB pmtDB = new PromotionDB();
            DataTable dt = MeltaRo.Utility.PromotionDB.GetPmtRules(pmtID);

            StringBuilder json = new StringBuilder();
            json.Append("{");
            json.Append("\"totalCount\":");
            // Here totalCount is simply the row count of the unpaged rule table for this activity.
            json.Append("\"" + dt.Rows.Count + "\",");
            dt.TableName = "Promotion";
            string pmtJson = MeltaRoJson.DtToJSON(dt);
            if (pmtJson.Trim() != "")
            {
                pmtJson = pmtJson.Remove(0, 1);
                pmtJson = pmtJson.Remove(pmtJson.Length - 1, 1);
            }
            
            json.Append(pmtJson);
            json.Append("}");
            Response.Write(json);
            Response.End();
        }

        /// <summary>
        /// 删除促销
        /// </summary>
        private void DeletePromotion()
        {
            string pmtIDs = Utils.ReqStrParams("PromotionIDs", "");
            int resultCode = 0;
            string resultMsg = string.Empty;
            PromotionDB.DeletePmtRule(pmtIDs, ref resultCode, ref resultMsg);
            // Backslashes are escaped before quotes so the backslashes added for quotes are not
            // doubled; a"b becomes a\"b.
            Response.Write("{\"result\":\"" + resultCode + "\",\"errorMsg\":\"" + resultMsg.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"}");
        }

        /// <summary>
        /// 批量删除促销活动
        /// </summary>
        private void DeletePromotionActivity()
        {
            string actIDs = Utils.ReqStrParams("ActivityIDs", "");
            // The id string is passed as given, and no JSON result is written back to the caller.
            MeltaRo.Utility.PromotionDB.DeletePmt(actIDs);
        }

    }
}
