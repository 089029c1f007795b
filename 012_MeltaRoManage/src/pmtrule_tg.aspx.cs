/*
 * Edits or creates a group-buy promotion rule with a value range, member groups, coupon and
 * home-page flags, a bank, begin and end times, and a goods list posted from the form. Page_Load
 * loads an existing rule when ruleID is given, filling the controls and the public groupIDs,
 * selectedPids and selectedGids fields. It then builds the member group checklist, whose checks
 * depend on groupIDs. BindCategories and BindBrand return option markup as strings. btnSave_Click
 * gathers controls and raw request values into a PmtRuleDetail and adds or updates it through
 * PromotionDB depending on ruleID. It then writes a script alert and redirect and ends the
 * response.
 */
using System;
using System.Text;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using MeltaRo.Common;
using MeltaRo.Utility;
using MeltaRo.Entity;
using MeltaRo.DBUtility;

namespace MeltaRo.Manage
{
    public class pmtrule_tg : AdminBase
    {
        /// <summary>
        /// Holds the rule row (table 0) from InitRuleInfo and, below, its goods (table 1); both
        /// stay null when no ruleID is given.
        /// </summary>
        public DataTable dtPmtRuleDetail;
        public DataTable dtPmtGoods;

        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.WebControls.TextBox txtRuleName;
        protected System.Web.UI.WebControls.TextBox txtRuleNo;
        protected System.Web.UI.WebControls.TextBox txtMinValue;
        protected System.Web.UI.WebControls.TextBox txtMaxValue;
        protected System.Web.UI.WebControls.CheckBoxList chkListMemberGroup;
        protected System.Web.UI.WebControls.RadioButton rbtnCanUseCouponOn;
        protected System.Web.UI.WebControls.RadioButton rbtnCanUseCouponOff;
        protected System.Web.UI.WebControls.RadioButton rbtHomeShowOn;
        protected System.Web.UI.WebControls.RadioButton rbtHomeShowOff;
        protected System.Web.UI.WebControls.DropDownList ddlBank;
        protected System.Web.UI.WebControls.TextBox txtTimeBegin;
        protected System.Web.UI.HtmlControls.HtmlSelect startHour;
        protected System.Web.UI.HtmlControls.HtmlSelect startMinute;
        protected System.Web.UI.HtmlControls.HtmlSelect startSecond;
        protected System.Web.UI.WebControls.TextBox txtTimeEnd;
        protected System.Web.UI.HtmlControls.HtmlSelect endHour;
        protected System.Web.UI.HtmlControls.HtmlSelect endMinute;
        protected System.Web.UI.HtmlControls.HtmlSelect endSecond;
        protected System.Web.UI.WebControls.TextBox txtRemark;
        protected System.Web.UI.WebControls.Button btnSave;

        /// <summary>
        /// Comma-separated member group IDs of the loaded rule; BindMemberGroup checks boxes
        /// against it, so it must be set first.
        /// </summary>
        public string groupIDs = "";
        /// <summary>
        /// Filled through ref by PromotionDB in InitRuleInfo, and left empty for a new rule.
        /// </summary>
        public string selectedPids = "";
        public string selectedGids = "";
        /// <summary>
        /// -1 until InitRuleInfo reads the rule's PmtID; btnSave_Click overwrites it from the pmtid
        /// request value.
        /// </summary>
        public int pmtID = -1;

        protected void Page_Load(object sender, EventArgs e)
        {
            int ruleID = Utils.ReqIntParams("ruleID", -1);
            if (!IsPostBack)
            {
                // InitRuleInfo must run before BindMemberGroup because the checklist reads the
                // groupIDs set there.
                if (!ruleID.Equals(-1))
                {
                    InitRuleInfo(ruleID);
                }
                BindMemberGroup();
               
            }
        }

