using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Text.RegularExpressions;
using Xunit;

namespace MeltaRo.Tests
{
    public class SupplierTests
    {
        private static Site SupplierSignIn(string name, string password)
        {
            var site = new Site();
            site.Get("image.aspx?type=1");
            string code = site.Cookie("LoginCode");
            site.Get("SupplierLogin.aspx");
            site.Submit("btnLogin", new Dictionary<string, string> { { "txtName", name }, { "txtPass", password }, { "logincode", code } });
            return site;
        }

        /// <summary>A supplier made in the back office (Manage/Supplier.aspx), signed in to its centre; returns its id.</summary>
        private static Site NewSupplier(Site admin, out int sid, string contact = "Contact")
        {
            string name = Shop.Unique("sup");
            admin.Get("Manage/Supplier.aspx");
            admin.Submit("btnSave", new Dictionary<string, string> {
                { "txtName", name }, { "txtPassword", "sup123" }, { "txtPassword2", "sup123" }, { "txtRate", "0" },
                { "ftbContent", "Shop of " + name }, { "txtPhone", "010-1" }, { "txtContacter", contact } });
            Assert.Contains("添加商家成功", admin.Html);
            sid = Convert.ToInt32(Site.Scalar("SELECT SupplierID FROM Supplier WHERE SupplierName = @n", new SqlParameter("@n", name)));
            return SupplierSignIn(name, "sup123");
        }

        /// <summary>A store category (Store_Category_Add) and a product in it (store_product_add1 -> add2, under the platform category catNo).</summary>
        private static int AddStoreProduct(Site supplier, string catNo, string storeCid, string name, decimal price)
        {
            supplier.Get("Supplier/store_product_add1.aspx");
            supplier.Get("Supplier/store_product_add2.aspx?catid=" + catNo);
            supplier.Submit("btnSave", new Dictionary<string, string> {
                { "tbName", name }, { "tbSubName", "short" }, { "tbStoreNo", Shop.Unique("SP") }, { "tbWeight", "1" }, { "ddlSubCategory", storeCid },
                { "tbMarketPrice", (price + 10).ToString() }, { "tbMemberPrice", price.ToString() }, { "tbStorage", "50" }, { "ftbContent", "desc " + name } });
            Assert.Contains("添加成功", supplier.Html);
            return Convert.ToInt32(Site.Scalar("SELECT ProductID FROM Product WHERE ProductName = @n", new SqlParameter("@n", name)));
        }

        /// <summary>The number of a platform category (made with a product in it), under which a supplier files its products.</summary>
        private static string PlatformCategoryNo(Site admin)
        {
            Shop.Product platform = Shop.AddProduct(admin);
            return Convert.ToString(Site.Scalar("SELECT CategoryNo FROM Category WHERE CategoryID = " + platform.CategoryId));
        }

        /// <summary>A new supplier (signed in) with one audited product of 20.00 under the given name, in a store category of its own.</summary>
        private static Site SupplierWithProduct(Site admin, string name, out int sid, out int pid)
        {
            string catNo = PlatformCategoryNo(admin);
            Site supplier = NewSupplier(admin, out sid);
            pid = AddStoreProduct(supplier, catNo, AddStoreCategory(supplier, sid, Shop.Unique("SCat")), name, 20m);
            Shop.Audit(admin, pid);
            return supplier;
        }

        private static string AddStoreCategory(Site supplier, int sid, string name)
        {
            supplier.Get("Supplier/Store_Category_Add.aspx");
            supplier.Submit("btnSubmit", new Dictionary<string, string> { { "txtName", name }, { "txtSort", "1" }, { "radDisplay", "0" } });
            Assert.Contains("添加分类成功", supplier.Html);
            return Convert.ToString(Site.Scalar("SELECT cid FROM SubCategory WHERE cname = @n AND sid = " + sid, new SqlParameter("@n", name)));
        }

