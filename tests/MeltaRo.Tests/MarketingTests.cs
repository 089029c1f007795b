using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Net;
using System.Text.RegularExpressions;
using Xunit;

namespace MeltaRo.Tests
{
    /// <summary>The back office's marketing jobs: coupons, advance payments, member groups.</summary>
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

            // an order paid from it (20.00 and the shipping's 10.00) is a line of its history
            Shop.Product p = Shop.AddProduct(admin, price: 20m);
            member.Get("ShoppingCart.aspx?pid=" + p.Id);
            int orderId = Shop.PlaceOrder(member, "5", useAdvancePayment: true);
            string orderNo = Convert.ToString(Site.Scalar("SELECT OrderNo FROM Orders WHERE OrderID = " + orderId));
            member.Get("MyAdvancePayment.aspx");
            Assert.Contains("订单 " + orderNo, member.Html);
            Assert.Contains("-30.00", member.Html);
            member.Get("MemberCenter.aspx");
            Assert.Contains("advance payment 93.45", member.Html);
        }

        [Fact]
        public void MemberGroupIsOfferedOnTheMemberEditPageAndItsDiscountIsWhatItsMembersCartAndOrderCharge()
        {
            string group = Shop.Unique("Grp");
            Site admin = Shop.SignIn();
            admin.Get("Manage/MemberGroupAdd.aspx");
            admin.Submit("btnSave", new Dictionary<string, string> { { "txtName", group }, { "txtDiscount", "80" }, { "txtAmount", "100" } });
            string groupId = Convert.ToString(Site.Scalar("SELECT MemberGroupID FROM MemberGroup WHERE GroupName = @n", new SqlParameter("@n", group)));
            string name = Shop.Unique("mg");
            Site member = Shop.Register(name);
            int memberId = Convert.ToInt32(Site.Scalar("SELECT MemberID FROM Member WHERE Name = @n", new SqlParameter("@n", name)));
            admin.Get("Manage/MemberAdd.aspx?MemberID=" + memberId);
            string groupList = Regex.Match(admin.Html, "<select[^>]*name=\"ddlGroup\".*?</select>", RegexOptions.Singleline).Value;
            Assert.Contains(">" + group + "<", groupList);
            admin.Submit("btnSave", new Dictionary<string, string> { { "ddlGroup", groupId } });
            Assert.Equal(groupId, Convert.ToString(Site.Scalar("SELECT GroupId FROM Member WHERE MemberID = " + memberId)));

            // a product that takes part in discounts (参与折扣) costs its members 80% of 50.00
            Shop.Product p = Shop.AddProduct(admin, price: 50m);
            Site.Scalar("UPDATE Product SET IsDiscount = 1 WHERE ProductID = " + p.Id);
            member.Get("ShoppingCart.aspx?pid=" + p.Id);
            member.Get("mycart.aspx");
            Assert.Contains("40.00", member.Html);
            int orderId = Shop.PlaceOrder(member, "5");
            Assert.Equal(40m, Convert.ToDecimal(Site.Scalar("SELECT ProductPrice FROM Orders WHERE OrderID = " + orderId)));
        }

        [Fact]
        public void AgentSetUpInTheBackOfficeSeesTheMemberHisLinkBrought()
        {
            string level = Shop.Unique("Lv"), agentName = Shop.Unique("ag");
            Site agent = Shop.Register(agentName);
            Site admin = Shop.SignIn();
            admin.Get("Manage/AgentLevel.aspx?Action=Add");
            admin.Submit("btnSave", new Dictionary<string, string> { { "txtLevelName", level }, { "txtLevelMoney", "100" } });
            Assert.Contains("添加成功", admin.Html);
            string levelId = Convert.ToString(Site.Scalar("SELECT AgentLevelID FROM AgentLevel WHERE AgentLevelName = @n", new SqlParameter("@n", level)));
            var form = new Dictionary<string, string> {
                { "txtMemberName", agentName }, { "ddlAgentLevel", levelId }, { "txtAgentName", "Agent " + agentName }, { "txtJumpUrl", "MemberRegister.aspx" }, { "rblStatus", "1" } };
            admin.Get("Manage/Agent.aspx?Action=Add");
            admin.Submit("btnSave", form);
            Assert.Contains("添加成功", admin.Html);
            admin.Get("Manage/Agent.aspx?Action=Add");
            admin.Submit("btnSave", form);
            Assert.Contains("该会员已经是推广员", admin.Html);

            agent.Get("MyAgent.aspx");
            Match link = Regex.Match(agent.Html, "http://[^\\s\"<]*Jump\\.aspx\\?code=\\w+&(?:amp;)?url=MemberRegister\\.aspx");
            Assert.True(link.Success, "no agent link on MyAgent.aspx");
            string brought = Shop.Unique("by");
            var visitor = new Site();
            visitor.Get(WebUtility.HtmlDecode(link.Value));
            Shop.Register(brought, "MemberRegister.aspx", visitor);
            agent.Get("MyAgent.aspx");
            Assert.Contains(brought, agent.Html);
        }

        [Fact]
        public void AgentIsPaidHisLevelsCategoryRatioOnHisMembersCompletedOrder()
        {
            Site admin = Shop.SignIn();
            var p = Shop.AddProduct(admin, 40m, 20);
            string level = Shop.Unique("Lv"), agentName = Shop.Unique("ag");
            admin.Get("Manage/AgentLevel.aspx?Action=Add");
            admin.Submit("btnSave", new Dictionary<string, string> {
                { "txtLevelName", level }, { "txtLevelMoney", "0" }, { "categoryids", p.CategoryId.ToString() }, { "catratios", "10" } });
            string levelId = Convert.ToString(Site.Scalar("SELECT AgentLevelID FROM AgentLevel WHERE AgentLevelName = @n", new SqlParameter("@n", level)));
            admin.Get("Manage/AgentLevel.aspx?Action=Modify&lid=" + levelId);
            Assert.Matches("name=\"categoryids\" value=\"" + p.CategoryId + "\" /><input type=\"text\" name=\"catratios\" value=\"10.00\"", admin.Html);

            Site agent = Shop.Register(agentName);
            admin.Get("Manage/Agent.aspx?Action=Add");
            admin.Submit("btnSave", new Dictionary<string, string> {
                { "txtMemberName", agentName }, { "ddlAgentLevel", levelId }, { "txtAgentName", "Agent " + agentName }, { "txtJumpUrl", "MemberRegister.aspx" }, { "rblStatus", "1" } });
            agent.Get("MyAgent.aspx");
            var buyer = new Site();
            buyer.Get(WebUtility.HtmlDecode(Regex.Match(agent.Html, "http://[^\\s\"<]*Jump\\.aspx\\?code=\\w+&(?:amp;)?url=MemberRegister\\.aspx").Value));
            buyer.Get("mycart.aspx?pid=" + p.Id + "&gid=" + Site.Scalar("SELECT GoodsID FROM Goods WHERE ProductID = " + p.Id) + "&qty=1");
            Shop.Register(Shop.Unique("by"), "MemberRegister.aspx", buyer);
            int oid = Shop.PlaceOrder(buyer, "2");
            admin.Get("Manage/OrderModify.aspx?OrderID=" + oid);
            admin.Submit("btnReceive", new Dictionary<string, string> { { "txtReceiveReceiverName", "Payer" } });
            admin.Submit("btnConfirm", new Dictionary<string, string> { { "confirmRemark", "ok" } });
            admin.Submit("btnSend", new Dictionary<string, string> { { "txtTransNum", "T123" }, { "orderQuantity", "1" } });
            admin.Get("Manage/OrderModify.aspx?type=1&Action=ConfirmReceived&oid=" + oid);
            Assert.Equal("ok", admin.Get("Manage/OrderModify.aspx?type=1&Action=OrderComplete&oid=" + oid).Trim());

            admin.Get("Manage/AgentPayAdd.aspx?Action=Add");
            Match due = Regex.Match(admin.Html, "name=\"chkItem\" value=\"(\\d+)\" /></td><td>\\d+</td><td>\\d+</td><td>" + agentName + "</td>(?:<td>[^<]*</td>){5}<td>4\\.00</td>");
            Assert.True(due.Success, "no commission of 4.00 due to the agent");
            admin.Submit("btnSave", new Dictionary<string, string> { { "chkItem", due.Groups[1].Value } });
            Assert.Contains("结算成功", admin.Html);
            admin.Get("Manage/AgentPayAdd.aspx?Action=Add");
            Assert.DoesNotContain(">" + agentName + "<", admin.Html);

            agent.Get("MyFinance.aspx");
            Assert.Contains("推广员电子账号提成余额：4.00", agent.Html);
        }

        [Fact]
        public void LimitTimeRuleMadeInTheBackOfficeSetsTheStorefrontPrice()
        {
            Site admin = Shop.SignIn();
            var p = Shop.AddProduct(admin, 50m, 20);
            string gid = Convert.ToString(Site.Scalar("SELECT GoodsID FROM Goods WHERE ProductID = " + p.Id));
            string rule = Shop.Unique("LT");
            var form = new Dictionary<string, string> {
                { "txtRuleName", rule }, { "txtTimeBegin", DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd") }, { "startHour", "0" },
                { "txtTimeEnd", DateTime.Now.AddDays(-2).ToString("yyyy-MM-dd") }, { "endHour", "0" },
                { "pids", p.Id.ToString() }, { "gids", gid }, { "pmtprice", "30" }, { "pmtnum", "10" }, { "limitnum", "2" }, { "sort", "1" } };
            admin.Get("Manage/pmtrule_limit_time.aspx");
            admin.Submit("btnSave", form);
            Assert.Contains("添加失败：结束时间必须晚于开始时间", admin.Html);
            form["txtTimeEnd"] = DateTime.Now.AddDays(5).ToString("yyyy-MM-dd");
            admin.Get("Manage/pmtrule_limit_time.aspx");
            admin.Submit("btnSave", form);
            Assert.Contains("添加成功", admin.Html);
            string ruleId = Convert.ToString(Site.Scalar("SELECT RuleID FROM PmtRule WHERE RuleName = @n", new SqlParameter("@n", rule)));
            var visitor = new Site();
            visitor.Get("promotion.aspx?rid=" + ruleId);
            Assert.Matches(p.Name + "</a> <del>50.00</del> <b class=\"pmtprice\">30.00</b>", visitor.Html);

            Site shopper = Shop.Member(p.Id);
            shopper.Get("mycart.aspx");
            Assert.Contains("total 30.00", Shop.Text(shopper.Html));
            int orderId = Shop.PlaceOrder(shopper, "2");
            Assert.Equal(30m, Convert.ToDecimal(Site.Scalar("SELECT UnitPrice FROM OrderProduct WHERE OrderID = " + orderId)));
        }

        [Fact]
        public void GroupBuyJoinedOnTheStorefrontBecomesAnOrderAtTheGroupPrice()
        {
            Site admin = Shop.SignIn();
            var p = Shop.AddProduct(admin, 40m, 50);
            string gid = Convert.ToString(Site.Scalar("SELECT GoodsID FROM Goods WHERE ProductID = " + p.Id));
            admin.Get("Manage/pmtrule_tg.aspx");
            admin.Submit("btnSave", new Dictionary<string, string> {
                { "txtRuleName", Shop.Unique("TG") }, { "txtMinValue", "2" }, { "txtMaxValue", "100" },
                { "txtTimeBegin", DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd") }, { "txtTimeEnd", DateTime.Now.AddDays(5).ToString("yyyy-MM-dd") },
                { "pids", p.Id.ToString() }, { "gids", gid }, { "pmtprice", "25" }, { "pmtnum", "50" }, { "limitnum", "3" }, { "sort", "1" } });
            Assert.Contains("添加成功", admin.Html);

            string name = Shop.Unique("tg");
            Site member = Shop.Register(name);
            member.Get("TGProducts.aspx");
            Match item = Regex.Match(member.Html, "tgproduct-(\\d+)\\.html'>" + p.Name + "</a>\\s*25\\.00");
            Assert.True(item.Success, "the group buy is not listed at 25.00");
            member.Get("tgproduct-" + item.Groups[1].Value + ".html");
            Match info = Regex.Match(member.Html, "data-rid=\"(\\d+)\" data-pid=\"(\\d+)\" data-gid=\"(\\d+)\"");
            string join = "TGShow.aspx?type=ajax&action=doTuanGou&rid=" + info.Groups[1].Value + "&pid=" + info.Groups[2].Value + "&gid=" + info.Groups[3].Value
                + "&rname=Receiver&raddr=Road+1&rcode=100000&rphone=010-1234567&rmobile=13800000000&qty=";
            member.Get(join + "4");
            Assert.Contains("超过每人限购数量3", member.Html);
            member.Get(join + "2");
            Assert.Contains("团购成功", member.Html);
            Assert.Contains("团购成功", Shop.Register(Shop.Unique("tg")).Get(join + "1"));

            admin.Get("Manage/MemberBookTG.aspx?type=ajax&action=SearchMemberBookTG&PageSize=100");
            Assert.Contains("\"totalCount\":\"" + Site.Scalar("SELECT count(*) FROM MemberBookTG") + "\"", admin.Html);
            Match booking = Regex.Match(admin.Html, "\\{\"UID\":\"(\\d+)\"[^}]*\"MemberName\":\"" + name + "\"");
            Assert.True(booking.Success, "the booking is not in the back office");
            Assert.Single(Regex.Matches(admin.Get("Manage/MemberBookTG.aspx?type=ajax&action=SearchMemberBookTG&PageSize=1&Page=2"), "\"UID\":"));
            admin.Get("Manage/MemberBookTG.aspx?type=ajax&action=BatchCreateOrders&uids=" + booking.Groups[1].Value);
            Assert.Equal("0", admin.Html.Trim());
            Assert.Equal(50m, Convert.ToDecimal(Site.Scalar(
                "SELECT o.TotalPrice FROM Orders o JOIN Member m ON m.MemberID = o.MemberID WHERE m.Name = @n", new SqlParameter("@n", name))));
        }

        [Fact]
        public void AuctionTakesABidAboveTheRangeAndRefusesOneBelow()
        {
            // The back office's auction form (NewPMProductAdd) is licence-gated, so the auction is a row of its own.
            string name = Shop.Unique("Auc");
            Site.Scalar("INSERT INTO NewProduct (ProductName, ProductNo, LowPrice, TopPrice, Range, DateFrom, DateTo, Type, Status, Description) " +
                "VALUES (@n, @n, 100, 500, 10, GETDATE() - 1, GETDATE() + 3, 1, 1, 'lot')", new SqlParameter("@n", name));
            int id = Convert.ToInt32(Site.Scalar("SELECT NewProductID FROM NewProduct WHERE ProductName = @n", new SqlParameter("@n", name)));
            string bidder = Shop.Unique("pm");
            Site member = Shop.Register(bidder);
            member.Get("PMProducts.aspx");
            Assert.Contains(name, member.Html);
            var bid = new Dictionary<string, string> {
                { "txtBidding", "105" }, { "txtRName", "Receiver" }, { "txtRTelephone", "010-1234567" }, { "txtRAddress", "Road 1" }, { "txtRPostalcode", "100000" } };
            member.Get("ChuJia.aspx?PID=" + id);
            member.Submit("btnSure", bid);
            Assert.Contains("加价幅度不够", member.Html);
            bid["txtBidding"] = "110";
            member.Get("ChuJia.aspx?PID=" + id);
            member.Submit("btnSure", bid);
            Assert.Contains("您的请求已完成", member.Html);
            member.Get("ChuJia.aspx?PID=" + id);
            Assert.Contains("100.00 10.00 110.00 2天23小时", Shop.Text(member.Html)); // ends in three days, counted from now
            member.Get("MyBid.aspx");
            Assert.Contains(name, member.Html);
        }

        [Fact]
        public void GiftAddedInTheBackOfficeIsOfferedForScoreOnTheStorefront()
        {
            Site admin = Shop.SignIn();
            var p = Shop.AddProduct(admin, 40m, 20);
            string productNo = Convert.ToString(Site.Scalar("SELECT ProductNo FROM Product WHERE ProductID = " + p.Id));
            string gift = Shop.Unique("Gift");
            var form = new Dictionary<string, string> {
                { "txtProductNo", Shop.Unique("none") }, { "txtGiftName", gift }, { "txtScore", "50" }, { "txtStorage", "10" }, { "txtLimitedNumber", "2" } };
            admin.Get("Manage/GiftAdd.aspx");
            admin.Submit("btnSave", form);
            Assert.Contains("商品编号不存在", admin.Html);
            form["txtProductNo"] = productNo;
            admin.Get("Manage/GiftAdd.aspx");
            admin.Submit("btnSave", form);
            Assert.Contains("添加成功", admin.Html);

            var visitor = new Site();
            visitor.Get("Gifts.aspx");
            Match item = Regex.Match(visitor.Html, "GiftDetails-(\\d+)\\.html'>" + gift + "</a>\\s*50");
            Assert.True(item.Success, "the gift is not offered for 50 points");
            visitor.Get("05GiftDetail.aspx?GiftID=" + item.Groups[1].Value);
            Assert.Contains(gift + " " + productNo + " 50 10 0 2", Shop.Text(visitor.Html));
        }

        [Fact]
        public void MemberAddedInTheBackOfficeIsListedInHisGroupAndSignsIn()
        {
            string group = Shop.Unique("Grp"), name = Shop.Unique("ma");
            Site admin = Shop.SignIn();
            admin.Get("Manage/MemberGroupAdd.aspx");
            admin.Submit("btnSave", new Dictionary<string, string> { { "txtName", group }, { "txtDiscount", "0.8" }, { "txtAmount", "100" } });
            string groupId = Convert.ToString(Site.Scalar("SELECT MemberGroupID FROM MemberGroup WHERE GroupName = @n", new SqlParameter("@n", group)));
            admin.Get("Manage/MemberAdd.aspx");
            admin.Submit("btnSave", new Dictionary<string, string> {
                { "txtName", name }, { "txtPassword", "pw12345" }, { "txtPassword2", "pw12345" }, { "txtEmail", name + "@example.com" }, { "txtScore", "100" }, { "txtSpending", "0" },
                { "ddlTopAreas", "0" }, { "ddlGroup", groupId } });
            Assert.Contains("注册成功", admin.Html);
            admin.Post("Manage/Member.aspx?type=ajax&Action=GetList", new Dictionary<string, string> { { "selGroup", groupId } });
            Assert.Matches("\"Name\":\"" + name + "\"[^}]*\"GroupName\":\"" + group + "\"[^}]*\"Score\":\"100\"", admin.Html);

            Site member = Shop.Login(name, "pw12345");
            member.Get("MemberCenter.aspx");
            Assert.Contains(name, member.Html);
        }

        [Fact]
        public void ActivityPublishedInTheBackOfficeShowsOnTheStorefront()
        {
            Site admin = Shop.SignIn();
            var p = Shop.AddProduct(admin);
            string title = Shop.Unique("Act");
            admin.Get("Manage/ActivityAdd.aspx");
            admin.Submit("btnSave", new Dictionary<string, string> {
                { "txtTitle", title }, { "ddlCategory", p.CategoryId.ToString() }, { "ftbDescription", "about " + title }, { "ftbAD", "ad" },
                { "cbxPublish", "on" }, { "txtStyle", "body { }" }, { "hidden_CatNum", "0" } });
            Assert.Contains("添加成功", admin.Html);

            var visitor = new Site();
            visitor.Get("Activity.aspx?CatID=" + p.CategoryId);
            Match item = Regex.Match(visitor.Html, "Activity\\.aspx\\?ID=(\\d+)'>" + title + "<");
            Assert.True(item.Success, "the activity is not listed in its category");
            visitor.Get("Activity.aspx?ID=" + item.Groups[1].Value);
            Assert.Contains("about " + title, visitor.Html);
        }

        [Fact]
        public void MemberCardMadeForAnAgentIsActivatedByTheRightPasswordOnly()
        {
            string agentName = Shop.Unique("ca"), group = Shop.Unique("Grp");
            Shop.Register(agentName);
            Site admin = Shop.SignIn();
            admin.Get("Manage/Agent.aspx?Action=Add");
            admin.Submit("btnSave", new Dictionary<string, string> { { "txtMemberName", agentName }, { "txtAgentName", "Agent " + agentName }, { "rblStatus", "1" } });
            admin.Get("Manage/MemberGroupAdd.aspx");
            admin.Submit("btnSave", new Dictionary<string, string> { { "txtName", group }, { "txtDiscount", "0.9" }, { "txtAmount", "100" } });
            string agentMember = Convert.ToString(Site.Scalar("SELECT MemberID FROM Member WHERE Name = @n", new SqlParameter("@n", agentName)));
            string groupId = Convert.ToString(Site.Scalar("SELECT MemberGroupID FROM MemberGroup WHERE GroupName = @n", new SqlParameter("@n", group)));
            long start = 1000000000L + new Random().Next(1, 900000000);
            admin.Get("Manage/CardNoAdd.aspx");
            admin.Submit("btnSave", new Dictionary<string, string> {
                { "ddlAgent", agentMember }, { "ddlGroup", groupId }, { "txtScore", "10" }, { "txtStartNum", start.ToString() }, { "txtEndNum", (start + 1).ToString() } });
            Assert.Contains("已成功生成2个会员卡", admin.Html);
            admin.Get("Manage/CardNo.aspx?type=ajax&Action=GetList&AgentMemberID=" + agentMember);
            Match card = Regex.Match(admin.Html, "\"CardNo\":\"" + start + "\",\"Password\":\"(\\w+)\"");
            Assert.True(card.Success, "the card is not listed for its agent");

            string name = Shop.Unique("cr");
            Site member = Shop.Register(name);
            member.Get("CardReg.aspx");
            member.Submit("btnSubmit", new Dictionary<string, string> { { "txtCardNo", start.ToString() }, { "txtCardPwd", "wrong" } });
            Assert.Contains("会员卡激活失败，请重新输入", member.Html);
            member.Get("CardReg.aspx");
            member.Submit("btnSubmit", new Dictionary<string, string> { { "txtCardNo", start.ToString() }, { "txtCardPwd", card.Groups[1].Value } });
            Assert.Contains("会员卡激活成功", member.Html);
            Site other = Shop.Register(Shop.Unique("cr"));
            other.Get("CardReg.aspx");
            other.Submit("btnSubmit", new Dictionary<string, string> { { "txtCardNo", start.ToString() }, { "txtCardPwd", card.Groups[1].Value } });
            Assert.Contains("会员卡激活失败，请重新输入", other.Html);
            member.Get("CardReg.aspx");
            member.Submit("btnSubmit", new Dictionary<string, string> { { "txtCardNo", (start + 1).ToString() }, { "txtCardPwd", "x" } });
            Assert.Contains("您已经激活了会员卡", member.Html);
            admin.Post("Manage/Member.aspx?type=ajax&Action=GetList", new Dictionary<string, string> { { "selGroup", groupId } });
            Assert.Matches("\"Name\":\"" + name + "\",\"Code\":\"" + agentName + "\"[^}]*\"GroupName\":\"" + group + "\"[^}]*\"Score\":\"10\"", admin.Html);
        }
    }
}
