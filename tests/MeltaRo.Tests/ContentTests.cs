using System.Collections.Generic;
using System.Text.RegularExpressions;
using Xunit;

namespace MeltaRo.Tests
{
    public class ContentTests
    {
        [Fact]
        public void HelpAddedInBackOfficeShowsInHelpList()
        {
            string n = Shopper.Unique("h");
            Site admin = BackOfficeTests.SignIn();
            admin.Get("Manage/HelpCategoryAdd.aspx");
            admin.PostBack(new Dictionary<string, string> { { "txtName", "Cat " + n }, { "txtUrl", "" }, { "ddlInNav", "1" }, { "ynNewWindow", "0" }, { "btnSave", "btnSave" } });
            admin.Get("Manage/HelpAdd.aspx");
            string cat = Regex.Match(admin.Html, "<option value=\"(\\d+)\">Cat " + n).Groups[1].Value;
            Assert.NotEqual("", cat);
            admin.PostBack(new Dictionary<string, string> { { "ddlCategory", cat }, { "txtName", "Help " + n }, { "ftbContent", "Body " + n }, { "btnSave", "btnSave" } });

            var site = new Site();
            site.Get("HelpList.aspx?id=" + cat);
            Assert.Contains("Help " + n, site.Html);
            string link = Regex.Match(site.Html, "help-" + cat + "-\\d+\\.html").Value;
            Assert.NotEqual("", link);
            site.Get(link);
            Assert.Contains("Body " + n, site.Html);
        }

        [Fact]
        public void BulletinAddedInBackOfficeShows()
        {
            string n = Shopper.Unique("b");
            Site admin = BackOfficeTests.SignIn();
            admin.Get("Manage/BulletinAdd.aspx");
            admin.PostBack(new Dictionary<string, string> { { "txtName", "Bulletin " + n }, { "ftbContent", "Text " + n }, { "btnSave", "btnSave" } });
            object id = Site.Scalar("SELECT ArticleID FROM Article WHERE Title = @t", new System.Data.SqlClient.SqlParameter("@t", "Bulletin " + n));
            Assert.NotNull(id);
            var site = new Site();
            site.Get("bulletin-" + id + ".html");
            Assert.Contains("Bulletin " + n, site.Html);
            Assert.Contains("Text " + n, site.Html);
        }

        [Fact]
        public void NewsAddedInBackOfficeShows()
        {
            string n = Shopper.Unique("n");
            Site admin = BackOfficeTests.SignIn();
            admin.Get("Manage/NewsCategory.aspx?Action=add");
            admin.PostBack(new Dictionary<string, string> { { "txtCategoryName", "Cat " + n }, { "txtCategoryDesc", "" }, { "cbxActive", "on" }, { "ddlNewsCategories", "0" }, { "btnSave", "btnSave" } });
            admin.Get("Manage/NewsAdd.aspx");
            string cat = Regex.Match(admin.Html, "<option value=\"(\\d+)\">[^<]*Cat " + n).Groups[1].Value;
            Assert.NotEqual("", cat);
            Shopper.Submit(admin, new Dictionary<string, string> {
                { "txtTitle", "News " + n }, { "ddlNewsCategories", cat }, { "txtAuthor", "me" }, { "txtFrom", "here" }, { "rblPass", "1" },
                { "txtDate", "2020-01-01" }, { "ftbContent", "Story " + n }, { "btnSave", "btnSave" } });
            Assert.Contains("操作成功", admin.Html);
            object id = Site.Scalar("SELECT ArticleID FROM News_Article WHERE Title = @t", new System.Data.SqlClient.SqlParameter("@t", "News " + n));
            var site = new Site();
            site.Get("News-" + id + ".html");
            Assert.Contains("News " + n, site.Html);
            Assert.Contains("Story " + n, site.Html);
        }
    }
}
