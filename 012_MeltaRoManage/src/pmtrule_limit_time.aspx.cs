/*
 * Edits a time-limited promotion rule. When ruleID is given, the first load fills the form and the
 * public fields from PromotionDB.GetPmtRuleLimitTimeDetail, then builds the member group
 * checkboxes, pre-checking the rule's groups. BindCategories and BindBrand return option HTML as
 * strings and, like the fields, are public so the page markup can reach them. Saving reads the
 * dates, hours, product lists and prices from the raw post and builds a PmtRuleDetail. It then
 * calls the add or update method depending on ruleID, and in every outcome redirects to
 * pmtrule_list.aspx.
 */
using System;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using MeltaRo.Common;
using MeltaRo.Entity;
using MeltaRo.Utility;

namespace MeltaRo.Manage
{
    public class pmtrule_limit_time : AdminBase
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.WebControls.TextBox txtRuleName;
        protected System.Web.UI.WebControls.CheckBoxList chkListMemberGroup;
        protected System.Web.UI.WebControls.RadioButton rbtnCanUseCouponOn;
        protected System.Web.UI.WebControls.RadioButton rbtnCanUseCouponOff;
        protected System.Web.UI.WebControls.RadioButton rbtHomeShowOn;
        protected System.Web.UI.WebControls.RadioButton rbtHomeShowOff;
        protected System.Web.UI.WebControls.DropDownList ddlBank;
        protected System.Web.UI.WebControls.TextBox txtTimeBegin;
        protected System.Web.UI.HtmlControls.HtmlSelect startHour;
        protected System.Web.UI.WebControls.TextBox txtTimeEnd;
        protected System.Web.UI.HtmlControls.HtmlSelect endHour;
        protected FreeTextBoxControls.FreeTextBox ftbRuleAD;
        protected System.Web.UI.WebControls.TextBox txtRemark;
        protected System.Web.UI.WebControls.Button btnSave;

        /// <summary>
        /// Table 0 of the detail data set, the rule's own row. It is filled only on the first load
        /// of an existing rule.
        /// </summary>
        public DataTable dtPmtRuleDetail;
        /// <summary>
        /// Table 1 of the detail data set, the goods attached to the rule. It stays null for a new
        /// rule and on postbacks.
        /// </summary>
        public DataTable dtPmtGoods;
        /// <summary>
        /// Comma-separated member group IDs. InitRuleInfo fills them and BindMemberGroup reads
        /// them, so InitRuleInfo must run first.
        /// </summary>
        public string groupIDs = "";
        /// <summary>
        /// Filled by reference from GetPmtRuleLimitTimeDetail, together with selectedGids.
        /// </summary>
        public string selectedPids = "";
        public string selectedGids = "";
        /// <summary>
        /// -1 means no promotion has been loaded. On save it is overwritten from the pmtid request
        /// value.
        /// </summary>
        public int pmtID = -1;



        protected void Page_Load(object sender, System.EventArgs e)
        {
            // -1, the fallback passed here, marks a new rule and skips loading.
            int ruleid = MeltaRo.Common.Utils.ReqIntParams("ruleID", -1);
            if (!Page.IsPostBack)
            {
                // Loading must come before BindMemberGroup, which pre-checks groups from groupIDs.
                if (!ruleid.Equals(-1))
                {
                    InitRuleInfo(ruleid);
                }
                BindMemberGroup();
            }
        }

        //初始化规则信息
        private void InitRuleInfo(int ruleID)
        {
            DataSet ds = PromotionDB.GetPmtRuleLimitTimeDetail(ruleID, ref selectedPids, ref selectedGids);
            dtPmtRuleDetail = ds.Tables[0];
            dtPmtGoods = ds.Tables[1];

            // Every field comes from the first row. An ID with no matching row makes Rows[0]
            // throw.
            pmtID = Utils.Parse<int>(dtPmtRuleDetail.Rows[0]["PmtID"], -1);

            txtRuleName.Text = Utils.Parse<string>(dtPmtRuleDetail.Rows[0]["RuleName"]);
            ftbRuleAD.Text = Utils.Parse<string>(dtPmtRuleDetail.Rows[0]["RuleAD"]);
            txtRemark.Text = Utils.Parse<string>(dtPmtRuleDetail.Rows[0]["Remark"]);
            // Each radio pair is driven by one flag: one button gets the value and its partner the
            // inverse. Because false is the fallback, a missing value checks the Off button.
            rbtnCanUseCouponOn.Checked = Utils.Parse<bool>(dtPmtRuleDetail.Rows[0]["CanUseCoupon"], false);
            rbtnCanUseCouponOff.Checked = !Utils.Parse<bool>(dtPmtRuleDetail.Rows[0]["CanUseCoupon"], false);
            rbtHomeShowOn.Checked = Utils.Parse<bool>(dtPmtRuleDetail.Rows[0]["IsHomeShow"], false);
            rbtHomeShowOff.Checked = !Utils.Parse<bool>(dtPmtRuleDetail.Rows[0]["IsHomeShow"], false);
            ddlBank.SelectedValue = Utils.Parse<string>(dtPmtRuleDetail.Rows[0]["BankNo"]);

            DateTime beginTime = Utils.Parse<DateTime>(dtPmtRuleDetail.Rows[0]["BeginTime"]);
            DateTime endTime = Utils.Parse<DateTime>(dtPmtRuleDetail.Rows[0]["EndTime"]);
            // The date and the hour are shown separately, as yyyy-MM-dd text and an hour select.
            // Minutes and seconds are dropped, which matches saving, where times are rebuilt at
            // :00:00.
            txtTimeBegin.Text = beginTime.ToString("yyyy-MM-dd");
            txtTimeEnd.Text = endTime.ToString("yyyy-MM-dd");
            startHour.Value = beginTime.Hour.ToString();
            endHour.Value = endTime.Hour.ToString();

            groupIDs = Utils.Parse<string>(dtPmtRuleDetail.Rows[0]["GroupIDs"]);

        }

