using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace MeltaRo.Tests
{
    public class StorefrontTests
    {
        [Fact]
        public void HomePageIsServed()
        {
            var site = new Site();
            site.Get("");
            Assert.Equal(200, site.Status);
            Assert.Contains("__VIEWSTATE", site.Html);
        }

        [Fact]
        public void ProductAddedInBackOfficeShowsOnHomeCategoryDetailAndSearch()
        {
            Site admin = Shop.SignIn();
            var p = Shop.AddProduct(admin, 100m, 50, audit: false);
            var site = new Site();
            site.Get("List.aspx?CatID=" + p.CategoryId);
            Assert.DoesNotContain(p.Name, site.Html);          // not audited yet: not for sale

            Shop.Audit(admin, p.Id);
            site.Get("");
            Assert.Contains("product-" + p.Id + ".html", site.Html);
            site.Get("List.aspx?CatID=" + p.CategoryId);
            Assert.Equal(200, site.Status);
            Assert.Contains(p.Name, site.Html);
            Assert.Contains("共 1 款商品", Shop.Text(site.Html));
            site.Get("Show.aspx?PID=" + p.Id);
            Assert.Contains("<h1>" + p.Name + "</h1>", site.Html);
            Assert.Contains("100.00", site.Html);
            Assert.Contains("desc " + p.Name, site.Html);
            site.Get("Search.aspx?keyword=" + p.Name);
            Assert.Contains("product-" + p.Id + ".html", site.Html);
            Assert.DoesNotContain("No products.", site.Html);
        }

        [Fact]
        public void HtmlAddressesReachTheirPages()
        {
            var p = Shop.AddProduct(Shop.SignIn(), 80m, 10);
            var site = new Site();
            site.Get("product-" + p.Id + ".html");
            Assert.Contains("<h1>" + p.Name + "</h1>", site.Html);
            site.Get("Category-" + p.CategoryId + ".html");
            Assert.Contains("product-" + p.Id + ".html", site.Html);
            site.Get("index.html");
            Assert.Contains("action=\"/Default.aspx\"", site.Html);
            site.Get("Register.html");
            Assert.Contains("registercode", site.Html);
            site.Get("Login.html");
            Assert.Contains("txtUserName", site.Html);
        }

        /// <summary>A 1x1 GIF picture.</summary>

        [Fact]
        public void ProductPictureUploadedInBackOfficeLoadsOnProductPageAndLists()
        {
            Site admin = Shop.SignIn();
            var p = Shop.AddProduct(admin);
            admin.Get("Manage/ProductAdd_Step2.aspx?ProductID=" + p.Id);
            admin.Upload("btnSave", new Dictionary<string, string>(), "pic1", "front.gif");
            Assert.Contains("修改成功", admin.Html);
            Shop.Audit(admin, p.Id);
            string shown = Convert.ToString(Site.Scalar("SELECT ProductImg FROM Product WHERE ProductID = " + p.Id));
            string thumb = Convert.ToString(Site.Scalar("SELECT ThumbnailImg FROM Product WHERE ProductID = " + p.Id));
            Assert.NotEqual("", shown);

            var site = new Site();
            AssertPictureLoads(site, "product-" + p.Id + ".html", shown);
            AssertPictureLoads(site, "List.aspx?CatID=" + p.CategoryId, thumb);
            AssertPictureLoads(site, "Search.aspx?keyword=" + p.Name, thumb);
        }

        [Fact]
        public void AdsAddedInBackOfficeShowOnHomePage()
        {
            string n = Shop.Unique("ad");
            Site admin = Shop.SignIn();
            foreach (string t in new[] { "Open" + n, "Shut" + n })
            {
                admin.Get("Manage/AD.aspx?ADID=0");
                string cat = Regex.Match(admin.Html, "<option value=\"(\\d+)\">左侧广告</option>").Groups[1].Value;
                var fields = new Dictionary<string, string> { { "txtName", t }, { "ddlAdType", cat }, { "ftbContent", "<b>Body " + t + "</b>" } };
                if (t.StartsWith("Open")) fields["cbOpen"] = "on";
                admin.Submit("btnSave", fields);
                Assert.Contains("操作成功", admin.Html);
            }
            admin.Get("Manage/ADCategory.aspx?Action=Add");
            admin.Submit("btnSave", new Dictionary<string, string> { { "txtCategoryName", "FlashCat" + n }, { "ddlADType", "1" }, { "txtCategoryDesc", "d" } });
            admin.Get("Manage/FlashAD.aspx");
            string flashCat = Regex.Match(admin.Html, "<option value=\"(\\d+)\">FlashCat" + n + "</option>").Groups[1].Value;
            admin.Upload("btnSave", new Dictionary<string, string> { { "txtName", "Flash" + n }, { "txtLink", "http://f.example.com/" + n }, { "ddlAdType", flashCat } }, "File2", "banner.jpg");

            var site = new Site();
            site.Get("");
            Assert.Contains("<b>Body Open" + n + "</b>", site.Html);
            Assert.DoesNotContain("Body Shut" + n, site.Html);         // a closed ad is not shown
            Match flash = Regex.Match(site.Html, "<a href=\"http://f.example.com/" + n + "\"><img src=\"([^\"]+)\" alt=\"Flash" + n + "\"");
            Assert.True(flash.Success, "no flash ad Flash" + n + " on the home page");
            AssertPictureLoads(site, "", flash.Groups[1].Value.Substring(flash.Groups[1].Value.LastIndexOf('/') + 1));
        }

        [Fact]
        public void MessageIsShownToItsReceiverOnly()
        {
            string name = Shop.Unique("m"), title = Shop.Unique("Msg");
            Site receiver = Shop.Register(name), other = Shop.Register(Shop.Unique("m"));
            Site admin = Shop.SignIn();
            admin.Get("Manage/MsgSend.aspx");
            admin.Submit("btnSubmit", new Dictionary<string, string> { { "ddlSendType", "2" }, { "txtMemberName", name }, { "txtTitle", title }, { "ftbContent", "hello " + title } });
            string mid = Convert.ToString(Site.Scalar("SELECT MessageID FROM Message WHERE Title = @t", new SqlParameter("@t", title)));
            Assert.Contains("hello " + title, receiver.Get("MsgDetail.aspx?MID=" + mid));
            Assert.Contains(title, receiver.Get("MsgSend.aspx?MID=" + mid));
            Assert.DoesNotContain("hello " + title, other.Get("MsgDetail.aspx?MID=" + mid));
            Assert.DoesNotContain(title, other.Get("MsgSend.aspx?MID=" + mid));
        }

        [Fact]
        public void ComplaintIsShownToItsMemberOnly()
        {
            string title = Shop.Unique("Cp");
            Site member = Shop.Register(Shop.Unique("m")), other = Shop.Register(Shop.Unique("m"));
            member.Get("MyComplaint.aspx");
            member.Submit("btnSubmit", new Dictionary<string, string> { { "ddlCategory", "0" }, { "txtTitle", title }, { "txtBody", "parcel is late" } });
            string cid = Convert.ToString(Site.Scalar("SELECT ComplaintID FROM Complaint WHERE Title = @t", new SqlParameter("@t", title)));
            Assert.Contains("parcel is late", member.Get("MyComplaint.aspx?CID=" + cid));
            Assert.DoesNotContain("parcel is late", other.Get("MyComplaint.aspx?CID=" + cid));
        }

        [Fact]
        public void UploadHandlerSavesPicturesInTheUploadFolderOnly()
        {
            var site = new Site();
            foreach (string folder in new[] { "/Upload/ProductImg/", "/" })
            {
                site.Html = "<form action=\"MeltaRoUploadHandler.ashx\" enctype=\"multipart/form-data\"><input type=\"hidden\" name=\"folder\" value=\"" + folder
                    + "\" /><input type=\"file\" name=\"Filedata\" /></form>";
                site.Url = Site.Root;
                site.Upload("upload", new Dictionary<string, string>(), "Filedata", "front.gif");
                if (folder == "/") Assert.Equal("", site.Html);
                else Assert.StartsWith(folder + "*", site.Html);
            }
        }

        /// <summary>The page has an img whose src ends with the picture's file name, and that src answers with a picture.</summary>
        private static void AssertPictureLoads(Site site, string page, string file)
        {
            site.Get(page);
            Match img = Regex.Match(site.Html, "<img[^>]*\\ssrc=[\"']([^\"']*/" + Regex.Escape(file) + ")[\"']", RegexOptions.IgnoreCase);
            Assert.True(img.Success, "no img of " + file + " on " + page);
            var req = (HttpWebRequest)WebRequest.Create(new Uri(new Uri(site.Url), WebUtility.HtmlDecode(img.Groups[1].Value)));
            using (var resp = (HttpWebResponse)req.GetResponse())
            {
                Assert.Equal(HttpStatusCode.OK, resp.StatusCode);
                Assert.StartsWith("image/", resp.ContentType);
            }
        }
    }
}
