using System.Collections.Generic;
using System.Data.SqlClient;
using System.Text.RegularExpressions;
using Xunit;

namespace MeltaRo.Tests
{
    [Collection("Settings")]
    public class ContentTests
    {
        /// <summary>The id of the option whose text ends with the name, in the last page's drop-down.</summary>
        private static string Option(Site site, string name)
        {
            return Regex.Match(site.Html, "<option value=\"(\\d+)\">[^<]*" + name + "</option>").Groups[1].Value;
        }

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
            admin.PostBack(new Dictionary<string, string> { { "ddlCategory", cat }, { "txtName", "" }, { "ftbContent", "Body " + n }, { "btnSave", "btnSave" } });
            Assert.Contains("文章标题必须填写", admin.Html);
            admin.PostBack(new Dictionary<string, string> { { "ddlCategory", cat }, { "txtName", "Help " + n }, { "ftbContent", "Body " + n }, { "btnSave", "btnSave" } });

            var site = new Site();
            site.Get("HelpList.aspx?id=" + cat);
            Assert.Contains("Help " + n, site.Html);
            string link = Regex.Match(site.Html, "help-" + cat + "-\\d+\\.html").Value;
            Assert.NotEqual("", link);
            site.Get(link);
            Assert.Contains("Body " + n, site.Html);

            // with no static page suffix, the help box links the article to HelpList.aspx
            Site.Scalar("UPDATE Config SET html = ''");
            try
            {
                BackOfficeTests.ClearCache(admin);
                Assert.Matches("HelpList.aspx\\?id=" + cat + "&(amp;)?aid=\\d+'", site.Get("MemberLostpass.aspx"));
            }
            finally
            {
                Site.Scalar("UPDATE Config SET html = 'html'");
                BackOfficeTests.ClearCache(admin);
            }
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

        [Fact]
        public void ArticlesAndNewsAddedInBackOfficeShowOnStorefront()
        {
            string n = Shop.Unique("a");
            Site admin = Shop.SignIn();
            admin.Get("Manage/ArticleCategoryAdd.aspx");
            admin.Submit("btnSave", new Dictionary<string, string> { { "txtName", "" } });
            Assert.Contains("分类名必须填写", admin.Html);
            admin.Get("Manage/ArticleCategoryAdd.aspx");
            admin.Submit("btnSave", new Dictionary<string, string> { { "txtName", "ACat" + n } });
            admin.Get("Manage/ArticleAdd.aspx");
            string cat = Option(admin, "ACat" + n);
            Assert.NotEqual("", cat);
            admin.Submit("btnSave", new Dictionary<string, string> { { "ddlCategory", cat }, { "txtName", "" }, { "ftbContent", "x" } });
            Assert.Contains("文章标题必须填写", admin.Html);
            foreach (string t in new[] { "Art1" + n, "Art2" + n })
            {
                admin.Get("Manage/ArticleAdd.aspx");
                admin.Submit("btnSave", new Dictionary<string, string> { { "ddlCategory", cat }, { "txtName", t }, { "ftbContent", "Body " + t } });
            }
            admin.Get("Manage/NewsCategory.aspx?Action=Add");
            admin.Submit("btnSave", new Dictionary<string, string> { { "txtCategoryName", "NCat" + n }, { "ddlNewsCategories", "0" }, { "cbxActive", "on" } });
            admin.Get("Manage/NewsAdd.aspx");
            string newsCat = Option(admin, "NCat" + n);
            admin.Submit("btnSave", new Dictionary<string, string> { { "txtTitle", "" }, { "ftbContent", "x" }, { "rblPass", "1" }, { "ddlNewsCategories", newsCat } });
            Assert.Contains("请输入文章标题", admin.Html);
            admin.Get("Manage/NewsCategory.aspx?Action=modify&CategoryID=" + newsCat);
            Assert.Equal("0", admin.Field("ddlNewsCategories")); // any casing of Modify preselects the parent, not the category itself
            foreach (string t in new[] { "News1" + n, "News2" + n })
            {
                admin.Get("Manage/NewsAdd.aspx");
                admin.Submit("btnSave", new Dictionary<string, string> { { "txtTitle", t }, { "ftbContent", "Body " + t }, { "rblPass", "1" }, { "ddlNewsCategories", newsCat } });
            }
            admin.Get("Manage/News.aspx");
            admin.Submit("btnSearch", new Dictionary<string, string> { { "txtKeyword", "News1" + n } });
            Assert.Contains("News1" + n, admin.Html);
            Assert.DoesNotContain("News2" + n, admin.Html);

            var reader = new Site();
            reader.Get("NewsList.aspx?id=" + cat);
            Assert.Contains("Art1" + n, reader.Html);
            Assert.Contains("Art2" + n, reader.Html);
            string nid = Regex.Match(reader.Html, "NewsDetail.aspx\\?nid=(\\d+)'>Art2" + n).Groups[1].Value;
            reader.Get("NewsDetail.aspx?nid=" + nid);
            Assert.Contains("Body Art2" + n, reader.Html);
            reader.Get("Default.aspx");
            Assert.Contains("Art2" + n, reader.Html);
            reader.Get("NewsCat-" + newsCat + ".html");
            Assert.Contains("News1" + n, reader.Html);
            Assert.Contains("News2" + n, reader.Html);
        }

