using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Xunit;

namespace MeltaRo.Tests
{
    /// <summary>SystemConfig saves every setting from the form it served: tests that save it run alone, or one would write back another's older values.</summary>
    [CollectionDefinition("Settings", DisableParallelization = true)]
    public class SettingsCollection { }

    [Collection("Settings")]
    public class BackOfficeTests
    {
        [Fact]
        public void AdministratorSignsInAndWrongPasswordIsRefused()
        {
            Site site = Shop.SignIn();
            Assert.Contains("Manage/default.aspx", site.Html);
            site.Get("Manage/Manager.aspx?Action=Manage");
            Assert.Equal(200, site.Status);
            Assert.Contains("系统管理员", site.Html);

            Site stranger = Shop.SignIn("admin", "wrong");
            Assert.Contains("登录失败", stranger.Html);
            stranger.Get("Manage/Manager.aspx?Action=Manage");
            Assert.DoesNotContain("系统管理员", stranger.Html);
        }

        [Fact]
        public void CategoryAndProductAddedInBackOfficeShowOnStorefrontOnceAudited()
        {
            Site admin = Shop.SignIn();
            var p = Shop.AddProduct(admin, audit: false);

            var shopper = new Site();
            shopper.Get("product-" + p.Id + ".html");
            Assert.Contains("商品不存在", shopper.Html);

            Assert.Equal("0", Shop.Audit(admin, p.Id).Trim());
            shopper.Get("product-" + p.Id + ".html");
            Assert.Contains(p.Name, shopper.Html);
            Assert.Contains(p.Category, shopper.Html);
            Assert.Contains("mycart.aspx?pid=" + p.Id, shopper.Html);
        }

        [Fact]
        public void OrderIsPaidConfirmedSentReceivedCompletedOrCancelled()
        {
            Site admin = Shop.SignIn();
            int pid = Shop.AddProduct(admin).Id;
            int oid = Shop.PlaceOrder(Shop.Member(pid), "2"); // 银行汇款: paid before it is sent
            string page = "Manage/OrderModify.aspx?OrderID=" + oid;

            Assert.Equal("未付款", Shop.OrderState(admin, oid));
            admin.Get(page);
            admin.Submit("btnReceive", new Dictionary<string, string> { { "txtReceiveReceiverName", "Payer" } });
            Assert.Contains("已确认收款成功", admin.Html);
            Assert.Equal("已付款", Shop.OrderState(admin, oid));
            admin.Submit("btnConfirm", new Dictionary<string, string> { { "confirmRemark", "ok" } });
            Assert.Equal("已确认", Shop.OrderState(admin, oid));
            // orderQuantity is summed by the page's script in a browser.
            admin.Submit("btnSend", new Dictionary<string, string> { { "txtTransNum", "T123" }, { "orderQuantity", "1" } });
            Assert.Contains("发货成功", admin.Html);
            Assert.Equal("已发货", Shop.OrderState(admin, oid));
            Assert.Equal("ok", admin.Get("Manage/OrderModify.aspx?type=1&Action=ConfirmReceived&oid=" + oid).Trim());
            Assert.Equal("ok", admin.Get("Manage/OrderModify.aspx?type=1&Action=OrderComplete&oid=" + oid).Trim());
            Assert.Equal("交易完成", Shop.OrderState(admin, oid));

            int other = Shop.PlaceOrder(Shop.Member(pid), "2");
            admin.Get("Manage/OrderModify.aspx?OrderID=" + other);
            admin.Submit("btnCancel", new Dictionary<string, string> { { "cancelRemark", "no" } });
            Assert.Equal("交易取消", Shop.OrderState(admin, other));
        }