        [Fact]
        public void SupplierMadeInBackOfficeSignsInAndItsStoreFrontShows()
        {
            Site admin = Shop.SignIn();
            string name = Shop.Unique("sup"), contact = Shop.Unique("Contact");
            admin.Get("Manage/Supplier.aspx");
            admin.Submit("btnSave", new Dictionary<string, string> {
                { "txtName", name }, { "txtPassword", "sup123" }, { "txtPassword2", "sup123" }, { "txtRate", "0" },
                { "ftbContent", "Shop of " + name }, { "txtPhone", "010-1" }, { "txtContacter", contact } });
            Assert.Contains("添加商家成功", admin.Html);

            Site supplier = SupplierSignIn(name, "sup123");
            supplier.Get("Supplier/default.aspx");
            Assert.Contains(contact, supplier.Html);
            Assert.DoesNotContain("请先登录", supplier.Html);

            Site stranger = SupplierSignIn(name, "wrong");
            Assert.Contains("用户名或密码错误", stranger.Html);
            stranger.Get("Supplier/default.aspx");
            Assert.Contains("请先登录", stranger.Html);

            string sid = System.Convert.ToString(Site.Scalar("SELECT SupplierID FROM Supplier WHERE SupplierName = @n", new System.Data.SqlClient.SqlParameter("@n", name)));
            var shopper = new Site();
            shopper.Get("Store/Default.aspx?sid=" + sid);
            Assert.Equal(200, shopper.Status);
            Assert.Contains(name, shopper.Html);
            Assert.Contains("店铺首页", shopper.Html);
        }

        [Fact]
        public void SupplierAddsStoreCategoryAndTwoProductsInIt()
        {
            Site admin = Shop.SignIn();
            string catNo = PlatformCategoryNo(admin);
            Site supplier = NewSupplier(admin, out int sid);

            string cat = Shop.Unique("SCat"), sub = Shop.Unique("Sub");
            string cid = AddStoreCategory(supplier, sid, cat);
            supplier.Get("Supplier/Store_Category_Add.aspx?pid=" + cid);
            supplier.Submit("btnSubmit", new Dictionary<string, string> { { "txtName", sub }, { "txtSort", "2" } });
            Assert.Contains("添加子分类成功", supplier.Html);
            supplier.Get("Supplier/Store_Category_List.aspx");
            Assert.Contains(cat, supplier.Html);
            Assert.Contains(sub, supplier.Html);
            string delete = "Store_Category_Add.aspx?Action=del&cid=" + cid + "'";
            Assert.DoesNotContain(delete, supplier.Html); // a category with children offers no delete
            string subCid = Convert.ToString(Site.Scalar("SELECT cid FROM SubCategory WHERE cname = @n", new SqlParameter("@n", sub)));
            supplier.Get("Supplier/Store_Category_Add.aspx?Action=del&cid=" + subCid);
            Assert.Contains("删除分类成功", supplier.Html);
            Assert.Contains(delete, supplier.Get("Supplier/Store_Category_List.aspx"));

            string p1 = Shop.Unique("SupPdt"), p2 = Shop.Unique("SupPdt");
            int id1 = AddStoreProduct(supplier, catNo, cid, p1, 20m);
            int id2 = AddStoreProduct(supplier, catNo, cid, p2, 30m);
            Assert.Contains("this.location = \"ProductList.aspx\"", supplier.Html);
            supplier.Get("Supplier/ProductList.aspx?cid=" + cid);
            Assert.Contains(p1, supplier.Html);
            Assert.Contains(p2, supplier.Html);
            Assert.Equal(2, Convert.ToInt32(Site.Scalar("SELECT count(*) FROM Product WHERE SupplierID = " + sid + " AND SubCategoryID = @c", new SqlParameter("@c", cid))));

            // audited, they show in the shop front under the store category
            Shop.Audit(admin, id1);
            Shop.Audit(admin, id2);
            var shopper = new Site();
            shopper.Get("Store/Default.aspx?sid=" + sid);
            Assert.Contains("act=list&amp;cid=" + cid + "\">" + cat + "</a>", shopper.Html);
            string list = Shop.Text(shopper.Get("Store/Default.aspx?sid=" + sid + "&act=list&cid=" + cid));
            Assert.Contains(p1 + " 20.00", list);
            Assert.Contains(p2 + " 30.00", list);

            // a product number already in use is refused, not reported as added
            supplier.Get("Supplier/store_product_add2.aspx?catid=" + catNo);
            supplier.Submit("btnSave", new Dictionary<string, string> {
                { "tbName", Shop.Unique("SupPdt") }, { "tbSubName", "short" }, { "tbStoreNo", Convert.ToString(Site.Scalar("SELECT ProductNo FROM Product WHERE ProductID = " + id1)) },
                { "tbWeight", "1" }, { "ddlSubCategory", cid }, { "tbMarketPrice", "30" }, { "tbMemberPrice", "20" }, { "tbStorage", "50" }, { "ftbContent", "desc" } });
            Assert.Contains("商品编号已存在", supplier.Html);
            Assert.DoesNotContain("添加成功", supplier.Html);

            // no platform category chosen: sent back to the first step
            supplier.Get("Supplier/store_product_add2.aspx");
            Assert.Contains("请选择分类", supplier.Html);

            // another supplier neither reprices, resorts, recycles, restores, exports nor deletes them: their own supplier does
            Site other = NewSupplier(admin, out int _);
            foreach (string call in new[] { "UpatePriceAjax&PriceInfo=" + id1 + ",40,25", "UpdateSortAjax&SortInfo=" + id1 + ",7", "DeleteProduct&action=toRecycle&PIDs=" + id1,
                "DeleteProduct&action=reuse&PIDs=" + id1, "DeleteProduct&action=deleteRecycle&PIDs=" + id2 })
            {
                Assert.Equal("0", other.Get("Supplier/product.aspx?type=" + call).Trim());
                Assert.Equal("1", supplier.Get("Supplier/product.aspx?type=" + call).Trim());
            }
            other.Get("Supplier/product.aspx");
            Assert.DoesNotContain(p1, other.Submit("btnOutput", new Dictionary<string, string> { { "chkItem", id1.ToString() } }));
            supplier.Get("Supplier/product.aspx");
            Assert.Contains(p1, supplier.Submit("btnOutput", new Dictionary<string, string> { { "chkItem", id1.ToString() } }));
            other.Get("Supplier/product.aspx");
            Assert.DoesNotContain(p1, other.Submit("btnOutputAll", new Dictionary<string, string>()));
            supplier.Get("Supplier/product.aspx");
            Assert.Contains(p1, supplier.Submit("btnOutputAll", new Dictionary<string, string>()));
            Assert.Contains("删除失败", other.Get("Supplier/ProductList.aspx?action=del&pid=" + id1));
            Assert.Contains("删除成功", supplier.Get("Supplier/ProductList.aspx?action=del&pid=" + id1));
        }