        [Fact]
        public void LinksAddedInBackOfficeShowAndStorefrontApplicationNeedsAName()
        {
            string n = Shop.Unique("l");
            Site admin = Shop.SignIn();
            admin.Get("Manage/LinkAdd.aspx");
            admin.Submit("btnSave", new Dictionary<string, string> { { "txtName", "" }, { "txtUrl", "http://x.example.com/" } });
            Assert.Contains("网站名称必须填写", admin.Html);
            foreach (string t in new[] { "Link1" + n, "Link2" + n })
            {
                admin.Get("Manage/LinkAdd.aspx");
                var form = new Dictionary<string, string> { { "txtName", t }, { "txtUrl", "http://" + t + ".example.com/" } };
                if (t.StartsWith("Link2")) form["cbTop"] = "on";
                admin.Submit("btnSave", form);
            }
            admin.Get("Manage/Link.aspx?type=pass");
            Assert.Contains("Link1" + n, admin.Html);

            var visitor = new Site();
            visitor.Get("Links.aspx");
            Assert.Contains("Link1" + n, visitor.Html);
            Assert.Contains("Link2" + n, visitor.Html);
            visitor.Get("Default.aspx");
            Assert.Contains("Link2" + n, visitor.Html);
            visitor.Get("LinkAdd.aspx");
            visitor.Submit("btnSave", new Dictionary<string, string> { { "txtName", "" }, { "txtUrl", "http://y.example.com/" } });
            Assert.Contains("请输入网站名称", visitor.Html);

            admin.Get("Manage/SystemConfig.aspx");
            admin.Submit("btnSave", new Dictionary<string, string> { { "ddlLinkAllowApply", "1" } });
            visitor.Get("LinkAdd.aspx");
            visitor.Submit("btnSave", new Dictionary<string, string> { { "txtName", "Applied" + n }, { "txtUrl", "http://applied.example.com/" } });
            visitor.Get("Links.aspx");
            Assert.DoesNotContain("Applied" + n, visitor.Html);
            admin.Get("Manage/Link.aspx");
            string id = System.Convert.ToString(Site.Scalar("SELECT LinkID FROM Link WHERE Name = @n", new SqlParameter("@n", "Applied" + n)));
            string pass = Regex.Match(admin.Html, "Actions.aspx\\?Action=ChangeLinkInNav&amp;LinkID=" + id + "&amp;Status=0[^']*").Value;
            Assert.NotEqual("", pass);
            admin.Get("Manage/" + System.Net.WebUtility.HtmlDecode(pass));
            visitor.Get("Links.aspx");
            Assert.Contains("Applied" + n, visitor.Html);
        }