        /// <summary>
        /// 填充类别
        /// </summary>
        /// <returns></returns>
        public string BindCategories()
        {
            System.Text.StringBuilder strHtml = new System.Text.StringBuilder();
            // The -1 option stands for all categories.
            strHtml.Append("<option value='-1'>所有类别</option>");
            CategoryDB categoryDB = new CategoryDB();
            DataTable data = categoryDB.GetSortCategories(0, true, false, false, false, false, false);//得到所有的顶级类型
            for (int i = 0; i < data.Rows.Count; i++)
            {
                string prestr = "";
                // Indentation adds one full-width space per depth level, followed by the tree
                // marker.
                for (int j = 0; j < (int)data.Rows[i]["Depth"]; j++) //根据深度添加前导空格
                {
                    prestr += "　";
                }
                strHtml.Append("<option value='" + data.Rows[i]["CategoryID"].ToString() + "'>" + prestr + "├" + data.Rows[i]["Name"].ToString() + "</option>");
            }
            data.Clear();
            return strHtml.ToString();
        }

        //填充会员组
        private void BindMemberGroup()
        {
            // Checkboxes are pre-checked only when a rule ID is in the request.
            int ruleid = MeltaRo.Common.Utils.ReqIntParams("ruleid", -1);
            MemberGroupDB mgdb = new MemberGroupDB();
            SqlDataReader sdr = mgdb.GetMemberGroups();
            while (sdr.Read())
            {
                //选中的
                System.Web.UI.WebControls.ListItem li = new System.Web.UI.WebControls.ListItem(sdr[1].ToString(), sdr[0].ToString());
                chkListMemberGroup.Items.Add(li);
                if (!ruleid.Equals(-1))
                {
                    // Wrapping both sides in commas makes the match exact. With groupIDs "1,12",
                    // the string ",1,12," contains ",1," and ",12," but not ",2,".
                    string tmpstr = "," + groupIDs + ",";
                    if (tmpstr.IndexOf("," + sdr[0].ToString() + ",") > -1)
                    {
                        li.Selected = true;
                    }
                }
            }
            sdr.Close();
        }

        public string BindBrand(string categoryIDs)
        {
            System.Text.StringBuilder strHtml = new System.Text.StringBuilder();
            strHtml.Append("<option value='-1'>所有品牌</option>");

            string path = "";
            // "0" stands for all categories. Any other value is a comma-separated list of category
            // IDs.
            if (categoryIDs != "0")//categoryIDs不是所有品牌的情况
            {
                string[] strpath = categoryIDs.Split(',');
                CategoryDB categoryDB = new CategoryDB();
                for (int i = 0; i < strpath.Length; i++)
                {
                    // For each ID this appends the category's ParentPath, a comma, the ID and
                    // another comma. If ParentPath were "0,2", ID 5 would add "0,2,5,", and the
                    // final trim would leave "0,2,5".
                    path += categoryDB.GetCategoryDetails(int.Parse(strpath[i])).ParentPath + "," + strpath[i] + ",";; //类别路径字符串  
                }
                //除去最后一个逗号，否则数据库中无法筛选品牌
                if (path != "")
                {
                    path = path.Remove(path.Length - 1, 1);
                }
            }
            else
            {
                path = "0";
            }
            BrandDB brandDB = new BrandDB();
            // Each brand becomes one option tag. The reader is closed after the loop.
            SqlDataReader sdr = brandDB.GetCatBrand(path);
            while (sdr.Read())
            {
                strHtml.Append("<option value='" + sdr["BrandID"] + "' >" + sdr["BrandName"] + "</option>");
            }
            sdr.Close();
            return strHtml.ToString();
        }

