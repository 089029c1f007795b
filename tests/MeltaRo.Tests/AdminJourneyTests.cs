using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Net;
using System.Text.RegularExpressions;
using Xunit;

namespace MeltaRo.Tests
{
    /// <summary>A new administrator's walk through the back office's menus: lists, add and edit pages, settings.</summary>
    [Collection("Settings")]
    public class AdminJourneyTests
    {
        /// <summary>Opens a list page and asserts it loads its rows from this JSON list address (as the page's script does).</summary>
        private static string List(Site admin, string page, string listUrl, string query)
        {
            admin.Get("Manage/" + page);
            Assert.Equal(200, admin.Status);
            Assert.Contains(listUrl, admin.Html);
            return admin.Get("Manage/" + listUrl + query);
        }

        [Fact]
        public void EventLogPageListsTheAdministratorsActions()
        {
            Site admin = Shop.SignIn();
            admin.Get("Manage/SystemConfig.aspx");
            admin.Submit("btnSave", new Dictionary<string, string>());
            string json = List(admin, "EventLog.aspx", "EventLog.aspx?type=ajax&Action=GetList", "&MemberName=admin&StartTime=&EndTime=&Page=1");
            Assert.Contains("修改系统设置", json);
            Assert.Contains("\"EventLog\":[{", List(admin, "EventLog.aspx", "EventLog.aspx?type=ajax&Action=GetList", "&MemberName=&StartTime=&EndTime=&Page=1"));
        }

        [Fact]
        public void MessageSentToAllMembersIsListedInSentBoxAndShown()
        {
            Site admin = Shop.SignIn();
            string title = Shop.Unique("Msg");
            admin.Get("Manage/MsgSend.aspx");
            admin.Submit("btnSubmit", new Dictionary<string, string> { { "txtTitle", title }, { "ftbContent", "hello " + title }, { "cbToSendBox", "on" } });
            Assert.Contains("操作成功", admin.Html);
            string json = List(admin, "MsgList.aspx", "MsgList.aspx?type=ajax&Action=GetMsgList", "&SearchType=2&Status=1&Page=1");
            string id = Regex.Match(json, "\"MessageID\":\"(\\d+)\",\"Title\":\"" + title + "\"").Groups[1].Value;
            Assert.NotEqual("", id);
            admin.Get("Manage/MsgDetail.aspx?MID=" + id);
            Assert.Contains("hello " + title, admin.Html);
        }

        [Fact]
        public void KeywordLinkSavedWithTheFormsDefaultsIsListedEditedAndDeleted()
        {
            Site admin = Shop.SignIn();
            string key = Shop.Unique("Key");
            admin.Get("Manage/keylink_add.aspx");
            admin.Submit("btnSave", new Dictionary<string, string> { { "txtKeywords", "" }, { "txtLink", "http://k.example.com/" }, { "txtSort", "1" } });
            Assert.Contains("关键词不能为空", admin.Html);
            admin.Get("Manage/keylink_add.aspx");
            admin.Submit("btnSave", new Dictionary<string, string> { { "txtKeywords", key }, { "txtLink", "http://k.example.com/" }, { "txtSort", "1" } });
            Assert.Contains("添加成功", admin.Html);
            string json = List(admin, "KeyLink.aspx", "KeyLink.aspx?type=ajax&Action=GetList", "&keyword=" + key + "&Page=1");
            string id = Regex.Match(json, "\"KeyLinkID\":\"(\\d+)\",\"Keywords\":\"" + key + "\"").Groups[1].Value;
            Assert.NotEqual("", id);
            admin.Get("Manage/keylink_add.aspx?ID=" + id);
            admin.Submit("btnSave", new Dictionary<string, string> { { "txtRemark", "edited" } });
            Assert.Contains("修改成功", admin.Html);
            Assert.Equal("1", admin.Get("Manage/KeyLink.aspx?type=ajax&Action=Delete&ids=" + id).Trim());
        }

        [Fact]
        public void PromotionActivityIsListedEditedAndDeleted()
        {
            Site admin = Shop.SignIn();
            string name = Shop.Unique("Pmt");
            admin.Get("Manage/PmtList.aspx?Action=Add");
            admin.Submit("btnSave", new Dictionary<string, string> { { "txtPromotionActivityName", name }, { "txtTimeBegin", "2030-01-01" }, { "txtTimeEnd", "2030-01-31" } });
            Assert.Contains("添加成功", admin.Html);
            string json = List(admin, "PmtList.aspx?Action=Manage", "PmtList.aspx?type=ajax&Action=SearchActivityAjax", "&Page=1&PageSize=1000");
            string id = Regex.Match(json, "\"PmtID\":\"(\\d+)\",\"PmtName\":\"" + name + "\"").Groups[1].Value;
            Assert.NotEqual("", id);
            admin.Get("Manage/PmtList.aspx?Action=Modify&ActivityID=" + id);
            admin.Submit("btnSave", new Dictionary<string, string> { { "txtPromotionActivityName", name + "x" } });
            Assert.Contains("修改成功", admin.Html);
            admin.Get("Manage/PmtList.aspx?type=ajax&Action=DeletePromotionActivity&ActivityIDs=" + id);
            Assert.DoesNotContain("\"PmtID\":\"" + id + "\"", admin.Get("Manage/PmtList.aspx?type=ajax&Action=SearchActivityAjax&Page=1&PageSize=1000"));
        }

