using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Xunit;

namespace MeltaRo.Tests
{
    /// <summary>The back office's promotion pages walked as an administrator, with their storefront effect.</summary>
    public class MarketingJourneyTests
    {
        [Fact]
        public void SecKillRuleEditedKeepsItsGoodsAndDeletedFromTheRuleListLeavesTheStorefront()
        {
            Site admin = Shop.SignIn();
            var p = Shop.AddProduct(admin, 50m, 20);
            string gid = Convert.ToString(Site.Scalar("SELECT GoodsID FROM Goods WHERE ProductID = " + p.Id));
            string rule = Shop.Unique("SK");
            admin.Get("Manage/pmtrule_sec_kill.aspx");
            admin.Submit("btnSave", new Dictionary<string, string> {
                { "txtRuleName", rule }, { "txtTimeBegin", DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd") }, { "txtTimeEnd", DateTime.Now.AddDays(5).ToString("yyyy-MM-dd") },
                { "pids", p.Id.ToString() }, { "gids", gid }, { "pmtprice", "30" }, { "pmtnum", "5" }, { "limitnum", "1" }, { "sort", "1" } });
            Assert.Contains("添加成功", admin.Html);
            string ruleId = Convert.ToString(Site.Scalar("SELECT RuleID FROM PmtRule WHERE RuleName = @n", new SqlParameter("@n", rule)));

            admin.Get("Manage/pmtrule_sec_kill.aspx?ruleID=" + ruleId);
            admin.Submit("btnSave", new Dictionary<string, string> { { "pmtprice", "28" } });
            Assert.Contains("修改成功", admin.Html);
            Assert.Equal(28m, Convert.ToDecimal(Site.Scalar("SELECT PmtPrice FROM PmtGoodsList WHERE RuleID = " + ruleId)));

            admin.Get("Manage/pmtrule_list.aspx?type=ajax&action=DeletePmtRule&rids=" + ruleId);
            Assert.Equal(0, Convert.ToInt32(Site.Scalar("SELECT COUNT(*) FROM PmtRule WHERE RuleID = " + ruleId)));
            var visitor = new Site();
            visitor.Get("product-" + p.Id + ".html");
            Assert.DoesNotContain(rule, visitor.Html);
        }

        [Fact]
        public void ScoreCardsMadeInTheBackOfficeAreListedWithWholeCardNumbers()
        {
            Site admin = Shop.SignIn();
            string name = Shop.Unique("SC");
            long start = 1000000000L + new Random().Next(1, 900000000);
            var form = new Dictionary<string, string> {
                { "txtScoreName", name }, { "txtScoreNum", "x" }, { "txtExpireDate", DateTime.Now.AddYears(1).ToString("yyyy-MM-dd") },
                { "txtStartNum", start.ToString() }, { "txtEndNum", (start + 1).ToString() } };
            admin.Get("Manage/ScoreNoAdd.aspx");
            admin.Submit("btnSave", form);
            Assert.Contains("积分面值填写有误", admin.Html);
            form["txtScoreNum"] = "30";
            admin.Get("Manage/ScoreNoAdd.aspx");
            admin.Submit("btnSave", form);
            Assert.Contains("已成功生成2个积分卡", admin.Html);
            admin.Get("Manage/ScoreNo.aspx?type=ajax&Action=GetList&PageSize=100");
            Assert.Contains("\"ScoreName\":\"" + name + "\",\"ScoreNo\":\"" + start + "\",", admin.Html);
        }

        [Fact]
        public void CouponIssuingRuleEditedOnItsPageKeepsItsCoupons()
        {
            Site admin = Shop.SignIn();
            string coupon = Shop.Unique("Cpn");
            admin.Get("Manage/CouponAdd.aspx");
            admin.Submit("btnSave", new Dictionary<string, string> {
                { "txtCouponName", coupon }, { "txtCouponValue", "10" }, { "txtTotalNum", "" }, { "txtOrderMoneyFrom", "0" }, { "ddlSuitType", "0" },
                { "txtTimeBegin", DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd") }, { "txtTimeEnd", DateTime.Now.AddDays(30).ToString("yyyy-MM-dd") },
                { "Status", "rbtnStatusOn" }, { "Type", "rbtnTpyeA" } });
            string couponId = Convert.ToString(Site.Scalar("SELECT CouponID FROM Coupon WHERE CouponName = @n", new SqlParameter("@n", coupon)));
            admin.Get("Manage/CouponPmtAdd_Step1.aspx");
            Assert.Contains("CouponPmtAdd_Step2.aspx?ptype=3", admin.Html);
            string rule = Shop.Unique("CP");
            admin.Get("Manage/CouponPmtAdd_Step2.aspx?ptype=3");
            Assert.Contains("name=\"check_coupon_ids\" value=\"" + couponId + "\"", admin.Html);
            admin.Submit("btnSave", new Dictionary<string, string> {
                { "txtRuleName", rule }, { "txtOrderMoneyFrom", "50" }, { "txtOrderMoneyTo", "1000" },
                { "txtTimeBegin", DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd") }, { "txtTimeEnd", DateTime.Now.AddDays(5).ToString("yyyy-MM-dd") },
                { "check_coupon_ids", couponId }, { "pmtnum", "2" }, { "validity", "15" } });
            Assert.Contains("添加成功", admin.Html);
            string ruleId = Convert.ToString(Site.Scalar("SELECT RuleID FROM PmtRule WHERE RuleName = @n", new SqlParameter("@n", rule)));

            admin.Get("Manage/CouponPmtAdd_Step2.aspx?ptype=3&ruleID=" + ruleId);
            admin.Submit("btnSave", new Dictionary<string, string> { { "pmtnum", "3" } });
            Assert.Contains("修改成功", admin.Html);
            Assert.Equal(3, Convert.ToInt32(Site.Scalar("SELECT Num FROM PmtCouponList WHERE RuleID = " + ruleId + " AND CouponID = " + couponId)));
        }
    }
}