        [Fact]
        public void ManagerOfRoleWithoutPermissionIsRefused()
        {
            Site admin = Shop.SignIn();
            string role = Shop.Unique("Role"), account = Shop.Unique("mgr");
            admin.Get("Manage/Role.aspx?Action=Add");
            admin.Submit("btnSave", new Dictionary<string, string> { { "txtRoleName", role }, { "txtRemark", "test" } });
            string roleId = Regex.Match(admin.Get("Manage/Manager.aspx?Action=Add"), "<option value=\"(\\d+)\">" + role + "</option>").Groups[1].Value;
            admin.Get("Manage/RolePermission.aspx?roleid=" + roleId);
            admin.Submit("btnSave", new Dictionary<string, string> { { "cbxOrderView", "on" } });
            Assert.Contains("操作成功", admin.Html);
            admin.Get("Manage/Manager.aspx?Action=Add");
            admin.Submit("btnSave", new Dictionary<string, string> {
                { "txtAccount", account }, { "txtRealName", account }, { "txtPassword", "pw12345" }, { "ddlRole", roleId } });

            Site manager = Shop.SignIn(account, "pw12345");
            manager.Get("Manage/OrderList.aspx");
            Assert.Contains("订单列表", manager.Html);
            Assert.DoesNotContain("您没有此权限", manager.Html);
            manager.Get("Manage/CategoryAdd.aspx");
            Assert.Contains("您没有此权限", manager.Html);
            manager.Get("Manage/Manager.aspx?Action=Manage");
            Assert.Contains("您没有此权限", manager.Html);
            // Pages of the agent, complaint, article, promotion, subscription and shipping powers, their ajax calls among them, and the agent payout action.
            foreach (string page in new[] { "AgentMember.aspx?mid=1", "ComplaintDetail.aspx?CID=1", "NewsCategory.aspx?Action=Manage",
                "PmtList.aspx?type=ajax&Action=SearchActivityAjax", "Subscriptions.aspx?type=ajax&Action=BindSubscriptions", "News.aspx",
                "pmtrule_list.aspx?type=ajax&action=SearchRule", "pmtrule_tg_list.aspx?type=ajax&action=SearchRule",
                "pmtgoods_tg_list.aspx?type=ajax&action=SearchPmtGoods", "MemberBookTG.aspx?type=ajax&action=SearchMemberBookTG",
                "Express.aspx?Action=Manage", "ShippingArea.aspx?Action=Manage", "ShippingPrice.aspx" })
            {
                Assert.DoesNotContain("您没有此权限", admin.Get("Manage/" + page));
                Assert.Equal(200, admin.Status);
                Assert.Contains("您没有此权限", manager.Get("Manage/" + page));
            }
            Assert.Contains("您没有此权限", manager.Get("Manage/Actions.aspx?Action=ChangeDrawingStatus&AgencyDrawingID=1&Status=1"));
        }

        [Fact]
        public void SettingsAreSavedAndReadBack()
        {
            Site admin = Shop.SignIn();
            string phone = "010-" + new Random().Next(1000000, 9999999);
            admin.Get("Manage/SystemConfig.aspx");
            admin.Submit("btnSave", new Dictionary<string, string> { { "txtPhone", phone } });
            Assert.Equal(200, admin.Status);
            admin.Get("Manage/SystemConfig.aspx");
            Assert.Equal(phone, admin.Field("txtPhone"));
        }