        [Fact]
        public void OrderForSupplierProductShowsInItsOrdersAndStatistics()
        {
            Site admin = Shop.SignIn();
            string name = Shop.Unique("SupPdt");
            Site supplier = SupplierWithProduct(admin, name, out int sid, out int pid);

            Site shopper = Shop.Member(pid);
            string oid = Shop.PlaceOrder(shopper, "5", sid: sid).ToString();
            string orderNo = Convert.ToString(Site.Scalar("SELECT OrderNo FROM Orders WHERE OrderID = " + oid));

            supplier.Get("Supplier/OrderList.aspx");
            Assert.Contains(orderNo, supplier.Html);
            Assert.Contains("共1个订单", supplier.Html);
            supplier.Get("Supplier/OrderDetailView.aspx?OrderID=" + oid);
            Assert.Contains(name, supplier.Html);
            supplier.Submit("btnConfirm", new Dictionary<string, string> { { "confirmRemark", "ok" } });
            Assert.Contains("订单已确认", supplier.Html);

            supplier.Get("Supplier/Store_OrderStatistics.aspx");
            string today = DateTime.Now.ToString("yyyy-MM-dd");
            Assert.Matches(today + " \\| 1 \\| 30\\.00 \\|", supplier.Html); // 20.00 and the shipping's 10.00
            Assert.Contains("合计: 订单数 1 | 订单金额 30.00", supplier.Html);
            supplier.Get("Supplier/ProductStatistics.aspx");
            Assert.Contains(name + " | ", supplier.Html);
            Assert.Matches(" \\| 20\\.00 \\| 30\\.00 \\| 1 \\| 20\\.00 \\| 1 \\| ", supplier.Html); // prices, then sold 1 for 20.00 in 1 order

            // another supplier is not shown the order
            Site other = NewSupplier(admin, out int _);
            other.Get("Supplier/OrderDetailView.aspx?OrderID=" + oid);
            Assert.Contains("订单不存在或订单不属于这个商家", other.Html);
            Assert.DoesNotContain(name, other.Html);
            // nor the product's statistics, which its own supplier is
            Assert.Contains(name, supplier.Get("Supplier/ProductStatisticsDetail.aspx?pid=" + pid));
            Assert.DoesNotContain(name, other.Get("Supplier/ProductStatisticsDetail.aspx?pid=" + pid));
        }