        private void InitRuleInfo(int ruleID)
        {
            // Returns two tables and fills selectedPids and selectedGids; only Rows[0] of the
            // first table is read, so a ruleID with no row throws here.
            DataSet ds = PromotionDB.GetPmtRuleLimitTimeDetail(ruleID, ref selectedPids, ref selectedGids);
            dtPmtRuleDetail = ds.Tables[0];
            dtPmtGoods = ds.Tables[1];
            pmtID = Utils.Parse<int>(dtPmtRuleDetail.Rows[0]["PmtID"], -1);

            txtRuleName.Text = Utils.Parse<string>(dtPmtRuleDetail.Rows[0]["RuleName"]);
            txtRuleNo.Text = Utils.Parse<string>(dtPmtRuleDetail.Rows[0]["RuleNo"]);
            // F0 shows no decimal places, so a stored 100.00 appears as 100.
            txtMinValue.Text = Utils.Parse<decimal>(dtPmtRuleDetail.Rows[0]["MinValue"], 0).ToString("F0");
            txtMaxValue.Text = Utils.Parse<decimal>(dtPmtRuleDetail.Rows[0]["MaxValue"], 0).ToString("F0");
            txtRemark.Text = Utils.Parse<string>(dtPmtRuleDetail.Rows[0]["Remark"]);

            rbtnCanUseCouponOn.Checked = Utils.Parse<bool>(dtPmtRuleDetail.Rows[0]["CanUseCoupon"], false);
            // The two radio buttons are set as complements of the same CanUseCoupon value; the
            // home-show pair below works the same way.
            rbtnCanUseCouponOff.Checked = !Utils.Parse<bool>(dtPmtRuleDetail.Rows[0]["CanUseCoupon"], false);

            rbtHomeShowOn.Checked = Utils.Parse<bool>(dtPmtRuleDetail.Rows[0]["IsHomeShow"], false);
            rbtHomeShowOff.Checked = !Utils.Parse<bool>(dtPmtRuleDetail.Rows[0]["IsHomeShow"], false);
            // Setting SelectedValue needs a matching item in ddlBank, otherwise ASP.NET throws.
            ddlBank.SelectedValue = Utils.Parse<string>(dtPmtRuleDetail.Rows[0]["BankNo"]);

            DateTime dtBegin = Utils.Parse<DateTime>(dtPmtRuleDetail.Rows[0]["BeginTime"]);
            DateTime dtEend = Utils.Parse<DateTime>(dtPmtRuleDetail.Rows[0]["EndTime"]); ;
            // Dates go to the text boxes and the hour, minute and second go to the selects;
            // btnSave_Click joins them back into one DateTime.
            txtTimeBegin.Text = dtBegin.ToString("yyyy-MM-dd");
            txtTimeEnd.Text = dtEend.ToString("yyyy-MM-dd");
            // Time parts are written without zero padding, for example 5 rather than 05.
            startHour.Value = dtBegin.Hour.ToString();
            startMinute.Value = dtBegin.Minute.ToString();
            startSecond.Value = dtBegin.Second.ToString();

            endHour.Value = dtEend.Hour.ToString();
            endMinute.Value = dtEend.Minute.ToString();
            endSecond.Value = dtEend.Second.ToString();

            groupIDs = Utils.Parse<string>(dtPmtRuleDetail.Rows[0]["GroupIDs"]);
        }
    
        /// <summary>
        /// 绑定分类
        /// </summary>
        /// <returns></returns>
        public string BindCategories()
        {
            StringBuilder sb = new StringBuilder();
            // Option 0 stands for all categories and always comes first.
            sb.Append("<option value='0'>所有类别</option>");

            CategoryDB categoryDB = new CategoryDB();
            DataTable dtCategories = categoryDB.GetSortCategories(0, true, false, false, false, false, false);

            for (int i = 0; i < dtCategories.Rows.Count; i++)
            {
                string strPre = "";
                // Each Depth level adds one full-width space before the ├ marker, so a category at
                // Depth 2 shows as two spaces followed by ├Name.
                for (int j = 0; j < (int)dtCategories.Rows[i]["Depth"]; j++)
                {
                    strPre += "　";
                }
                sb.Append("<option value='" + dtCategories.Rows[i]["CategoryID"].ToString() + "'>" + strPre + "├" + dtCategories.Rows[i]["Name"].ToString() + "</option>");
            }
            dtCategories.Clear();
            return sb.ToString();
        }

