using System.Collections.Generic;
using System.Data.SqlClient;
using System.Text.RegularExpressions;
using Xunit;

namespace MeltaRo.Tests
{
    public class VisitorJourneyTests
    {
        [Fact]
        public void VideoPagesCategoryLinkLeadsBackToItsList()
        {
            string n = Shop.Unique("vj");
            Site admin = Shop.SignIn();
            admin.Get("Manage/VideoCatAdd.aspx");
            admin.Submit("btnSave", new Dictionary<string, string> { { "txtTitle", "VCat" + n } });
            admin.Get("Manage/VideoAdd.aspx");
            string cat = Regex.Match(admin.Html, "<option value=\"(\\d+)\">[^<]*VCat" + n + "</option>").Groups[1].Value;
            admin.Submit("btnSave", new Dictionary<string, string> { { "txtTitle", "Vid" + n }, { "ddlCategory", cat }, { "rblSrcType", "1" }, { "txtSrc", "http://v.example.com/a.flv" } });
            Assert.Contains("添加成功", admin.Html);
            string vid = System.Convert.ToString(Site.Scalar("SELECT VideoID FROM Video WHERE VideoName = @n", new SqlParameter("@n", "Vid" + n)));

            var viewer = new Site();
            viewer.Get("VideoShow.aspx?vid=" + vid);
            Match back = Regex.Match(viewer.Html, "href=\"/(VideoList-\\d+\\.\\w+)\">VCat" + n + "</a>");
            Assert.True(back.Success, "no link to the video's category");
            viewer.Get(back.Groups[1].Value);
            Assert.Equal(200, viewer.Status);
            Assert.Contains("Vid" + n, viewer.Html);
        }

        [Fact]
        public void ProductPageShowsItsLimitTimePrice()
        {
            Site admin = Shop.SignIn();
            var p = Shop.AddProduct(admin, 50m, 20);
            string gid = System.Convert.ToString(Site.Scalar("SELECT GoodsID FROM Goods WHERE ProductID = " + p.Id));
            string rule = Shop.Unique("LT");
            admin.Get("Manage/pmtrule_limit_time.aspx");
            admin.Submit("btnSave", new Dictionary<string, string> {
                { "txtRuleName", rule }, { "txtTimeBegin", System.DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd") }, { "startHour", "0" },
                { "txtTimeEnd", System.DateTime.Now.AddDays(5).ToString("yyyy-MM-dd") }, { "endHour", "0" },
                { "pids", p.Id.ToString() }, { "gids", gid }, { "pmtprice", "30" }, { "pmtnum", "10" }, { "limitnum", "2" }, { "sort", "1" } });
            Assert.Contains("添加成功", admin.Html);
            string ruleId = System.Convert.ToString(Site.Scalar("SELECT RuleID FROM PmtRule WHERE RuleName = @n", new SqlParameter("@n", rule)));
            var visitor = new Site();
            visitor.Get("product-" + p.Id + ".html");
            Assert.Contains("promotion.aspx?rid=" + ruleId + "\">" + rule + "</a> <b>30.00</b>", visitor.Html);
        }
    }
}