        [Fact]
        public void SupplierDressesShopWithNavBarAndFloorThatItsShopFrontShows()
        {
            Site admin = Shop.SignIn();
            string name = Shop.Unique("SupPdt");
            Site supplier = SupplierWithProduct(admin, name, out int sid, out int pid);
            string gid = Convert.ToString(Site.Scalar("SELECT min(GoodsID) FROM Goods WHERE ProductID = " + pid));

            string nav = Shop.Unique("Nav"), floor = Shop.Unique("Floor");
            supplier.Get("Supplier/NavBarAdd.aspx");
            supplier.Submit("btnSave", new Dictionary<string, string> { { "txtName", nav }, { "txtLink", "http://example.com/" + nav } });
            Assert.Contains("操作成功", supplier.Html);
            supplier.Get("Supplier/NavBarManager.aspx");
            Assert.Contains(nav, supplier.Html);

            supplier.Get("Supplier/FloorAdd.aspx");
            supplier.Submit("btnSave", new Dictionary<string, string> { { "txtFloorName", floor }, { "txtSort", "1" }, { "pids", pid.ToString() }, { "gids", gid }, { "sort", "1" } });
            Assert.Contains("添加成功", supplier.Html);
            supplier.Get("Supplier/FloorList.aspx");
            Assert.Contains(floor, supplier.Html);

            var shopper = new Site();
            shopper.Get("Store/Default.aspx?sid=" + sid);
            Assert.Contains(nav, shopper.Html);
            string front = Shop.Text(shopper.Html);
            Assert.Contains(floor + " " + name + " 20.00", front);

            // mistakes refused with the pages' own messages: nothing is added
            supplier.Get("Supplier/NavBarAdd.aspx");
            supplier.Submit("btnSave", new Dictionary<string, string> { { "txtName", "" }, { "txtLink", "http://example.com/" } });
            Assert.Contains("导航栏名称不能为空", supplier.Html);
            supplier.Get("Supplier/FloorAdd.aspx");
            supplier.Submit("btnSave", new Dictionary<string, string> { { "txtFloorName", "" }, { "txtSort", "2" } });
            Assert.Contains("添加失败：请输入楼层名称", supplier.Html);
            supplier.Get("Supplier/FloorAdd.aspx");
            supplier.Submit("btnSave", new Dictionary<string, string> { { "txtFloorName", Shop.Unique("Floor") }, { "txtSort", "" } });
            Assert.Contains("排序格式错误", supplier.Html);
            Assert.Equal(1, Convert.ToInt32(Site.Scalar("SELECT count(*) FROM NavBar WHERE SupplierID = " + sid)));
            Assert.Equal(1, Convert.ToInt32(Site.Scalar("SELECT count(*) FROM Floor WHERE SupplierID = " + sid)));

            // another supplier's edit of this entry leaves it as it is
            string navId = Convert.ToString(Site.Scalar("SELECT NavBarID FROM NavBar WHERE SupplierID = " + sid));
            Site other = NewSupplier(admin, out int _);
            other.Get("Supplier/NavBarAdd.aspx?NavBarID=" + navId);
            other.Submit("btnSave", new Dictionary<string, string> { { "txtName", "Other" + nav } });
            Assert.Equal(nav, Convert.ToString(Site.Scalar("SELECT NavBarName FROM NavBar WHERE NavBarID = " + navId)));
        }