        private void BindMemberGroup()
        {
            // Boxes are checked only when a rule ID is in the request, which is when InitRuleInfo
            // has filled groupIDs.
            int rulenumber = Utils.ReqIntParams("ruleid", -1);
            MemberGroupDB db = new MemberGroupDB();
            System.Data.SqlClient.SqlDataReader reader = db.GetMemberGroups();

            while (reader.Read())
            {
                ListItem li = new ListItem(reader[1].ToString(), reader[0].ToString());
                this.chkListMemberGroup.Items.Add(li);
                if (rulenumber != -1)
                {
                    // Wrapping both the list and the ID in commas makes the match exact: for
                    // groupIDs "1,13", ID 1 matches ",1," but ID 3 does not match ",3,".
                    string s = "," + this.groupIDs + ",";// 对应修改
                    if (s.IndexOf("," + reader[0].ToString() + ",") > -1)
                    {
                        li.Selected = true;
                    }
                }
            }

            reader.Close();
        }

        /// <summary>
        /// 绑定品牌
        /// </summary>
        /// <returns></returns>
        public string BindBrand(string categoryIDs)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("<option value='0'>所有品牌</option>");

            string strids = "";
            // The value "0" means all categories and is sent to GetCatBrand unchanged.
            if (categoryIDs != "0")
            {
                string[] arrcategoryIDs = categoryIDs.Split(',');
                CategoryDB categoryDB = new CategoryDB();
                for (int i = 0; i < arrcategoryIDs.Length; i++)
                {
                    // Each category adds its ParentPath and then its own ID, each followed by a
                    // comma, and the last comma is trimmed below; IDs "5,7" with ParentPaths "0,1"
                    // and "0,2" give "0,1,5,0,2,7".
                    strids = strids + categoryDB.GetCategoryDetails(int.Parse(arrcategoryIDs[i])).ParentPath + "," + arrcategoryIDs[i] + ",";
                }
                if (strids != "")
                {
                    strids = strids.Remove(strids.Length - 1, 1);
                }
            }
            else
            {
                strids = "0";
            }

            BrandDB brandDB = new BrandDB();
            System.Data.SqlClient.SqlDataReader reader = brandDB.GetCatBrand(strids);
            while (reader.Read())
            {
                // Brand IDs and names are written straight into the option markup.
                sb.Append("<option value='" + reader["BrandID"] + "' >" + reader["BrandName"] + "</option>");
            }
            reader.Close();
            return sb.ToString();
        }

