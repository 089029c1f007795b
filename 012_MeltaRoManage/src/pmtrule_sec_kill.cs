/*
 * Form for creating or editing a flash-sale promotion rule. A ruleID query value other than -1
 * switches to edit mode: InitRuleInfo loads the rule and its goods from PromotionDB into the
 * public fields and fills the controls. BindMemberGroup must run after InitRuleInfo, because it
 * ticks the groups found in groupIDs. On save, the form controls and posted fields are gathered
 * into a PmtRuleDetail, with comma-separated goods data as raw strings. These go to PromotionDB's
 * add or update call, which reports success through a zero result code. The outcome is shown as an
 * alert script followed by a redirect to the rule list.
 */
using System;
using System.Data;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using MeltaRo.Common;
using MeltaRo.Utility;
using MeltaRo.Entity;
using System.Data.SqlClient;

namespace MeltaRo.Manage
{
    public class pmtrule_sec_kill : AdminBase
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.WebControls.TextBox txtRuleName;
        protected System.Web.UI.WebControls.TextBox txtRuleNo;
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
        /// 优惠规则明细列表
        /// </summary>
        public DataTable dtPmtRuleDetail;
        /// <summary>
        /// 优惠商品信息列表
        /// </summary>
        public DataTable dtPmtGoods;
        /// <summary>
        /// 选善中的会员组id
        /// </summary>
        public String groupIDs = "";

        /// <summary>
        /// 选善中的商品
        /// </summary>
        public String selectedPids = "";
        public String selectedGids = "";

        /// <summary>
        /// Set to -1 for a new rule. It is replaced by the stored PmtID on load and by the posted
        /// pmtid on save.
        /// </summary>
        public int pmtID = -1;

        protected void Page_Load(object sender, EventArgs e)
        {
            int ruleID = Utils.ReqIntParams("ruleID", -1);
            if (!this.IsPostBack)
            {
                // Loading the rule comes first so groupIDs is set before the member group boxes
                // are built.
                if (!ruleID.Equals(-1))
                {
                    InitRuleInfo(ruleID);
                }

                BindMemberGroup();
            }
        }

        private void InitRuleInfo(int ruleID)
        {
            DataSet ds = PromotionDB.GetPmtRuleLimitTimeDetail(ruleID, ref selectedPids, ref selectedGids);
            dtPmtRuleDetail = ds.Tables[0];
            dtPmtGoods = ds.Tables[1];

            // Every value is read from the first row of the first table, so an edit needs the rule
            // to return at least one row.
            pmtID = Utils.Parse<int>(dtPmtRuleDetail.Rows[0]["PmtID"], -1);
            txtRuleName.Text = Utils.Parse<String>(dtPmtRuleDetail.Rows[0]["RuleName"]);
            txtRuleNo.Text = Utils.Parse<String>(dtPmtRuleDetail.Rows[0]["RuleNo"]);
            txtRemark.Text = Utils.Parse<String>(dtPmtRuleDetail.Rows[0]["Remark"]);
            // Each radio pair is set to complementary states from one stored flag. A missing flag
            // defaults to false, which checks the Off button.
            rbtnCanUseCouponOn.Checked = Utils.Parse<bool>(dtPmtRuleDetail.Rows[0]["CanUseCoupon"], false);
            rbtnCanUseCouponOff.Checked = !Utils.Parse<bool>(dtPmtRuleDetail.Rows[0]["CanUseCoupon"], false);
            rbtHomeShowOn.Checked = Utils.Parse<bool>(dtPmtRuleDetail.Rows[0]["IsHomeShow"], false);
            rbtHomeShowOff.Checked = !Utils.Parse<bool>(dtPmtRuleDetail.Rows[0]["IsHomeShow"], false);
            ddlBank.SelectedValue=Utils.Parse<String>(dtPmtRuleDetail.Rows[0]["BankNo"]);
            DateTime beginTime = Utils.Parse<DateTime>(dtPmtRuleDetail.Rows[0]["BeginTime"]);
            DateTime endTime = Utils.Parse<DateTime>(dtPmtRuleDetail.Rows[0]["EndTime"]);
            // The stored times are split into a date text box and separate hour, minute and second
            // selects. The numbers are unpadded, so 9:05:00 gives "9", "5" and "0".
            txtTimeBegin.Text = beginTime.ToString("yyyy-MM-dd");
            txtTimeEnd.Text = endTime.ToString("yyyy-MM-dd");
            startHour.Value = beginTime.Hour.ToString();
            startMinute.Value = beginTime.Minute.ToString();
            startSecond.Value = beginTime.Second.ToString();
            endHour.Value = endTime.Hour.ToString();
            endMinute.Value = endTime.Minute.ToString();
            endSecond.Value = endTime.Second.ToString();

            groupIDs = Utils.Parse<String>(dtPmtRuleDetail.Rows[0]["GroupIDs"]);
        }