        [Fact]
        public void SupplierKeepsExpressCompaniesAndPicksItsUsualOne()
        {
            Site admin = Shop.SignIn();
            Site supplier = NewSupplier(admin, out int sid);
            string sf = Shop.Unique("SF"), yt = Shop.Unique("YT");
            foreach (string name in new[] { sf, yt })
            {
                supplier.Get("Supplier/ExpressAdd.aspx?action=add");
                supplier.Submit("btnSubmit", new Dictionary<string, string> { { "txtName", name }, { "txtTel", "95338" }, { "txtQueryUrl", "http://example.com/" + name }, { "txtSort", "1" } });
                Assert.Contains("添加成功", supplier.Html);
            }
            int ytId = Convert.ToInt32(Site.Scalar("SELECT ExpressID FROM Express WHERE ExpressName = @n", new SqlParameter("@n", yt)));
            supplier.Get("Supplier/ExpressAdd.aspx?action=set&eid=" + ytId);
            Assert.Contains("设置最常用的快递公司成功", supplier.Html);
            supplier.Get("Supplier/ExpressList.aspx");
            Assert.Matches(Regex.Escape(yt) + " \\|[^<]*\\| 最常用 \\|", supplier.Html);
            Assert.Contains(sf, supplier.Html);
            Assert.True(supplier.Html.IndexOf(yt) < supplier.Html.IndexOf(sf), "the usual company comes first");

            // another supplier's delete link leaves the company in place
            Site other = NewSupplier(admin, out int _);
            other.Get("Supplier/ExpressAdd.aspx?action=del&eid=" + ytId);
            Assert.Equal(1, Convert.ToInt32(Site.Scalar("SELECT count(*) FROM Express WHERE ExpressID = " + ytId)));

            // a call without an action is sent back to the list
            supplier.Get("Supplier/ExpressAdd.aspx");
            Assert.Contains("参数有误", supplier.Html);
        }

        [Fact]
        public void SupplierAnswersAQuestionThatItsShopFrontShowsUntilHidden()
        {
            Site admin = Shop.SignIn();
            Site supplier = SupplierWithProduct(admin, Shop.Unique("SupPdt"), out int sid, out int pid);
            string member = Shop.Unique("m"), question = Shop.Unique("Ask");
            Shop.Register(member);
            // No storefront page asks a question (ProductAskDB.AddProductAsk has no caller): the row is made as that method makes it.
            object aid = Site.Scalar("INSERT INTO ProductAsk (ProductID,MemberID,Body,AddTime,IP,Reply,ReplyTime,AdminName,YesNum,NotNum,Status,MemberName,IsToMessage,SupplierID,IsHide) " +
                "SELECT @p, MemberID, @b, GETDATE(), '127.0.0.1', '', GETDATE(), '', 0, 0, 0, Name, 0, @s, 0 FROM Member WHERE Name = @n; SELECT @@IDENTITY",
                new SqlParameter("@p", pid), new SqlParameter("@b", question), new SqlParameter("@s", sid), new SqlParameter("@n", member));

            supplier.Get("Supplier/PdtAskList.aspx");
            Assert.Contains(question + " | ", supplier.Html);
            Assert.Contains("未回复", supplier.Html);
            supplier.Get("Supplier/PdtAskDetailView.aspx?aid=" + aid);
            Assert.Contains(question, supplier.Html);
            supplier.Submit("btnSubmit", new Dictionary<string, string> { { "txtReply", "Answer " + question } });
            Assert.Contains("操作成功", supplier.Html);

            var shopper = new Site();
            string front = Shop.Text(shopper.Get("Store/StoreAsk.aspx?sid=" + sid));
            Assert.Contains("问：" + question + " 答：Answer " + question, front);

            // another supplier neither sees, answers nor hides it
            Site other = NewSupplier(admin, out int _);
            Assert.DoesNotContain(question, other.Get("Supplier/PdtAskDetailView.aspx?aid=" + aid));
            other.Submit("btnSubmit", new Dictionary<string, string> { { "txtReply", "Other " + question } });
            Assert.Equal("1", other.Get("Supplier/PdtAskDetailView.aspx?type=UpdateIsHide&aid=" + aid).Trim());
            Assert.Contains("问：" + question + " 答：Answer " + question, Shop.Text(shopper.Get("Store/StoreAsk.aspx?sid=" + sid)));

            Assert.Equal("0", supplier.Get("Supplier/PdtAskDetailView.aspx?type=UpdateIsHide&aid=" + aid).Trim());
            Assert.DoesNotContain(question, shopper.Get("Store/StoreAsk.aspx?sid=" + sid));

            // a question that does not exist
            supplier.Get("Supplier/PdtAskDetailView.aspx?aid=0");
            Assert.Contains("此记录不存在", supplier.Html);
        }

