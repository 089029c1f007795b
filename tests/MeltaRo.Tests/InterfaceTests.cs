using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text.RegularExpressions;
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
        public void ProductIsListedInEtaoFeed()
        {
            Site admin = Shop.SignIn();
            var p = Shop.AddProduct(admin);
            string sub = Shop.Unique("Sub");
            admin.Get("Manage/CategoryAdd.aspx");
            admin.Submit("btnSave", new Dictionary<string, string> { { "txtName", sub }, { "ddlCategory", p.CategoryId.ToString() }, { "ddlPdtType", "0" }, { "ddlNewsCat", "0" }, { "txtProductPageSize", "20" }, { "txtScoreRate", "1" } });
            var engine = new Site();
            engine.Get("taobao/item/" + p.Id + ".xml");
            Assert.Contains("<title>" + p.Name + "</title>", engine.Html);
            engine.Get("taobao/SellerCats.xml");
            Assert.Matches("<scid>" + p.CategoryId + "</scid><name>" + p.Category + "</name><cats><cat><scid>\\d+</scid><name>" + sub + "</name>", engine.Html);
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

        /// <summary>A value from another system's database (web.config SQLConnStringToErp: meltaro_erp, SQLTGConnString: meltaro_tg), through the same server.</summary>
        private static object OtherDb(string db, string sql, params SqlParameter[] ps)
        {
            using (var c = new SqlConnection(Regex.Replace(Site.Db, "database=[^;]*", "database=" + db)))
            using (var cmd = new SqlCommand(sql, c))
            {
                cmd.Parameters.AddRange(ps);
                c.Open();
                return cmd.ExecuteScalar();
            }
        }

        /// <summary>A paid and confirmed order of a new product (Manage/OrderModify.aspx), ready for the ERP; returns the order's id.</summary>
        private static int ConfirmedOrder(Site admin, Shop.Product p)
        {
            int oid = Shop.PlaceOrder(Shop.Member(p.Id), "2");
            admin.Get("Manage/OrderModify.aspx?OrderID=" + oid);
            admin.Submit("btnReceive", new Dictionary<string, string> { { "txtReceiveReceiverName", "Payer" } });
            admin.Get("Manage/OrderModify.aspx?OrderID=" + oid);
            admin.Submit("btnConfirm", new Dictionary<string, string> { { "confirmRemark", "ok" } });
            Assert.Equal("已确认", Shop.OrderState(admin, oid));
            return oid;
        }

        [Fact]
        public void ConfirmedOrderIsSentToErpAndItsDeliveryComesBack()
        {
            Site admin = Shop.SignIn();
            var p = Shop.AddProduct(admin, 12m);
            string itemNo = Convert.ToString(Site.Scalar("SELECT ProductNo FROM Product WHERE ProductID = " + p.Id));
            int oid = ConfirmedOrder(admin, p);
            string orderNo = Convert.ToString(Site.Scalar("SELECT OrderNo FROM Orders WHERE OrderID = " + oid));

            Assert.Equal("OK", admin.Get("Manage/DataExport.aspx?type=ajax&Action=btn_insert_wd_sheet_master").Trim());
            string sheetNo = Convert.ToString(OtherDb("meltaro_erp", "SELECT sheet_no FROM wd_sheet_master WHERE web_no = @n", new SqlParameter("@n", orderNo)));
            Assert.StartsWith("WD", sheetNo);
            Assert.Equal(12m, Convert.ToDecimal(OtherDb("meltaro_erp", "SELECT item_amt FROM wd_sheet_master WHERE sheet_no = @s", new SqlParameter("@s", sheetNo))));
            Assert.Equal(1m, Convert.ToDecimal(OtherDb("meltaro_erp", "SELECT sale_qty FROM wd_sheet_detail WHERE sheet_no = @s AND item_no = @i",
                new SqlParameter("@s", sheetNo), new SqlParameter("@i", itemNo))));
            Assert.Equal(1, Convert.ToInt32(Site.Scalar("SELECT IsToErp FROM Orders WHERE OrderID = " + oid)));

            // The ERP delivers the sheet; the status sync marks the order shipped.
            OtherDb("meltaro_erp", "UPDATE wd_sheet_master SET status = 1 WHERE sheet_no = @s", new SqlParameter("@s", sheetNo));
            Assert.Equal("OK", admin.Get("Manage/DataExport.aspx?type=ajax&Action=btn_update_orders_status").Trim());
            Assert.Equal("已发货", Shop.OrderState(admin, oid));
        }

        [Fact]
        public void ErpStockChangeReachesTheProduct()
        {
            Site admin = Shop.SignIn();
            var p = Shop.AddProduct(admin, stock: 100);
            string itemNo = Convert.ToString(Site.Scalar("SELECT ProductNo FROM Product WHERE ProductID = " + p.Id));
            OtherDb("meltaro_erp", "INSERT INTO wd_stock (item_no, stock_qty) VALUES (@i, 37)", new SqlParameter("@i", itemNo));

            Assert.Equal("OK", admin.Get("Manage/DataExport.aspx?type=ajax&Action=btn_update_product_storage").Trim());
            Assert.Equal(37, Convert.ToInt32(Site.Scalar("SELECT Storage FROM Product WHERE ProductID = " + p.Id)));
            Assert.Equal(0, Convert.ToInt32(OtherDb("meltaro_erp", "SELECT change_flag FROM wd_stock WHERE item_no = @i", new SqlParameter("@i", itemNo))));
        }

        [Fact]
        public void MemberIsSentToErpAsMemberCard()
        {
            string name = Shop.Unique("vip");
            Shop.Register(name);
            int mid = Convert.ToInt32(Site.Scalar("SELECT MemberID FROM Member WHERE Name = @n", new SqlParameter("@n", name)));

            Site admin = Shop.SignIn();
            Assert.Equal("OK", admin.Get("Manage/DataExport.aspx?type=ajax&Action=btn_vip_webtopos").Trim());
            Assert.Equal(mid.ToString(), Convert.ToString(OtherDb("meltaro_erp", "SELECT card_id FROM vip_info WHERE vip_email = @e", new SqlParameter("@e", name + "@example.com"))));
        }

        [Fact]
        public void InvitedMemberIsRecordedAsInvitersFriendInGroupBuy()
        {
            string inviter = Shop.Unique("inv"), friend = Shop.Unique("frd");
            Shop.Register(inviter);
            int inviterId = Convert.ToInt32(Site.Scalar("SELECT MemberID FROM Member WHERE Name = @n", new SqlParameter("@n", inviter)));

            // The group-buy site's invitation link leaves the inviter's id in a cookie.
            var visitor = new Site();
            var jar = (CookieContainer)typeof(Site).GetField("cookies", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(visitor);
            jar.Add(new Uri(Site.Root), new Cookie("inviter", inviterId.ToString()));
            Shop.Register(friend, "MemberRegister.aspx", visitor);
            int friendId = Convert.ToInt32(Site.Scalar("SELECT MemberID FROM Member WHERE Name = @n", new SqlParameter("@n", friend)));

            Assert.Equal(friend, Convert.ToString(OtherDb("meltaro_tg", "SELECT FriendName FROM Friend WHERE MemberID = @m AND FriendID = @f",
                new SqlParameter("@m", inviterId), new SqlParameter("@f", friendId))));
        }
    }

    /// <summary>The Baidu feed walked as its site map lists it, alone: other tests add and recycle products.</summary>
    [Collection("Settings")]
    public class BaiduOpenFeedTests
    {
        [Fact]
        public void SiteMapListsEachProductForSaleOnceAcrossItsPages()
        {
            Site admin = Shop.SignIn();
            var p = Shop.AddProduct(admin);
            const string forSale = "SELECT count(*) FROM Product WHERE IsForSale = 1 AND IsDel = 0 AND Status = 1";
            while (Convert.ToInt32(Site.Scalar(forSale)) <= 20) Shop.AddProduct(admin);   // more than one page (web.config pageSize 20)

            var engine = new Site();
            engine.Get("BaiduOpen/SiteMap.aspx");
            var pages = Regex.Matches(engine.Html, @"BaiduOpen-0-\d+\.XML").Cast<Match>().Select(m => m.Value).ToList();
            Assert.Equal(pages.Count, Regex.Matches(engine.Html, "<sitemap>").Count);   // one element per page
            var listed = new List<int>();
            foreach (string page in pages)
                listed.AddRange(Regex.Matches(engine.Get(page), @"products/product-(\d+)\.html").Cast<Match>().Select(m => int.Parse(m.Groups[1].Value)));
            int count = Convert.ToInt32(Site.Scalar(forSale));
            Assert.Equal((count + 19) / 20, pages.Count);
            Assert.Equal(count, listed.Distinct().Count());
            Assert.Equal(count, listed.Count);
            Assert.Contains(p.Id, listed);
        }
    }
}