        [Fact]
        public void PollsAddedInBackOfficeShowOnHomePageAndCountOneVoteEach()
        {
            string n = Shop.Unique("p");
            Site admin = Shop.SignIn();
            admin.Get("Manage/PollAdd.aspx");
            admin.Submit("btnSave", new Dictionary<string, string> { { "txtTitle", "" }, { "txtItem", "a\r\nb" } });
            Assert.Contains("内容必须填写", admin.Html);
            foreach (string t in new[] { "Poll1" + n, "Poll2" + n })
            {
                admin.Get("Manage/PollAdd.aspx");
                admin.Submit("btnSave", new Dictionary<string, string> { { "txtTitle", t }, { "txtItem", "Yes" + t + "\r\nNo" + t } });
            }
            string id = Regex.Match(admin.Get("Manage/Poll.aspx"), "PollID=(\\d+) \\| Title=Poll2" + n).Groups[1].Value;
            Assert.NotEqual("", id);

            var voter = new Site();
            voter.Get("Default.aspx");
            Assert.Contains("Poll1" + n, voter.Html);
            Assert.Contains("YesPoll2" + n, voter.Html);
            voter.Post("pollView.aspx?pollID=" + id, new Dictionary<string, string> { { "item", "1" } });
            Assert.Matches("NoPoll2" + n + "(<[^>]*>)*100\\.00%&nbsp;\\(1\\)", voter.Html);
            voter.Post("pollView.aspx?pollID=" + id, new Dictionary<string, string> { { "item", "1" } });
            Assert.Contains("您已经投过票了", voter.Html);
            Assert.Contains("(1)", voter.Html);
        }

        [Fact]
        public void SurveysShowOnceThePublishLinkIsFollowed()
        {
            string n = Shop.Unique("s");
            Site admin = Shop.SignIn();
            admin.Get("Manage/Survey.aspx?Action=Add");
            admin.Submit("btnSave", new Dictionary<string, string> { { "txtTitle", "" }, { "ftbContent", "q" } });
            Assert.Contains("请填写调查表主题", admin.Html);
            foreach (string t in new[] { "Sur1" + n, "Sur2" + n })
            {
                admin.Get("Manage/Survey.aspx?Action=Add");
                admin.Submit("btnSave", new Dictionary<string, string> { { "txtTitle", t }, { "ftbContent", "About " + t } });
            }
            string id = System.Convert.ToString(Site.Scalar("SELECT SurveyID FROM Survey WHERE Title = @t", new SqlParameter("@t", "Sur2" + n)));
            var visitor = new Site();
            visitor.Get("Survey_Show.aspx?SID=" + id);
            Assert.Contains("该调查表不存在或已停止接受提交", visitor.Html);

            admin.Get("Manage/Survey.aspx?Action=Manage");
            Assert.Contains("Sur1" + n, admin.Html);
            string publish = Regex.Match(admin.Html, "Survey.aspx\\?Action=ChangeStatus&amp;ID=" + id + "&amp;Status=0").Value;
            Assert.NotEqual("", publish);
            admin.Get("Manage/" + System.Net.WebUtility.HtmlDecode(publish));
            visitor.Get("Survey_Show.aspx?SID=" + id);
            Assert.DoesNotContain("已停止接受提交", visitor.Html);
            Assert.Contains("About Sur2" + n, visitor.Html);
        }