        [Fact]
        public void NewsPassedShowsOnStorefrontAndRejectedDoesNot()
        {
            Site admin = Shop.SignIn();
            string cat = Shop.Unique("NewsCat"), passed = Shop.Unique("News"), rejected = Shop.Unique("News");
            admin.Get("Manage/NewsCategory.aspx?Action=Add");
            admin.Submit("btnSave", new Dictionary<string, string> { { "txtCategoryName", cat }, { "txtCategoryDesc", "d" }, { "cbxActive", "on" } });
            string catId = Regex.Match(admin.Get("Manage/NewsAdd.aspx"), "<option value=\"(\\d+)\">[^<]*" + cat + "</option>").Groups[1].Value;
            admin.Submit("btnSave", new Dictionary<string, string> {
                { "txtTitle", passed }, { "ftbContent", "Body " + passed }, { "rblPass", "1" }, { "ddlNewsCategories", catId } });
            admin.Get("Manage/NewsAdd.aspx");
            admin.Submit("btnSave", new Dictionary<string, string> {
                { "txtTitle", rejected }, { "ftbContent", "Body " + rejected }, { "rblPass", "2" }, { "ddlNewsCategories", catId } });

            var reader = new Site();
            reader.Get("NewsCat-" + catId + ".html");
            Assert.Contains(passed, reader.Html);
            Assert.DoesNotContain(rejected, reader.Html);
            string newsId = Regex.Match(reader.Html, "News-(\\d+)\\.html[^<]*>[^<]*" + passed).Groups[1].Value;
            reader.Get("News-" + newsId + ".html");
            Assert.Contains("Body " + passed, reader.Html);
        }

        [Fact]
        public void AdminAddingTakenMemberNameIsRefused()
        {
            string name = Shop.Unique("dup");
            Shop.Register(name);
            Site admin = Shop.SignIn();
            admin.Get("Manage/MemberAdd.aspx");
            admin.Submit("btnSave", new Dictionary<string, string> {
                { "txtName", name }, { "txtPassword", "pw12345" }, { "txtPassword2", "pw12345" }, { "txtEmail", "other@example.com" }, { "txtScore", "0" }, { "txtSpending", "0" }, { "ddlTopAreas", "0" } });
            Assert.Contains("会员名已存在", admin.Html);
            Assert.Equal(1, Convert.ToInt32(Site.Scalar("SELECT COUNT(*) FROM Member WHERE Name = @n", new System.Data.SqlClient.SqlParameter("@n", name))));
        }

        [Fact]
        public void LicenceGatedPagesAnswerUnlicensed()
        {
            Site admin = Shop.SignIn();
            foreach (string page in new[] { "Manage/Number.aspx", "Manage/NewTGProduct.aspx", "Manage/AgencyFinance.aspx" })
            {
                admin.Get(page);
                Assert.Contains("未授权", admin.Html);
            }
        }

        [Fact]
        public void StatsToolCodeSavedInBackOfficeIsOnStorefrontPagesUntilCleared()
        {
            Site admin = Shop.SignIn();
            string code = "<!--" + Shop.Unique("stat") + "-->";
            admin.Get("Manage/VisitStat.aspx");
            admin.Get("Manage/VisitStatManage.aspx");
            admin.PostBack(new Dictionary<string, string> { { "__EVENTTARGET", "rb1" }, { "tool", "rb1" } });
            Assert.Equal("http://www.51.la/login.asp", admin.Field("txtLoginLine"));
            admin.Submit("btnSave", new Dictionary<string, string> { { "txtCode", code } });
            Assert.Contains("保存成功", admin.Html);
            ClearCache(admin);

            Assert.Contains(code, new Site().Get(""));
            admin.Get("Manage/VisitStat.aspx");
            Assert.Contains("我要啦-流量统计", admin.Html);
            Assert.Contains("href=\"http://www.51.la/login.asp\"", admin.Html);

            admin.Get("Manage/VisitStatManage.aspx");
            Assert.Equal(code, admin.Field("txtCode").Trim());
            admin.Submit("btnCancel", new Dictionary<string, string>());
            Assert.Contains("清除成功", admin.Html);
            ClearCache(admin);
            Assert.DoesNotContain(code, new Site().Get(""));
            Assert.Contains("尚未设置统计工具", admin.Get("Manage/VisitStat.aspx"));
        }

        /// <summary>Empties the site's cache through the back office's 系统缓存 page (settings are read from it).</summary>
        internal static void ClearCache(Site admin)
        {
            admin.Get("Manage/CacheViewer.aspx");
            admin.PostBack(new Dictionary<string, string> { { "__EVENTTARGET", "lbRemoveAll" }, { "__EVENTARGUMENT", "" } });
        }
    }
}
