/*
 * Lets an admin create or edit a coupon-issuing promotion rule. On first load, a ruleID query
 * value other than -1 loads that rule and its coupons into the controls and public tables; without
 * one, the coupons awaiting issue are loaded instead. Member groups are bound after that, so
 * groups already on the rule can be pre-checked. The public tables and the string-returning
 * BindCategories and BindBrand are left for the page markup to render. On save, form and query
 * values are gathered into a PmtRuleDetail, which is added when ruleID is -1 and updated
 * otherwise. A message script and a redirect to the rule list are then written before the response
 * ends.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MeltaRo.Utility;
using MeltaRo.Common;
using MeltaRo.Entity;

namespace MeltaRo.Manage
{
    public class CouponPmtAdd_Step2 : AdminBase
    {
        #region 页面变量
        /// <summary>
        /// Filled only in edit mode from the first table of the rule detail set; row 0 supplies
        /// every field shown in the form.
        /// </summary>
        public DataTable dtPmtRuleDetail;
        public DataTable dtPmtGoods;
        /// <summary>
        /// Holds the edited rule's coupons in edit mode, or every coupon awaiting issue for a new
        /// rule.
        /// </summary>
        public DataTable dtPmtCoupon;

        /// <summary>
        /// Comma-separated member group IDs of the edited rule; BindMemberGroup reads it, so it
        /// must be set before that method runs.
        /// </summary>
        public string groupIDs = "";
        /// <summary>
        /// Both lists are filled by reference from GetPmtRuleCouponIssueDetail while a rule is
        /// loaded for editing.
        /// </summary>
        public string selectedPids = "";
        public string selectedCids = "";
        /// <summary>
        /// -1 means no promotion is known; set from the loaded row in edit mode and from the pmtid
        /// request value on save.
        /// </summary>
        public int pmtID = -1;
        #endregion

        #region 页面控件

        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.WebControls.TextBox txtRuleName;
        protected System.Web.UI.WebControls.CheckBoxList chkListMemberGroup;
        protected System.Web.UI.WebControls.TextBox txtOrderMoneyFrom;
        protected System.Web.UI.WebControls.TextBox txtOrderMoneyTo;
        protected System.Web.UI.WebControls.TextBox txtTimeBegin;
        protected System.Web.UI.HtmlControls.HtmlSelect startHour;
        protected System.Web.UI.WebControls.TextBox txtTimeEnd;
        protected System.Web.UI.HtmlControls.HtmlSelect endHour;
        protected System.Web.UI.WebControls.TextBox txtRemark;
        protected System.Web.UI.WebControls.Button btnSave;
        #endregion

        protected void Page_Load(object sender, System.EventArgs e)
        {
            int ptype = MeltaRo.Common.Utils.ReqIntParams("ptype", 1);
            int ruleID = MeltaRo.Common.Utils.ReqIntParams("ruleID", -1);
            if (!IsPostBack)
            {
                // -1 is the "new rule" marker used throughout the page.
                if (!ruleID.Equals(-1))
                {
                    InitRuleInfo(ruleID);
                }
                else
                {
                    BindCoupon();
                }
                // Runs after InitRuleInfo so groupIDs is already filled when items are
                // pre-checked.
                BindMemberGroup();
            }
        }

        #region 初始化页面数据
        private void InitRuleInfo(int ruleID)
        {
            // Table 0 is the rule row and table 1 its coupons; the ref arguments receive the
            // selected product and coupon ID lists.
            DataSet ds = PromotionDB.GetPmtRuleCouponIssueDetail(ruleID, ref selectedPids, ref selectedCids);
            dtPmtRuleDetail = ds.Tables[0];
            dtPmtCoupon = ds.Tables[1];

            // Falls back to -1 when the PmtID column can't be parsed.
            pmtID = MeltaRo.Common.Utils.Parse<int>(dtPmtRuleDetail.Rows[0]["PmtID"], -1);

            txtRuleName.Text = MeltaRo.Common.Utils.Parse<string>(dtPmtRuleDetail.Rows[0]["RuleName"]);
            txtRemark.Text = MeltaRo.Common.Utils.Parse<string>(dtPmtRuleDetail.Rows[0]["Remark"]);
            DateTime beginTime = MeltaRo.Common.Utils.Parse<DateTime>(dtPmtRuleDetail.Rows[0]["BeginTime"]);
            DateTime endTime = MeltaRo.Common.Utils.Parse<DateTime>(dtPmtRuleDetail.Rows[0]["EndTime"]);
            // Date and hour are split across a text box and a select, and save rebuilds them with
            // ":00:00", so minutes are dropped: a begin time of 14:30 shows hour "14" and saves
            // back as 14:00:00.
            txtTimeBegin.Text = beginTime.ToString("yyyy-MM-dd");
            txtTimeEnd.Text = endTime.ToString("yyyy-MM-dd");
            startHour.Value = beginTime.Hour.ToString();
            endHour.Value = endTime.Hour.ToString();
            groupIDs = MeltaRo.Common.Utils.Parse<string>(dtPmtRuleDetail.Rows[0]["GroupIDs"]);
            txtOrderMoneyFrom.Text = MeltaRo.Common.Utils.Parse<decimal>(dtPmtRuleDetail.Rows[0]["MinValue"]).ToString();
            txtOrderMoneyTo.Text = MeltaRo.Common.Utils.Parse<decimal>(dtPmtRuleDetail.Rows[0]["MaxValue"]).ToString();

        }

        public void BindCoupon()
        {
            dtPmtCoupon = CouponDB.GetWaitIssueCoupon();
        }

        /// <summary>
        /// Builds option HTML for every category, with -1 first for "all". Each name is indented by
        /// one full-width space per Depth level before the tree mark, so a Depth 2 row reads two
        /// spaces, then "├", then the name.
        /// </summary>
        public string BindCategories()
        {
            StringBuilder sbCategories = new StringBuilder();
            sbCategories.Append("<option value='-1'>所有类别</option>");
            CategoryDB categoryDB = new CategoryDB();
            DataTable dt = categoryDB.GetSortCategories(0, true, false, false, false, false, false);

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                string strTemp = "";
                for (int k = 0; k < (Int32)dt.Rows[i]["Depth"]; k++)
                {
                    strTemp += "　";
                }
                sbCategories.Append("<option value='" + dt.Rows[i]["CategoryID"].ToString() + "'>" + strTemp + "├" + dt.Rows[i]["Name"].ToString() + "</option>");
            }
            // The table is cleared once its rows have been turned into markup.
            dt.Clear();

            return sbCategories.ToString();
        }

        private void BindMemberGroup()
        {
            // Reads "ruleid" again instead of relying on the Page_Load variable; any value other
            // than -1 turns on pre-selection.
            int ruleID = MeltaRo.Common.Utils.ReqIntParams("ruleid", -1);

            MemberGroupDB memberGroup = new MemberGroupDB();
            SqlDataReader dr = memberGroup.GetMemberGroups();

            // Column 0 of each reader row is the group ID, used as the item value, and column 1 is
            // the displayed name.
            while (dr.Read())
            {
                ListItem item = new ListItem(dr[1].ToString(), dr[0].ToString());
                chkListMemberGroup.Items.Add(item);

                if (!ruleID.Equals(-1))
                {
                    // Wrapping both sides in commas makes the match exact: with groupIDs "12,3"
                    // the search string is ",12,3,", so ",1," is not found while ",3," is.
                    string _groupIDs = "," + this.groupIDs + ",";
                    if (_groupIDs.IndexOf("," + dr[0].ToString() + ",") > -1)
                    {
                        item.Selected = true;
                    }
                }
            }
            dr.Close();
        }

        /// <summary>
        /// Returns brand option HTML for the given categories, with -1 first for "all". "0" asks
        /// for all categories; otherwise each ID is prefixed by its ParentPath, and the
        /// comma-joined list is passed to GetCatBrand.
        /// </summary>
        public string BindBrand(string categoryIDs)
        {
            StringBuilder sbResult = new StringBuilder();
            sbResult.Append("<option value='-1'>所有品牌</option>");
            string strChildCategory = "";
            if (categoryIDs != "0")
            {
                string[] categories = categoryIDs.Split(',');
                CategoryDB category = new CategoryDB();
                for (int i = 0; i < categories.Length; i++)
                {
                    // For ID 5 whose ParentPath is "1,3", this appends "1,3,5,"; the trailing
                    // comma is cut below.
                    strChildCategory += category.GetCategoryDetails(int.Parse(categories[i])).ParentPath + "," + categories[i] + ",";
                }
                if (strChildCategory != "")
                {
                    strChildCategory = strChildCategory.Remove(strChildCategory.Length - 1, 1);
                }
            }
            else
            {
                strChildCategory = "0";
            }
            BrandDB brandDB = new BrandDB();
            SqlDataReader dr = brandDB.GetCatBrand(strChildCategory);
            while (dr.Read())
            {
                sbResult.Append("<option value='" + dr["BrandID"] + "' >" + dr["BrandName"] + "</option>");
            }
            dr.Close();

            return sbResult.ToString();
        }
        #endregion

        protected void btnSave_Click(object sender, System.EventArgs e)
        {
            #region  form data
            string ruleName = this.txtRuleName.Text.Trim();
            int ptype = MeltaRo.Common.Utils.ReqIntParams("ptype", 1);
            // Dates and hours are read from the posted request by control name, not through the
            // control properties.
            string beginDate = MeltaRo.Common.Utils.ReqStrParams("txtTimeBegin", "");
            string endDate = MeltaRo.Common.Utils.ReqStrParams("txtTimeEnd", "");

            string startTime = MeltaRo.Common.Utils.ReqStrParams("startHour", "00");
            string endTime = MeltaRo.Common.Utils.ReqStrParams("endHour", "00");
            // Both dates are required; otherwise a message and a redirect back to this step,
            // keeping ptype, are written and nothing is saved.
            if (beginDate.Equals("") || endDate.Equals(""))
            {
                Response.Write(MeltaRo.Common.Utils.ShowMsg("请选择开始和结束时间"));
                Response.Write(MeltaRo.Common.Utils.Redirect("CouponPmtAdd_Step2.aspx?ptype=" + ptype));
                return;
            }

            // Builds text such as "<date> 9:00:00" for DateTime.Parse; the hour defaults to "00"
            // when not posted.
            DateTime BeginTime = DateTime.Parse(beginDate + " " + startTime + ":00:00");
            DateTime EndTime = DateTime.Parse(endDate + " " + endTime + ":00:00");
            string groupIDs = "";
            // Collects the checked group values as a comma list; the trailing comma is removed
            // below, and the list stays empty when nothing is checked.
            for (int i = 0; i < chkListMemberGroup.Items.Count; i++)
            {
                if (chkListMemberGroup.Items[i].Selected)
                {
                    groupIDs += chkListMemberGroup.Items[i].Value + ",";
                }
            }

            if (!groupIDs.Equals(""))
            {
                groupIDs = groupIDs.Remove(groupIDs.Length - 1, 1);
            }

            int ruleID = MeltaRo.Common.Utils.ReqIntParams("ruleID", -1);
            // Re-read from the request because fields set in InitRuleInfo on the first load do not
            // survive a postback.
            this.pmtID = MeltaRo.Common.Utils.ReqIntParams("pmtid", -1);
            // The ids value is only passed when updating an existing rule.
            string pids = MeltaRo.Common.Utils.ReqStrParams("ids", "");
            string pmtGoodsIds = MeltaRo.Common.Utils.ReqStrParams("check_product_ids", "");
            string pmtCouponIds = MeltaRo.Common.Utils.ReqStrParams("check_coupon_ids", "");
            string validity = MeltaRo.Common.Utils.ReqStrParams("validity", "");
            string pmtnums = MeltaRo.Common.Utils.ReqStrParams("pmtnum", "");

            string remark = this.txtRemark.Text.Trim();
            decimal minValue = MeltaRo.Common.Utils.ReqDecParams("txtOrderMoneyFrom", 0M);
            decimal maxValue = MeltaRo.Common.Utils.ReqDecParams("txtOrderMoneyTo", 0M);
            int adminID = CurrentAdmin.AdminID;
            string adminName = CurrentAdmin.RealName;
            #endregion

            PmtRuleDetail rule = new PmtRuleDetail();
            rule.RuleID = ruleID;
            rule.PmtID = this.pmtID;
            // Every rule saved by this page has promotion type "4"; only the name and basic type
            // vary with ptype.
            rule.PmtType = "4";
            rule.RuleName = ruleName;
            rule.BeginTime = BeginTime;
            rule.EndTime = EndTime;
            rule.GroupIDs = groupIDs;
            rule.MinValue = minValue;
            rule.MaxValue = maxValue;
            rule.Remark = remark;
            rule.AddUser = adminID;
            rule.AddUserName = adminName;
            rule.Status = 1;
            // ptype 1, 2 and 3 choose register, goods and order-amount rules; any other value is
            // treated like 1.
            switch (ptype)
            {
                case 1:
                    rule.PmtTypeName = "返券促销—注册赠送优惠券";
                    rule.BasicType = "register";
                    rule.SubType = "coupon";
                    break;
                case 2:
                    rule.PmtTypeName = "返券促销—单品赠送优惠券";
                    rule.BasicType = "goods";
                    rule.SubType = "coupon";
                    break;
                case 3:
                    rule.PmtTypeName = "返券促销—订单满额赠送优惠券";
                    rule.BasicType = "orders";
                    rule.SubType = "coupon";
                    break;
                default:
                    rule.PmtTypeName = "返券促销—注册赠送优惠券";
                    rule.BasicType = "register";
                    rule.SubType = "coupon";
                    break;
            }

            bool isAdd = true;
            if (!ruleID.Equals(-1))
            {
                isAdd = false;
            }

            // A result of 0 counts as success in both branches; otherwise errorMsg is shown after
            // the failure message.
            int result = 0;
            string errorMsg = string.Empty;

            if (isAdd == true)
            {
                PromotionDB.AddPmtRuleCouponIssue(rule, pmtGoodsIds, pmtCouponIds, validity, pmtnums, ref result, ref errorMsg);
                if (result.Equals(0))
                {
                    Response.Write(MeltaRo.Common.Utils.ShowMsg("添加成功"));
                }
                else
                {
                    Response.Write(MeltaRo.Common.Utils.ShowMsg("添加失败：" + errorMsg));
                }
            }
            else
            {
                PromotionDB.UpdatePmtRuleCouponIssue(rule, pids, pmtGoodsIds, pmtCouponIds, validity, pmtnums, ref result, ref errorMsg);
                if (result.Equals(0))
                {
                    Response.Write(MeltaRo.Common.Utils.ShowMsg("修改成功"));
                }
                else
                {
                    Response.Write(MeltaRo.Common.Utils.ShowMsg("修改失败：" + errorMsg));
                }
            }

            // The redirect is written whether or not saving succeeded, and Response.End stops the
            // normal page output.
            Response.Write(MeltaRo.Common.Utils.Redirect("pmtrule_list.aspx"));
            Response.End();
        }
    }
}