        [Fact]
        public void VideosAddedInBackOfficeShowInTheirCategoryAndPlay()
        {
            string n = Shop.Unique("v");
            Site admin = Shop.SignIn();
            admin.Get("Manage/VideoCatAdd.aspx");
            admin.Submit("btnSave", new Dictionary<string, string> { { "txtTitle", "VCat" + n } });
            admin.Get("Manage/VideoAdd.aspx");
            string cat = Option(admin, "VCat" + n);
            Assert.NotEqual("", cat);
            admin.Submit("btnSave", new Dictionary<string, string> { { "txtTitle", "" }, { "ddlCategory", cat }, { "rblSrcType", "1" }, { "txtSrc", "http://v.example.com/a.flv" } });
            Assert.Contains("请输入视频标题", admin.Html);
            foreach (string t in new[] { "Vid1" + n, "Vid2" + n })
            {
                admin.Get("Manage/VideoAdd.aspx");
                admin.Submit("btnSave", new Dictionary<string, string> { { "txtTitle", t }, { "ddlCategory", cat }, { "rblSrcType", "1" }, { "txtSrc", "http://v.example.com/" + t + ".flv" }, { "ftbRemark", "About " + t } });
                Assert.Contains("添加成功", admin.Html);
            }

            var viewer = new Site();
            viewer.Get("VideoList-" + cat + ".html");
            Assert.Contains("Vid1" + n, viewer.Html);
            string vid = Regex.Match(viewer.Html, "VideoShow.aspx\\?vid=(\\d+)'>Vid2" + n).Groups[1].Value;
            Assert.NotEqual("", vid);
            viewer.Get("VideoShow.aspx?vid=" + vid);
            Assert.Contains("http://v.example.com/Vid2" + n + ".flv", viewer.Html);
            Assert.Contains("About Vid2" + n, viewer.Html);
            admin.Get("Manage/VideoCat.aspx?type=ajax&Action=Delete&ids=" + cat);
            Assert.Equal("3", admin.Html.Trim());
        }

        [Fact]
        public void SoftwareAddedInBackOfficeShowsInTheDownloadCentreWithItsLink()
        {
            string n = Shop.Unique("w");
            Site admin = Shop.SignIn();
            admin.Get("Manage/SoftwareCategory.aspx?Action=Add");
            admin.Submit("btnSave", new Dictionary<string, string> { { "txtCategoryName", "SCat" + n }, { "ddlSoftCategories", "0" }, { "cbxActive", "on" } });
            string cat = System.Convert.ToString(Site.Scalar("SELECT CategoryID FROM SoftDown_Category WHERE CategoryName = @n", new SqlParameter("@n", "SCat" + n)));
            admin.Get("Manage/SoftwareLinks.aspx?sid=0&num=1");
            admin.Submit("btnFinish", new Dictionary<string, string> { { "dgLinkList$ctl01$txtLinkName", "Mirror" + n }, { "dgLinkList$ctl01$txtLinkUrl", Site.Root + "Links.aspx" } });
            foreach (string t in new[] { "Soft1" + n, "Soft2" + n })
            {
                admin.Get("Manage/SoftwareAdd.aspx");
                admin.Submit("btnSave", new Dictionary<string, string> { { "txtSoftwareName", t }, { "txtSoftwareVersion", "1.0" }, { "ddlSoftCategories", cat }, { "txtSoftSize", "120" }, { "txtSoftwareDesc", "About " + t } });
                Assert.Contains("操作成功", admin.Html);
            }

            var visitor = new Site();
            visitor.Get("SoftIndex.aspx");
            Assert.Contains("SCat" + n, visitor.Html);
            Assert.Contains("Soft2" + n, visitor.Html);
            visitor.Get("SoftList.aspx?CatID=" + cat);
            Assert.Contains("About Soft1" + n, visitor.Html);
            Assert.Contains("About Soft2" + n, visitor.Html);
            string link = Regex.Match(visitor.Html, "SoftLink.aspx\\?ID=\\d+(?='>Mirror" + n + ")").Value;
            Assert.NotEqual("", link);
            visitor.Get(link);
            Assert.EndsWith("/Links.aspx", visitor.Url);
        }