        protected void btnSave_Click(object sender, EventArgs e)
        {
            string ruleName = txtRuleName.Text.Trim();
            string ruleNo = txtRuleNo.Text.Trim();
            // Convert.ToDecimal throws on empty or non-numeric min and max text.
            decimal minValue = Convert.ToDecimal(txtMinValue.Text.Trim());
            decimal maxValue = Convert.ToDecimal(txtMaxValue.Text.Trim());
            // Dates and times are read from the raw request fields by name; hour, minute and
            // second default to 00 when not posted.
            string timeBegin = Utils.ReqStrParams("txtTimeBegin", "");
            string hourBegin = Utils.ReqStrParams("startHour", "00");
            string minuteBegin = Utils.ReqStrParams("startMinute", "00");
            string secondBegin = Utils.ReqStrParams("startSecond", "00");
            string timeEnd = Utils.ReqStrParams("txtTimeEnd", "");
            string hourEnd = Utils.ReqStrParams("endHour", "00");
            string minuteEnd = Utils.ReqStrParams("endMinute", "00");
            string secondEnd = Utils.ReqStrParams("endSecond", "00");
            // A missing date stops the save with a script alert and a redirect to
            // pmtrule_limit_time.aspx.
            if (timeBegin.Equals("") || timeEnd.Equals(""))
            {
                Response.Write(Utils.ShowMsg("请选择开始和结束时间"));
                Response.Write(Utils.Redirect("pmtrule_limit_time.aspx")); return;
            }
            // Joins the parts as "date h:m:s" text for DateTime.Parse, which throws if the text is
            // not a valid date and time.
            DateTime beginTime = DateTime.Parse(timeBegin + " " + hourBegin + ":" + minuteBegin + ":" + secondBegin);
            DateTime endTime = DateTime.Parse(timeEnd + " " + hourEnd + ":" + minuteEnd + ":" + secondEnd);

            string groupIDs = "";
            // Checked group IDs are joined with commas and the trailing comma removed: checking
            // groups 1 and 3 gives "1,3", and checking none gives an empty string.
            for (int i = 0; i < chkListMemberGroup.Items.Count; i++)
            {
                if (chkListMemberGroup.Items[i].Selected == true)
                {
                    groupIDs = groupIDs + chkListMemberGroup.Items[i].Value + ",";
                }
            }
            if (!groupIDs.Equals(""))
            {
                groupIDs = groupIDs.Remove(groupIDs.Length - 1, 1);
            }

            // ruleID -1 means add; any other value edits that rule.
            int ruleID = Utils.ReqIntParams("ruleID", -1);
            // Read from the request again because the value InitRuleInfo set on the first load
            // does not survive into this postback's page instance.
            pmtID = Utils.ReqIntParams("pmtid", -1);
            bool canUseCoupon = (rbtnCanUseCouponOn.Checked == true ? true : false);
            bool isHomeShow = (rbtHomeShowOn.Checked == true ? true : false);
            // The goods lines arrive as raw request strings that default to empty and are handed
            // to PromotionDB as text.
            string ids = Utils.ReqStrParams("ids", "");
            string pids = Utils.ReqStrParams("pids", "");
            string gids = Utils.ReqStrParams("gids", "");
            string pmtprice = Utils.ReqStrParams("pmtprice", "");
            string pmtnum = Utils.ReqStrParams("pmtnum", "");
            string limitnum = Utils.ReqStrParams("limitnum", "");
            string sort = Utils.ReqStrParams("sort", "");

            string remark = txtRemark.Text.Trim();
            int adminid = CurrentAdmin.AdminID;
            string adminname = CurrentAdmin.AdminName;

            PmtRuleDetail pmtRule = new PmtRuleDetail();
            pmtRule.RuleID = ruleID;
            pmtRule.PmtID = pmtID;
            // Every rule saved here gets PmtType 3, BasicType goods and SubType tuangou, and
            // Status is always 1.
            pmtRule.PmtType = "3";
            pmtRule.PmtTypeName = "团购促销";
            pmtRule.RuleName = ruleName;
            pmtRule.RuleNo = ruleNo;
            pmtRule.MinValue = minValue;
            pmtRule.MaxValue = maxValue;
            pmtRule.BasicType = "goods";
            pmtRule.SubType = "tuangou";
            pmtRule.BeginTime = beginTime;
            pmtRule.EndTime = endTime;
            pmtRule.GroupIDs = groupIDs;
            pmtRule.CanUseCoupon = canUseCoupon;
            pmtRule.IsHomeShow = isHomeShow;
            pmtRule.Remark = remark;
            pmtRule.AddUser = adminid;
            pmtRule.AddUserName = adminname;
            pmtRule.Status = 1;
            // The bank number comes from the posted ddlBank value, or -1 when it is absent.
            pmtRule.BankNo = Utils.ReqStrParams("ddlBank", "-1");
            bool isAdd = true;
            if (!ruleID.Equals(-1))
            {
                isAdd = false;
            }
            int errorFlag = 0; string msg=string.Empty;
            if (isAdd)
            {
                // Adding sends no ids list, while updating below also sends ids.
                PromotionDB.AddPmtRuleLimitTime(pmtRule, pids, gids, pmtprice, pmtnum, limitnum, sort, ref errorFlag, ref msg);
                if (errorFlag.Equals(0))
                {
                    Response.Write(Utils.ShowMsg("添加成功"));
                }
                else
                {
                    Response.Write(Utils.ShowMsg("添加失败："+msg));
                }
            }
            else
            {
                PromotionDB.UpdatePmtRuleLimitTime(pmtRule, ids, pids, gids, pmtprice, pmtnum, limitnum, sort, ref errorFlag, ref msg);
                if (errorFlag.Equals(0))
                {
                    Response.Write(Utils.ShowMsg("修改成功"));
                }
                else
                {
                    Response.Write(Utils.ShowMsg("修改失败："+msg));
                }
            }
            // After success or failure the output ends with a redirect script to
            // pmtrule_list.aspx, and Response.End stops any further page output.
            Response.Write(Utils.Redirect("pmtrule_list.aspx"));
            Response.End();
        }

    }
}