        [Fact]
        public void SubscriptionTypeIsListedOnItsManagePage()
        {
            Site admin = Shop.SignIn();
            string name = Shop.Unique("Sub");
            admin.Get("Manage/Subscriptions.aspx?action=Add");
            admin.Submit("btnSave", new Dictionary<string, string> { { "txtName", name } });
            Assert.Contains("添加成功", admin.Html);
            Assert.Contains(name, List(admin, "Subscriptions.aspx?Action=Manage", "Subscriptions.aspx?type=ajax&Action=BindSubscriptions", ""));
        }

        [Fact]
        public void MemberAndAgentAddedWithTheFormsDefaultsGetCardsListedAndExported()
        {
            Site admin = Shop.SignIn();
            string member = Shop.Unique("m");
            admin.Get("Manage/MemberAdd.aspx");
            admin.Submit("btnSave", new Dictionary<string, string> { { "txtName", member }, { "txtPassword", "pw12345" }, { "txtPassword2", "pw12345" }, { "txtEmail", member + "@example.com" } });
            Assert.Contains("注册成功", admin.Html);
            admin.Get("Manage/Agent.aspx?Action=Add");
            admin.Submit("btnSave", new Dictionary<string, string> { { "txtMemberName", member }, { "txtAgentName", "Agent " + member } });
            Assert.Contains("添加成功", admin.Html);
            string memberId = Convert.ToString(Site.Scalar("SELECT MemberID FROM Member WHERE Name = @n", new SqlParameter("@n", member)));
            admin.Get("Manage/CardNoAdd.aspx");
            int start = new Random().Next(10000000, 90000000);
            admin.Submit("btnSave", new Dictionary<string, string> { { "ddlAgent", memberId }, { "txtStartNum", start.ToString() }, { "txtEndNum", (start + 1).ToString() } });
            Assert.Contains("已成功生成2个会员卡", admin.Html);
            string json = List(admin, "CardNo.aspx", "CardNo.aspx?type=ajax&Action=GetList", "&Active=-1&AgentMemberID=" + memberId + "&Period=&Page=1");
            string password = Regex.Match(json, "\"Password\":\"(\\w+)\"").Groups[1].Value;
            Assert.NotEqual("", password);
            admin.Get("Manage/CardNo.aspx");
            admin.Submit("btnExportAll", new Dictionary<string, string>());
            Assert.Equal(200, admin.Status);
            Assert.Contains(password, admin.Html);
        }

        [Fact]
        public void ActivityAddedWithoutCategoriesIsSavedAndListed()
        {
            Site admin = Shop.SignIn();
            string title = Shop.Unique("Act");
            admin.Get("Manage/ActivityAdd.aspx");
            admin.Submit("btnSave", new Dictionary<string, string> { { "txtTitle", title } });
            Assert.Equal(200, admin.Status);
            Assert.Contains("添加成功", admin.Html);
            Assert.Contains(title, List(admin, "Activities.aspx", "Activities.aspx?type=ajax&Action=GetList", "&CatID=0&keyword=" + title + "&Page=1"));
        }

        [Fact]
        public void OneCacheItemIsRemovedFromTheCacheViewer()
        {
            Site admin = Shop.SignIn();
            Match row = Match.Empty;
            for (int i = 0; i < 3 && !row.Success; i++) // another test may empty the cache meanwhile
            {
                new Site().Get("");
                admin.Get("Manage/CacheViewer.aspx");
                row = Regex.Match(admin.Html, "CacheKey=WebUIResource(?:(?!javascript:__doPostBack).)*javascript:__doPostBack\\(&#39;([^&]+)&#39;", RegexOptions.Singleline);
            }
            Assert.True(row.Success, "no remove link on the WebUIResource row");
            admin.PostBack(new Dictionary<string, string> { { "__EVENTTARGET", row.Groups[1].Value }, { "__EVENTARGUMENT", "" } });
            Assert.DoesNotContain("CacheKey=WebUIResource", admin.Html);
            Assert.Contains("CacheKey=", admin.Html);
        }