        [Fact]
        public void FloorsAddedInBackOfficeShowOnHomePage()
        {
            string n = Shop.Unique("f");
            Site admin = Shop.SignIn();
            admin.Get("Manage/FloorAdd.aspx");
            admin.Submit("btnSave", new Dictionary<string, string> { { "txtFloorName", "" }, { "txtSort", "1" } });
            Assert.Contains("请输入楼层名称", admin.Html);
            foreach (string t in new[] { "Floor1" + n, "Floor2" + n })
            {
                admin.Get("Manage/FloorAdd.aspx");
                admin.Submit("btnSave", new Dictionary<string, string> { { "txtFloorName", t }, { "txtSort", "1" }, { "ftbTopAD", "Top " + t } });
                Assert.Contains("添加成功", admin.Html);
            }
            var visitor = new Site();
            visitor.Get("Default.aspx");
            Assert.Contains("Floor1" + n, visitor.Html);
            Assert.Contains("Floor2" + n, visitor.Html);
        }

        [Fact]
        public void NavBarLinksAddedInBackOfficeShowOnHomePage()
        {
            string n = Shop.Unique("n");
            Site admin = Shop.SignIn();
            admin.Get("Manage/NavBarAdd.aspx");
            admin.Submit("btnSave", new Dictionary<string, string> { { "txtName", "" }, { "txtLink", "http://x.example.com/" } });
            Assert.Contains("导航栏名称不能为空!", admin.Html);
            foreach (string t in new[] { "Nav1" + n, "Nav2" + n })
            {
                admin.Get("Manage/NavBarAdd.aspx");
                admin.Submit("btnSave", new Dictionary<string, string> { { "txtName", t }, { "txtLink", "http://" + t + ".example.com/" } });
            }
            admin.Get("Manage/NavBarManager.aspx");
            Assert.Contains("Nav1" + n, admin.Html);
            var visitor = new Site();
            visitor.Get("Default.aspx");
            Assert.Contains("http://Nav1" + n + ".example.com/", visitor.Html);
            Assert.Contains("Nav2" + n, visitor.Html);
        }

        [Fact]
        public void AdsAddedInBackOfficeAreListedAndFlashAdNeedsAPicture()
        {
            string n = Shop.Unique("d");
            Site admin = Shop.SignIn();
            admin.Get("Manage/ADCategory.aspx?Action=Add");
            admin.Submit("btnSave", new Dictionary<string, string> { { "txtCategoryName", "" } });
            Assert.Contains("带星号为必填项", admin.Html);
            admin.Get("Manage/ADCategory.aspx?Action=Add");
            admin.Submit("btnSave", new Dictionary<string, string> { { "txtCategoryName", "ADCat" + n }, { "ddlADType", "0" }, { "txtCategoryDesc", "d" } });
            admin.Get("Manage/ADCategory.aspx?Action=Add");
            admin.Submit("btnSave", new Dictionary<string, string> { { "txtCategoryName", "FlashCat" + n }, { "ddlADType", "1" }, { "txtCategoryDesc", "d" } });
            foreach (string t in new[] { "Ad1" + n, "Ad2" + n })
            {
                admin.Get("Manage/AD.aspx?ADID=0");
                string cat = Option(admin, "ADCat" + n);
                admin.Submit("btnSave", new Dictionary<string, string> { { "txtName", t }, { "ddlAdType", cat }, { "cbOpen", "on" }, { "ftbContent", "Body " + t } });
                Assert.Contains("操作成功", admin.Html);
            }
            admin.Get("Manage/AD.aspx");
            Assert.Contains("Ad1" + n, admin.Html);
            Assert.Contains("Ad2" + n, admin.Html);

            admin.Get("Manage/FlashAD.aspx");
            string flashCat = Option(admin, "FlashCat" + n);
            Assert.NotEqual("", flashCat);
            admin.Submit("btnSave", new Dictionary<string, string> { { "txtName", "Flash" + n }, { "txtLink", "http://f.example.com/" }, { "ddlAdType", flashCat } });
            Assert.Contains("请选择Flash广告图片", admin.Html);
        }
    }
}
