using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

namespace MeltaRo.Tests
{
    public class InterfaceTests
    {
        /// <summary>Where the mail server stand-in keeps each mail (start.sh: /tmp/meltaro/mail).</summary>
        private static readonly string MailDir = Environment.GetEnvironmentVariable("MAIL_DIR") ?? "/tmp/meltaro/mail";

        [Fact]
        public void AdminActionIsRecordedInEventLog()
        {
            Site admin = Shop.SignIn();
            string cat = Shop.Unique("LogCat");
            admin.Get("Manage/NewsCategory.aspx?Action=Add");
            admin.Submit("btnSave", new Dictionary<string, string> { { "txtCategoryName", cat }, { "txtCategoryDesc", "d" }, { "cbxActive", "on" } });
            admin.Get("Manage/EventLog.aspx?type=1&Action=GetList&PageSize=200");
            Assert.Contains("添加新闻分类:" + cat, admin.Html);
            Assert.Contains("\"MemberName\":\"admin\"", admin.Html);
        }

        [Fact]
        public void ProductIsListedInBaiduOpenAndEtaoFeeds()
        {
            Site admin = Shop.SignIn();
            var p = Shop.AddProduct(admin);
            string name = p.Name;
            int pid = p.Id;

            var engine = new Site();
            engine.Get("taobao/item/" + pid + ".xml");
            Assert.Contains("<title>" + name + "</title>", engine.Html);
            engine.Get("taobao/SellerCats.xml");
            Assert.Contains("<seller_cats>", engine.Html);

            bool listed = false;
            for (int page = 1; page <= 50 && !listed; page++)
            {
                engine.Get("BaiduOpen-0-" + page + ".XML");
                listed = engine.Html.Contains("<title>" + name + "</title>");
                if (!engine.Html.Contains("<url>")) break;
            }
            Assert.True(listed, "BaiduOpen feed does not list " + name);
        }

        [Fact]
        public void RegistrationMailReachesTheMailServer()
        {
            string name = Shop.Unique("mail");
            Shop.Register(name, "Login.aspx");

            string mail = null;
            for (int i = 0; i < 20 && mail == null; i++)
            {
                mail = Directory.Exists(MailDir) ? Directory.GetFiles(MailDir, "*.eml").Select(File.ReadAllText).FirstOrDefault(m => m.Contains("To: <" + name + "@example.com>")) : null;
                if (mail == null) Thread.Sleep(500);
            }
            Assert.NotNull(mail);
            Assert.Contains(name, mail);
        }
    }
}
