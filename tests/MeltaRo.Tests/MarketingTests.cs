using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Text.RegularExpressions;
using Xunit;

namespace MeltaRo.Tests
{
    /// <summary>Issue 13's back-office jobs: coupons, advance payments, member groups.</summary>
    public class MarketingTests
    {
        [Fact]
        public void IssuedCouponIsListedForTheMemberAndTakenOffTheOrderTotal()
        {
            Site admin = Shop.SignIn();
            var p = Shop.AddProduct(admin, 40m, 20);
            string coupon = Shop.Unique("Cpn");
            admin.Get("Manage/CouponAdd.aspx");
            admin.Submit("btnSave", new Dictionary<string, string> {
                { "txtCouponName", coupon }, { "txtCouponValue", "10" }, { "txtTotalNum", "" }, { "txtOrderMoneyFrom", "0" }, { "ddlSuitType", "0" },
                { "txtTimeBegin", DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd") }, { "txtTimeEnd", DateTime.Now.AddDays(30).ToString("yyyy-MM-dd") },
                { "Status", "rbtnStatusOn" }, { "Type", "rbtnTpyeA" } });
            Assert.Contains("添加成功", admin.Html);
            int couponId = Convert.ToInt32(Site.Scalar("SELECT CouponID FROM Coupon WHERE CouponName = @n", new SqlParameter("@n", coupon)));

            string name = Shop.Unique("cp");
            Site member = Shop.Register(name);
            admin.Get("Manage/CouponIssue.aspx");
            admin.Submit("btnIssue", new Dictionary<string, string> {
                { "ddlCoupon", couponId.ToString() }, { "txtMemberName", name }, { "txtNumber", "1" }, { "txtValidity", "30" }, { "txtSendReason", "test" } });
            Assert.Contains("成功发放1张优惠券", admin.Html);

            member.Get("MyCouponsFavourites.aspx");
            Assert.Contains(coupon, member.Html);

            member.Get("mycart.aspx?pid=" + p.Id + "&gid=" + Site.Scalar("SELECT GoodsID FROM Goods WHERE ProductID = " + p.Id) + "&qty=2");
            member.Get("Checkout.aspx?sid=0");
            Match uid = Regex.Match(member.Html, "name=\"rblCoupons\" value=\"(\\d+)\"");
            Assert.True(uid.Success, "no coupon offered at checkout");
            string checkout = member.Html, url = member.Url;
            member.Get("Checkout.aspx?type=ajax&Action=UseCoupon&sid=0&cid=" + uid.Groups[1].Value);
            Assert.Contains("\"IsValidate\":\"1\"", member.Html);
            member.Html = checkout; member.Url = url;
            Match ship = Regex.Match(checkout, "name=\"Shipping\" value=\"(\\d+)\" />[^<]* 10\\b");
            Assert.True(ship.Success, "no shipping at 10");
            int orderId = Shop.PlaceOrder(member, Regex.Match(checkout, "name=\"rbPayType\" value=\"(\\d+)\"").Groups[1].Value, ship.Groups[1].Value);
            Assert.Equal(80m, Convert.ToDecimal(Site.Scalar("SELECT TotalPrice FROM Orders WHERE OrderID = " + orderId)));
            member.Get("MyCouponsFavourites.aspx?flag=used");
            Assert.Contains(coupon, member.Html);
        }

        [Fact]
        public void AdvancePaymentCreditedInTheBackOfficeIsTheMembersBalance()
        {
            string name = Shop.Unique("ap");
            Site member = Shop.Register(name);
            Site admin = Shop.SignIn();
            admin.Get("Manage/AdvancePaymentAdd.aspx");
            admin.Submit("btnAdd", new Dictionary<string, string> { { "txtName", name }, { "txtCost", "123.45" }, { "txtRemark", "credit " + name } });
            Assert.Contains("添加成功", admin.Html);

            member.Get("MyAdvancePayment.aspx");
            Assert.Contains("credit " + name, member.Html);
            Assert.Contains("123.45", member.Html);
            member.Get("MemberCenter.aspx");
            Assert.Contains("advance payment 123.45", member.Html);
        }

        [Fact]
        public void MemberGroupAddedInTheBackOfficeIsOfferedOnTheMemberEditPage()
        {
            string group = Shop.Unique("Grp");
            Site admin = Shop.SignIn();
            admin.Get("Manage/MemberGroupAdd.aspx");
            admin.Submit("btnSave", new Dictionary<string, string> { { "txtName", group }, { "txtDiscount", "0.9" }, { "txtAmount", "100" } });
            Assert.EndsWith("MemberGroup.aspx", admin.Url);
            Assert.Contains(group, admin.Html);

            string name = Shop.Unique("mg");
            Shop.Register(name);
            int memberId = Convert.ToInt32(Site.Scalar("SELECT MemberID FROM Member WHERE Name = @n", new SqlParameter("@n", name)));
            admin.Get("Manage/MemberAdd.aspx?MemberID=" + memberId);
            string groupList = Regex.Match(admin.Html, "<select[^>]*name=\"ddlGroup\".*?</select>", RegexOptions.Singleline).Value;
            Assert.Contains(">" + group + "<", groupList);
        }
    }
}
