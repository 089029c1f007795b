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
            string n = Shop.Unique("h");
            Site admin = Shop.SignIn();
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
            string n = Shop.Unique("b");
            Site admin = Shop.SignIn();
            admin.Get("Manage/BulletinAdd.aspx");
            admin.PostBack(new Dictionary<string, string> { { "txtName", "" }, { "ftbContent", "Text " + n }, { "btnSave", "btnSave" } });
            Assert.Contains("公告标题必须填写", admin.Html);
            Assert.Equal(0, System.Convert.ToInt32(Site.Scalar("SELECT COUNT(*) FROM Article WHERE Content LIKE @t", new System.Data.SqlClient.SqlParameter("@t", "%Text " + n + "%"))));
            admin.PostBack(new Dictionary<string, string> { { "txtName", "Bulletin " + n }, { "ftbContent", "Text " + n }, { "btnSave", "btnSave" } });
            object id = Site.Scalar("SELECT ArticleID FROM Article WHERE Title = @t", new System.Data.SqlClient.SqlParameter("@t", "Bulletin " + n));
            Assert.NotNull(id);
            var site = new Site();
            site.Get("bulletin-" + id + ".html");
            Assert.Contains("Bulletin " + n, site.Html);
            Assert.Contains("Text " + n, site.Html);
        }
    }
}