        [Fact]
        public void MenuLinksOpenTheListsAndNewsSearchWorksFromThere()
        {
            Site admin = Shop.SignIn();
            string level = Shop.Unique("Lvl"), news = Shop.Unique("News");
            admin.Get("Manage/AgentLevel.aspx?Action=Add");
            admin.Submit("btnSave", new Dictionary<string, string> { { "txtLevelName", level }, { "txtLevelMoney", "100" } });
            admin.Get("Manage/NewsAdd.aspx");
            admin.Submit("btnSave", new Dictionary<string, string> { { "txtTitle", news }, { "ftbContent", "n" } });

            var links = new List<string>();
            foreach (string menu in new[] { "member", "content", "product", "system" })
                foreach (Match m in Regex.Matches(admin.Get("Manage/Left.aspx?id=" + menu), "href=\"([^\"]+)\""))
                    links.Add(WebUtility.HtmlDecode(m.Groups[1].Value));
            string agentLevel = links.Find(l => l.StartsWith("AgentLevel.aspx")), newsList = links.Find(l => l.StartsWith("News.aspx"));
            admin.Get("Manage/" + agentLevel);
            Assert.Contains(level, admin.Html);
            admin.Get("Manage/" + links.Find(l => l.StartsWith("Brand.aspx")));
            Assert.Contains("管理品牌", admin.Html);
            admin.Get("Manage/" + links.Find(l => l.StartsWith("LoginType.aspx")));
            Assert.Contains("LoginType.aspx?Action=Modify&amp;ShlonID=1", admin.Html);
            admin.Get("Manage/" + links.Find(l => l.StartsWith("ADCategory.aspx")));
            Assert.Contains("系统广告", admin.Html);
            admin.Get("Manage/" + newsList);
            admin.Submit("btnSearch", new Dictionary<string, string> { { "txtKeyword", news } });
            Assert.Equal(200, admin.Status);
            Assert.Contains(news, admin.Html);
        }

        [Fact]
        public void CopyrightIsShownOnTheStorefrontAndClosedShopWordsAreNotWhileTheShopIsOpen()
        {
            Site admin = Shop.SignIn();
            string words = Shop.Unique("Closed"), copyright = Shop.Unique("Copyright");
            admin.Get("Manage/SystemConfig.aspx");
            Assert.Equal("1", admin.Field("ddlShopStop"));
            admin.Submit("btnSave", new Dictionary<string, string> { { "txtShopStopWords", words }, { "ftbCopyright", copyright } });
            admin.Get("Manage/SystemConfig.aspx");
            Assert.Contains(words, admin.Field("txtShopStopWords"));
            string home = new Site().Get("");
            Assert.DoesNotContain(words, home);
            Assert.Contains(copyright, home);
        }
        [Fact]
        public void ListRowsLinkToTheirEditPagesAndASupplierIsDeletedFromItsList()
        {
            Site admin = Shop.SignIn();
            string title = Shop.Unique("Bul"), supplier = Shop.Unique("sup");
            admin.Get("Manage/BulletinAdd.aspx");
            admin.Submit("btnSave", new Dictionary<string, string> { { "txtName", title }, { "ftbContent", "b" } });
            string id = Convert.ToString(Site.Scalar("SELECT ArticleID FROM Article WHERE Title = @t", new SqlParameter("@t", title)));
            admin.Get("Manage/Bulletin.aspx");
            Assert.Contains("href='BulletinAdd.aspx?ArticleID=" + id + "'", admin.Html);
            admin.Get("Manage/BulletinAdd.aspx?ArticleID=" + id);
            admin.Submit("btnSave", new Dictionary<string, string> { { "txtName", title + "x" } });
            Assert.Contains(title + "x", admin.Get("Manage/Bulletin.aspx"));

            admin.Get("Manage/Supplier.aspx");
            admin.Submit("btnSave", new Dictionary<string, string> {
                { "txtName", supplier }, { "txtPassword", "sup123" }, { "txtPassword2", "sup123" }, { "txtRate", "0" }, { "ftbContent", "s" } });
            string sid = Convert.ToString(Site.Scalar("SELECT SupplierID FROM Supplier WHERE SupplierName = @n", new SqlParameter("@n", supplier)));
            admin.Get("Manage/Supplier.aspx?Action=Manage");
            Match row = Regex.Match(admin.Html, "href='Supplier.aspx\\?SupplierID=" + sid + "'(?:(?!javascript:__doPostBack).)*javascript:__doPostBack\\(&#39;([^&]+)&#39;", RegexOptions.Singleline);
            Assert.True(row.Success, "no edit and delete links on the supplier's row");
            admin.PostBack(new Dictionary<string, string> { { "__EVENTTARGET", row.Groups[1].Value }, { "__EVENTARGUMENT", "" } });
            Assert.Equal(200, admin.Status);
            Assert.Null(Site.Scalar("SELECT SupplierID FROM Supplier WHERE SupplierID = " + sid));
        }
    }
}
