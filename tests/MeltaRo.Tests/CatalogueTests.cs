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
    /// <summary>The back office's catalogue (brands, properties, products with pictures, prices, stock, reviews, questions) as the storefront shows it.</summary>
    public class CatalogueTests
    {
        /// <summary>A 1x1 GIF picture.</summary>

        [Fact]
        public void BrandPropertyAndProductWithPicturesShowOnStorefront()
        {
            Site admin = Shop.SignIn();
            string brand = Shop.Unique("Brand"), prop = Shop.Unique("Prop"), name = Shop.Unique("Pdt");
            admin.Get("Manage/Brand.aspx?action=Add");
            admin.Upload("btnSave", new Dictionary<string, string> { { "txtName", brand }, { "txtDescription", "d" } }, "fileLogo", "logo.gif");
            Assert.Contains("添加成功", admin.Html);
            admin.Get("Manage/Brand.aspx?action=Add");
            admin.Submit("btnSave", new Dictionary<string, string> { { "txtName", "" } });
            Assert.Contains("必须填写品牌名称", admin.Html);
            string logo = Convert.ToString(Site.Scalar("SELECT Logo FROM Brand WHERE BrandName = @n", new SqlParameter("@n", brand)));
            Assert.StartsWith("Logo_", logo);
            Assert.Equal(200, Status("Upload/BrandLogo/" + logo));

            admin.Get("Manage/PropAdd.aspx");
            admin.Submit("btSave", new Dictionary<string, string> { { "tbPropName", prop }, { "tbAlias", "a" }, { "tbRemark", "r" } });
            Assert.Contains("添加成功", admin.Html);
            string propId = Regex.Match(admin.Get("Manage/Props.aspx"), "<td>(\\d+)</td><td>\\s*" + prop).Groups[1].Value;
            admin.Get("Manage/PropValue.aspx?pid=" + propId);
            admin.Submit("btSave", new Dictionary<string, string> { { "tbPropName", prop + "V" }, { "tbAlias", "v" }, { "tbRemark", "" } });
            Assert.Contains(prop + "V", admin.Get("Manage/PropValue.aspx?pid=" + propId));

            var other = Shop.AddProduct(admin);
            string catNo = Convert.ToString(Site.Scalar("SELECT CategoryNo FROM Category WHERE CategoryID = " + other.CategoryId));
            string brandId = Regex.Match(admin.Get("Manage/ProductAdd_Step2.aspx?catid=" + catNo), "<option value=\"(\\d+)\">" + brand + "</option>").Groups[1].Value;
            admin.Upload("btnSave", new Dictionary<string, string> {
                { "txtName", name }, { "txtSubName", "short" }, { "ddlBrand", brandId }, { "txtWeight", "1" }, { "txtMarketPrice", "30" }, { "txtMemberPrice", "12.5" },
                { "txtStorage", "7" }, { "txtScoreRate", "1" }, { "cbxForSale", "on" }, { "cbxCanReview", "on" }, { "ftbContent", "desc" } }, "pic1", "front.gif");
            Assert.Contains("添加成功", admin.Html);
            int pid = Convert.ToInt32(Site.Scalar("SELECT ProductID FROM Product WHERE ProductName = @n", new SqlParameter("@n", name)));
            Shop.Audit(admin, pid);

            var shopper = new Site();
            string page = Shop.Text(shopper.Get("product-" + pid + ".html"));
            Assert.Contains(name, page);
            Assert.Contains(brand, page);
            Assert.Contains("12.50 (7)", page);
            string folder = Convert.ToString(Site.Scalar("SELECT ImgFolder FROM Product WHERE ProductID = " + pid));
            string shown = Convert.ToString(Site.Scalar("SELECT ProductImg FROM Product WHERE ProductID = " + pid));
            Assert.Contains(shown, shopper.Html);
            // The original and its five thumbnails (PicSize2..6) are in the product's picture folder.
            for (int i = 1; i <= 6; i++)
            {
                string file = Convert.ToString(Site.Scalar("SELECT Img" + i + " FROM PdtImg WHERE pid = " + pid));
                Assert.Equal(200, Status("Upload/ProductImg/" + folder + file));
            }
        }

        [Fact]
        public void EditedPriceAndStockAndBatchPriceChangeShowOnStorefront()
        {
            Site admin = Shop.SignIn();
            var p = Shop.AddProduct(admin, 15m, 100);
            admin.Get("Manage/ProductAdd_Step2.aspx?ProductID=" + p.Id);
            admin.Submit("btnSave", new Dictionary<string, string> { { "txtMemberPrice", "13" }, { "txtStorage", "9" } });
            Assert.Contains("修改成功", admin.Html);
            Shop.Audit(admin, p.Id);
            Assert.Contains("13.00 (9)", Shop.Text(new Site().Get("product-" + p.Id + ".html")));

            admin.Get("Manage/ModifyPrice.aspx");
            admin.Submit("btnSave", new Dictionary<string, string> {
                { "ddlCategory", p.CategoryId.ToString() }, { "ddlMarketModify", "1" }, { "txtMarketModify", "x" }, { "ddlMemberModify", "2" }, { "txtMemberModify", "1" } });
            Assert.Contains("市场价格改变量必须输入数字！", admin.Html);
            admin.Get("Manage/ModifyPrice.aspx");
            admin.Submit("btnSave", new Dictionary<string, string> {
                { "ddlCategory", p.CategoryId.ToString() }, { "ddlMarketModify", "1" }, { "txtMarketModify", "0" }, { "ddlMemberModify", "2" }, { "txtMemberModify", "1" } });
            Assert.Contains("修改成功！", admin.Html);
            Assert.Contains("12.00 (9)", Shop.Text(new Site().Get("product-" + p.Id + ".html")));
        }

        [Fact]
        public void StockCheckAddsAndTakesFromStock()
        {
            Site admin = Shop.SignIn();
            var p = Shop.AddProduct(admin, 15m, 100);
            string gid = Regex.Match(admin.Get("Manage/get_goods_for_suit.ashx?pageno=1&cid=0&bid=0&keyword=" + p.Name), "value=\"(\\d+)\" id=\"check_product_").Groups[1].Value;
            admin.Get("Manage/StorageCheckAdd.aspx");
            admin.Submit("btnSave", new Dictionary<string, string> { { "gid", gid }, { "checktypes", "1" }, { "addnum", "5" }, { "remark", "found" } });
            Assert.Contains("盘点成功", admin.Html);
            admin.Get("Manage/StorageCheckAdd.aspx");
            admin.Submit("btnSave", new Dictionary<string, string> { { "gid", gid }, { "checktypes", "0" }, { "addnum", "x" }, { "remark", "bad" } });
            Assert.Contains("盘点失败", admin.Html);
            admin.Get("Manage/StorageCheckAdd.aspx");
            admin.Submit("btnSave", new Dictionary<string, string> { { "gid", gid }, { "checktypes", "0" }, { "addnum", "2" }, { "remark", "lost" } });
            Assert.Contains("盘点成功", admin.Html);
            Assert.Contains("(103)", Shop.Text(new Site().Get("product-" + p.Id + ".html")));
        }

        [Fact]
        public void MemberReviewOfHisOrderShowsOnceBackOfficePassesItAndEmptyIsRefused()
        {
            Site admin = Shop.SignIn();
            var p = Shop.AddProduct(admin);
            Site member = Shop.Member(p.Id);
            int oid = Shop.PlaceOrder(member, "2");
            string order = "Manage/OrderModify.aspx?OrderID=" + oid;
            admin.Get(order);
            admin.Submit("btnReceive", new Dictionary<string, string> { { "txtReceiveReceiverName", "Payer" } });
            admin.Get(order);
            admin.Submit("btnConfirm", new Dictionary<string, string> { { "confirmRemark", "ok" } });
            admin.Get(order);
            admin.Submit("btnSend", new Dictionary<string, string> { { "txtTransNum", "T1" }, { "orderQuantity", "1" } });
            Assert.Equal("ok", admin.Get("Manage/OrderModify.aspx?type=1&Action=ConfirmReceived&oid=" + oid).Trim());

            string link = WebUtility.HtmlDecode(Regex.Match(member.Get("MemberCenter.aspx"), "ProductReview\\.aspx\\?ReviewType=1&amp;PID=" + p.Id + "&amp;Action=Add&amp;oid=" + oid + "&amp;opid=\\d+").Value);
            Assert.NotEqual("", link);
            member.Get(link);
            member.Submit("btnSubmit", new Dictionary<string, string> { { "txtTitle", "" }, { "txtContent", "" }, { "rblScore", "5" } });
            Assert.Contains("评论内容不能为空", member.Html);
            string body = Shop.Unique("Nice");
            member.Get(link);
            member.Submit("btnSubmit", new Dictionary<string, string> { { "txtTitle", "Good" }, { "txtContent", body }, { "rblScore", "4" } });
            Assert.Contains("感谢您的评论,审核后显示", member.Html);

            string list = "ProductReview.aspx?type=GetList&ReviewType=1&PID=" + p.Id;
            Assert.DoesNotContain(body, new Site().Get(list));
            string found = admin.Get("Manage/ProductReview.aspx?type=ajax&Action=GetList&ReviewType=1&Status=0&SearchType=1&Keyword=" + body + "&PageSize=10&Page=1");
            string prid = Regex.Match(found, "\"ProductReviewID\":\"(\\d+)\"").Groups[1].Value;
            Assert.Contains(body, admin.Get("Manage/ProductReviewDetail.aspx?prid=" + prid));
            Assert.Equal("0", admin.Get("Manage/ProductReviewDetail.aspx?type=ajax&Action=UpdateReviewStatus&prid=" + prid + "&Status=1&Remark=ok").Trim());
            Assert.Contains(body, new Site().Get(list));

            // The shop is rated once for the order.
            member.Get("ShopEval.aspx?orderid=" + oid + "&sid=0");
            member.Submit("btnSubmit", new Dictionary<string, string> { { "txtTitle", "Fast" }, { "txtContent", "good shop" } });
            Assert.Contains("感谢您的评论,审核后显示", member.Html);
            member.Get("ShopEval.aspx?orderid=" + oid + "&sid=0");
            Assert.DoesNotContain("btnSubmit", member.Html);
        }

        [Fact]
        public void QuestionRepliedInBackOfficeShowsInMembersQuestions()
        {
            Site admin = Shop.SignIn();
            var p = Shop.AddProduct(admin);
            string name = Shop.Unique("m"), question = Shop.Unique("Ask");
            Site member = Shop.Register(name);
            // No storefront page asks a question (ProductAskDB.AddProductAsk has no caller): the row is made as that method makes it.
            object paid = Site.Scalar("INSERT INTO ProductAsk (ProductID,MemberID,Body,AddTime,IP,Reply,ReplyTime,AdminName,YesNum,NotNum,Status,MemberName,IsToMessage,SupplierID,IsHide) " +
                "SELECT @p, MemberID, @b, GETDATE(), '127.0.0.1', '', GETDATE(), '', 0, 0, 0, Name, 0, 0, 0 FROM Member WHERE Name = @n; SELECT @@IDENTITY",
                new SqlParameter("@p", p.Id), new SqlParameter("@b", question), new SqlParameter("@n", name));

            Assert.Contains(question, admin.Get("Manage/ProductAsk.aspx?type=ajax&Action=GetList&Status=0&pname=&mname=" + name + "&Keyword=&PageSize=10&Page=1"));
            admin.Get("Manage/ProductAskDetail.aspx?PAID=" + paid);
            Assert.Contains(question, admin.Html);
            admin.Submit("btnSubmit", new Dictionary<string, string> { { "txtReply", "Answer " + question } });
            Assert.Contains("操作成功", admin.Html);
            Assert.Contains("Answer " + question, member.Get("MyAsk.aspx?type=ajax&Action=GetList"));
        }

        [Fact]
        public void CatalogueVersionIsOfferedOnStorefrontAndPublicationListedAndUntitledOnesAreRefused()
        {
            Site admin = Shop.SignIn();
            string version = Shop.Unique("Ver"), title = Shop.Unique("Pub");
            admin.Get("Manage/CatalogueVersion.aspx?action=Add");
            admin.Submit("btnSave", new Dictionary<string, string> { { "txtName", "" }, { "txtDescription", "d" } });
            Assert.Contains("请填写版本名称", admin.Html);
            admin.Get("Manage/CatalogueVersion.aspx?action=Add");
            admin.Submit("btnSave", new Dictionary<string, string> { { "txtName", version }, { "txtDescription", "d" } });
            Assert.Contains(version, admin.Html);
            Assert.Contains("<option value=\"" + version + "\">" + version + "</option>", new Site().Get("CatalogueOrder.aspx"));

            admin.Get("Manage/PublicationAdd.aspx");
            admin.Submit("btnSave", new Dictionary<string, string> { { "txtName", "" }, { "ftbContent", "body" } });
            Assert.Contains("会刊标题必须填写", admin.Html);
            admin.Get("Manage/PublicationAdd.aspx");
            admin.Submit("btnSave", new Dictionary<string, string> { { "txtName", title }, { "ftbContent", "body" } });
            Assert.Contains("添加成功", admin.Html);
            Assert.Contains(title, admin.Get("Manage/Publication.aspx"));
        }

        /// <summary>The status of a plain GET of a file the site serves.</summary>
        private static int Status(string path)
        {
            var site = new Site();
            site.Get(path);
            return site.Status;
        }
    }
}