        [Fact]
        public void CompletedOrderRatingIsAnsweredBySupplierAndShownOnItsShopFront()
        {
            Site admin = Shop.SignIn();
            Site supplier = SupplierWithProduct(admin, Shop.Unique("SupPdt"), out int sid, out int pid);
            Site shopper = Shop.Member(pid);
            string oid = Shop.PlaceOrder(shopper, "5", sid: sid).ToString();

            // the supplier confirms and ships; the back office records the receipt and completes it
            supplier.Get("Supplier/OrderDetailView.aspx?OrderID=" + oid);
            supplier.Submit("btnConfirm", new Dictionary<string, string> { { "confirmRemark", "ok" } });
            supplier.Get("Supplier/OrderDetailView.aspx?OrderID=" + oid);
            supplier.Submit("btnSend", new Dictionary<string, string> { { "txtTransNum", "T123" } });
            Assert.Contains("发货成功", supplier.Html);
            Assert.Equal("ok", admin.Get("Manage/OrderModify.aspx?type=1&Action=ConfirmReceived&oid=" + oid).Trim());
            Assert.Equal("ok", admin.Get("Manage/OrderModify.aspx?type=1&Action=OrderComplete&oid=" + oid).Trim());

            string title = Shop.Unique("Good");
            shopper.Get("ShopEval.aspx?orderid=" + oid + "&sid=" + sid);
            shopper.Submit("btnSubmit", new Dictionary<string, string> { { "txtTitle", title }, { "txtContent", "Fast " + title } });
            Assert.Contains("感谢您的评论", shopper.Html);
            int seid = Convert.ToInt32(Site.Scalar("SELECT ShopEvalID FROM ShopEval WHERE Title = @t", new SqlParameter("@t", title)));

            supplier.Get("Supplier/ShopEvalList.aspx");
            Assert.Contains(title + " | ", supplier.Html);
            supplier.Get("Supplier/ShopEvalDetailView.aspx?seid=" + seid);
            supplier.Submit("btnSubmit", new Dictionary<string, string> { { "txtReply", "Thanks " + title } });
            Assert.Contains("回复成功", supplier.Html);

            // another supplier, or a visitor not signed in, neither sees nor answers it
            Site other = NewSupplier(admin, out int _);
            Assert.DoesNotContain(title, other.Get("Supplier/ShopEvalDetailView.aspx?seid=" + seid));
            other.Submit("btnSubmit", new Dictionary<string, string> { { "txtReply", "Other " + title } });
            Assert.Contains("请先登录", new Site().Get("Supplier/ShopEvalDetailView.aspx?seid=" + seid));
            Assert.Equal(1, Convert.ToInt32(Site.Scalar("SELECT count(*) FROM EvalReply WHERE ShopEvalID = " + seid)));

            var visitor = new Site();
            Assert.DoesNotContain(title, visitor.Get("Store/ShopEval.aspx?sid=" + sid)); // shown once the back office passes it
            admin.Get("Manage/ShopEvalDetail.aspx?type=ajax&Action=UpdateEvalStatus&seid=" + seid + "&status=1&Remark=ok");
            string front = Shop.Text(visitor.Get("Store/ShopEval.aspx?sid=" + sid));
            Assert.Contains(title + " Fast " + title + " 商家回复：Thanks " + title, front);
            Assert.Contains("好评 1 (100.00%)", front);
        }
    }
}