        #region 展示分类信息

        public string BindCategories()
        {
            StringBuilder strResult = new StringBuilder();
            strResult.Append("<option value='0'>所有类别</option>");
            CategoryDB categoryDB = new CategoryDB();
            // Categories come back in display order, each with a Depth column. One full-width
            // space per depth level indents the name.
            DataTable dt = categoryDB.GetSortCategories(0, true, false, false, false, false, false);

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                string temp = "";
                for (int j = 0; j < (int)dt.Rows[i]["Depth"]; j++)
                {
                    temp += "　"; ;
                }
                strResult.Append("<option value='" + dt.Rows[i]["CategoryID"].ToString() + "'>" + temp + "├" + dt.Rows[i]["Name"].ToString() + "</option>");
            }
            dt.Clear();

            return strResult.ToString();
        }
        #endregion

        private void BindMemberGroup()
        {
            MemberGroupDB memberGroupDB = new MemberGroupDB();

            int ruleid = Utils.ReqIntParams("ruleid", -1);
            SqlDataReader sdr = memberGroupDB.GetMemberGroups();
            while (sdr.Read())
            {
                ListItem li = new ListItem(sdr[1].ToString(), sdr[0].ToString());
                chkListMemberGroup.Items.Add(li);

                // Boxes are ticked only in edit mode. In add mode groupIDs is empty and every box
                // starts unticked.
                if (!ruleid.Equals(-1))
                {
                    // Commas are added on both sides so that whole ids are matched. With groupIDs
                    // "1,12", id 2 is searched as ",2," in ",1,12," and is not ticked.
                    String temp = "," + groupIDs + ",";
                    if (temp.IndexOf("," + sdr[0].ToString() + ",") > -1)
                    {
                        li.Selected = true;
                    }
                }
            }
            sdr.Close();
        }

        #region 绑定品牌
        public string BindBrand(string categoryIDs)
        {
            StringBuilder strBrand = new StringBuilder();
            strBrand.Append("<option value='0'>所有品牌</option>");
            string categorypath = "";

            // "0" means all categories and is passed on as the path unchanged.
            if (categoryIDs != "0")
            {
                string[] catids = categoryIDs.Split(',');
                CategoryDB categoryDB = new CategoryDB();
                // 取结点路径
                for (int i = 0; i < catids.Length; i++)
                {
                    // For each category, its ParentPath is followed by its own id. For example,
                    // ids 3 and 7 give ParentPath3 + ",3," + ParentPath7 + ",7,", and then the
                    // trailing comma is removed.
                    categorypath = categorypath + categoryDB.GetCategoryDetails(int.Parse(catids[i])).ParentPath + "," + catids[i] + ",";
                }
                if (categorypath != "")
                {
                    categorypath = categorypath.Remove(categorypath.Length - 1, 1);
                }
            }
            else
            {
                categorypath = "0";
            }

            BrandDB branddb = new BrandDB();
            SqlDataReader sd = branddb.GetCatBrand(categorypath);
            while (sd.Read())
            {
                strBrand.Append("<option value='" + sd["BrandID"] + "' >" + sd["BrandName"] + "</option>");
            }
            sd.Close();
            return strBrand.ToString();
        }
        #endregion

        protected void btnSave_Click(object sender, EventArgs e)
        {
            String ruleName = txtRuleName.Text.Trim();
            String ruleNo = txtRuleNo.Text.Trim();

            // The date and time parts are read from the posted form by field name. A missing hour,
            // minute or second defaults to "00".
            String timePart_begin = Utils.ReqStrParams("txtTimeBegin", "");
            String hour_begin = Utils.ReqStrParams("startHour", "00");
            String minute_begin = Utils.ReqStrParams("startMinute", "00");
            String second_begin = Utils.ReqStrParams("startSecond", "00");

            String timePart_end = Utils.ReqStrParams("txtTimeEnd", "");
            String hour_end = Utils.ReqStrParams("endHour", "00");
            String minute_end = Utils.ReqStrParams("endMinute", "00");
            String second_end = Utils.ReqStrParams("endSecond", "00");

            // Without both dates no rule is saved. The user gets an alert and a redirect script
            // instead.
            if (timePart_begin.Equals("") || timePart_end.Equals(""))
            {
                Response.Write(Utils.ShowMsg("请选择开始和结束时间"));
                Response.Write(Utils.Redirect("pmtrule_limit_time.aspx"));
                return;
            }
            // Date text and time parts are joined as "date h:m:s" and parsed, so unparsable input
            // throws here.
            DateTime beginTime = DateTime.Parse(timePart_begin + " " + hour_begin + ":" + minute_begin + ":" + second_begin);
            DateTime endTime = DateTime.Parse(timePart_end + " " + hour_end + ":" + minute_end + ":" + second_end);


            //会员类型
            String memberGroup = "";
            for (int i = 0; i < chkListMemberGroup.Items.Count; i++)
            {
                if (chkListMemberGroup.Items[i].Selected)
                {
                    // Every ticked id is followed by a comma, and the last comma is then cut off.
                    // Ticking 1 and 4 gives "1,4".
                    memberGroup += chkListMemberGroup.Items[i].Value + ",";
                }
            }
            if (!memberGroup.Equals(""))
            {
                memberGroup = memberGroup.Remove(memberGroup.Length - 1, 1);
            }

            int ruleID = Utils.ReqIntParams("ruleID", -1);
            // The pmtid posted with the form replaces whatever InitRuleInfo set, because
            // InitRuleInfo does not run on postback.
            pmtID = Utils.ReqIntParams("pmtid", -1);
            bool canUseCoupon = rbtnCanUseCouponOn.Checked ? true : false;
            bool isHomeShow = rbtHomeShowOn.Checked ? true : false;
            // The goods data is passed through as raw posted strings: ids, pids, gids, price,
            // quantity, limit and sort.
            String ids = Utils.ReqStrParams("ids", "");
            String pids = Utils.ReqStrParams("pids", "");
            String gids = Utils.ReqStrParams("gids", "");
            String pmtprice = Utils.ReqStrParams("pmtprice", "");
            String pmtnum = Utils.ReqStrParams("pmtnum", "");
            String limitnum = Utils.ReqStrParams("limitnum", "");
            String sort = Utils.ReqStrParams("sort", "");
            String remark = txtRemark.Text.Trim();
            int addUserId = base.CurrentAdmin.AdminID;
            String addUserName = base.CurrentAdmin.AdminName;


            //限时秒杀
            PmtRuleDetail prd = new PmtRuleDetail();
            prd.RuleID = ruleID;
            prd.PmtID = pmtID;
            // These constants mark the rule as a flash sale on goods: type "2", basic type
            // "goods", subtype "seckill". Saved rules always get Status 1.
            prd.PmtType = "2";
            prd.PmtTypeName = "秒杀促销";
            prd.RuleName = ruleName;
            prd.RuleNo = ruleNo;
            prd.BasicType = "goods";
            prd.SubType = "seckill";
            prd.BeginTime =beginTime;
            prd.EndTime = endTime;
            prd.GroupIDs = memberGroup;
            prd.CanUseCoupon = canUseCoupon;
            prd.IsHomeShow = isHomeShow;
            prd.Remark = remark;
            prd.AddUser = addUserId;
            prd.AddUserName = addUserName;
            prd.Status = 1;
            // BankNo comes straight from the posted ddlBank field, with "-1" when the field is
            // absent.
            prd.BankNo = Utils.ReqStrParams("ddlBank","-1");

            bool isAdd = true;
            // A ruleID of -1 means add. Any other value updates that rule, and only the update
            // also receives the existing ids string.
            if (!ruleID.Equals(-1))
            {
                isAdd = false;
            }
            int result = 0;
            String s_result = string.Empty;
            if (isAdd)
            {
                PromotionDB.AddPmtRuleLimitTime(prd, pids, gids, pmtprice, pmtnum, limitnum, sort, ref result, ref s_result);
                // A result of 0 means success. Any other value shows the failure text returned in
                // s_result.
                if (result.Equals(0))
                {
                    Response.Write(Utils.ShowMsg("添加成功"));
                }
                else
                {
                    Response.Write(Utils.ShowMsg("添加失败：" +s_result));
                }

            }
            else
            {
                PromotionDB.UpdatePmtRuleLimitTime(prd, ids, pids, gids, pmtprice, pmtnum, limitnum, sort, ref result, ref s_result);
                if (result.Equals(0))
                {
                    Response.Write(Utils.ShowMsg("修改成功"));
                }
                else
                {
                    Response.Write(Utils.ShowMsg("修改失败：" + s_result));
                }
            }

            // The redirect script follows the alert in both cases. Response.End then stops the
            // form from rendering after these scripts.
            Response.Write(Utils.Redirect("pmtrule_list.aspx?pt=2"));
            Response.End();
        }
    }
}