        protected void btnSave_Click(object sender, System.EventArgs e)
        {
            string ruleName = this.txtRuleName.Text.Trim();
            // The dates and hours are read from the raw post by field name rather than from the
            // controls. A missing hour falls back to "00".
            string startDate = Utils.ReqStrParams("txtTimeBegin", "");
            string endDate = Utils.ReqStrParams("txtTimeEnd", "");
            string startTime = Utils.ReqStrParams("startHour", "00");
            string endTime = Utils.ReqStrParams("endHour", "00");
            if (startDate.Equals("") || endDate.Equals(""))
            {
                Response.Write(Utils.ShowMsg("请选择开始和结束时间"));
                // With no dates, the page redirects to itself without ruleID, so an edit comes
                // back as a blank new rule.
                Response.Write(Utils.Redirect("pmtrule_limit_time.aspx"));
            }
            else
            {
                // The date text is joined with the hour, so hour 9 gives "<date> 9:00:00".
                // DateTime.Parse throws on malformed date text.
                DateTime beginTime = DateTime.Parse(startDate + " " + startTime + ":00:00");
                DateTime endDateTime = DateTime.Parse(endDate + " " + endTime + ":00:00");
                string groupStr = "";
                // Checked groups are joined with commas and the trailing comma is removed.
                // Checking 1 and 3 gives "1,3", and checking none gives "".
                for (int i = 0; i < chkListMemberGroup.Items.Count; i++)
                {
                    if (chkListMemberGroup.Items[i].Selected == true)
                        groupStr += chkListMemberGroup.Items[i].Value + ",";
                }
                if (!groupStr.Equals(""))//除去最后的逗号
                {
                    groupStr = groupStr.Remove(groupStr.Length - 1, 1);
                }

                //其它参数
                int ruleID = MeltaRo.Common.Utils.ReqIntParams("ruleID", -1);
                pmtID = MeltaRo.Common.Utils.ReqIntParams("pmtid", -1);
                bool canUseCoupon = rbtnCanUseCouponOn.Checked ? true : false;
                bool isHomeShow = rbtHomeShowOn.Checked ? true : false;
                // ids is the previous product list and is passed only to the update. The other
                // product strings are passed through to PromotionDB without being parsed here.
                string oldpidIDs = Utils.ReqStrParams("ids", "");
                string pidIDs = Utils.ReqStrParams("pids", "");
                string gidIDs = Utils.ReqStrParams("gids", "");
                string pmtPrice = Utils.ReqStrParams("pmtprice", "");
                string pmtNum = Utils.ReqStrParams("pmtnum", "");
                string limitNum = Utils.ReqStrParams("limitnum", "");
                string sort = Utils.ReqStrParams("sort", "");
                string remark = this.txtRemark.Text.Trim();
                int adminid = base.CurrentAdmin.AdminID;
                string adminname = base.CurrentAdmin.AdminName;

                //实体
                PmtRuleDetail pmtRuleInfo = new PmtRuleDetail();
                pmtRuleInfo.RuleID = ruleID;
                pmtRuleInfo.PmtID = pmtID;
                // The type code and type name are fixed, because this page builds only one kind of
                // rule.
                pmtRuleInfo.PmtType = "1";
                pmtRuleInfo.PmtTypeName = "限时抢购";//活动类型hardcode
                pmtRuleInfo.RuleName = ruleName;
                pmtRuleInfo.BeginTime = beginTime;
                pmtRuleInfo.EndTime = endDateTime;
                pmtRuleInfo.GroupIDs = groupStr;
                pmtRuleInfo.CanUseCoupon = canUseCoupon;
                pmtRuleInfo.IsHomeShow = isHomeShow;
                pmtRuleInfo.Remark = remark;
                pmtRuleInfo.AddUser = adminid;
                pmtRuleInfo.AddUserName = adminname;
                // New and updated rules are both saved with Status 1.
                pmtRuleInfo.Status = 1;//规则状态
                // The bank is taken from the raw post, and is "-1" when absent.
                pmtRuleInfo.BankNo = MeltaRo.Common.Utils.ReqStrParams("ddlBank", "-1");
                pmtRuleInfo.RuleAD = ftbRuleAD.Text.Trim();


                bool isAdd = true;
                // A ruleID in the request switches the save to an update.
                if (ruleID != -1)
                {
                    isAdd = false;
                }
                int success = 0;
                string msg = string.Empty;
                if (isAdd)
                {
                    //添加操作
                    PromotionDB.AddPmtRuleLimitTime(pmtRuleInfo, pidIDs, gidIDs, pmtPrice, pmtNum, limitNum, sort, ref success, ref msg);
                    // An outcome of 0 means success. Otherwise msg is added to the failure text.
                    if (success.Equals(0))
                    {
                        Response.Write(Utils.ShowMsg("添加成功"));
                    }
                    else
                    {
                        Response.Write(Utils.ShowMsg("添加失败：" + msg));
                    }
                }
                else
                {
                    //修改操作
                    PromotionDB.UpdatePmtRuleLimitTime(pmtRuleInfo, oldpidIDs, pidIDs, gidIDs, pmtPrice, pmtNum, limitNum, sort, ref success, ref msg);
                    if (success.Equals(0))
                    {
                        Response.Write(Utils.ShowMsg("修改成功"));
                    }
                    else
                    {
                        Response.Write(Utils.ShowMsg("修改失败：" + msg));
                    }
                }

                // The redirect script is written in every outcome. Response.End then stops the
                // page at once, so nothing renders after the script.
                Response.Write(Utils.Redirect("pmtrule_list.aspx"));
                Response.End();
            }

        }
    }
}
