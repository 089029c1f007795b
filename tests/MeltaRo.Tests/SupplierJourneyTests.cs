using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Xunit;

namespace MeltaRo.Tests
{
    /// <summary>A new supplier's walk through its centre and its shop front.</summary>
    public class SupplierJourneyTests
    {
        private static Site NewSupplier(Site admin, out int sid)
        {
            string name = Shop.Unique("sup");
            admin.Get("Manage/Supplier.aspx");
            admin.Submit("btnSave", new Dictionary<string, string> {
                { "txtName", name }, { "txtPassword", "sup123" }, { "txtPassword2", "sup123" }, { "txtRate", "0" },
                { "ftbContent", "Shop of " + name }, { "txtPhone", "010-1" }, { "txtContacter", "Contact" } });
            sid = Convert.ToInt32(Site.Scalar("SELECT SupplierID FROM Supplier WHERE SupplierName = @n", new SqlParameter("@n", name)));
            var site = new Site();
            site.Get("image.aspx?type=1");
            string code = site.Cookie("LoginCode");
            site.Get("SupplierLogin.aspx");
            site.Submit("btnLogin", new Dictionary<string, string> { { "txtName", name }, { "txtPass", "sup123" }, { "logincode", code } });
            return site;
        }

        private static string AddStoreCategory(Site supplier, int sid, string name, string parent = null)
        {
            supplier.Get("Supplier/Store_Category_Add.aspx" + (parent == null ? "" : "?pid=" + parent));
            supplier.Submit("btnSubmit", new Dictionary<string, string> { { "txtName", name }, { "txtSort", "1" }, { "radDisplay", "0" } });
            return Convert.ToString(Site.Scalar("SELECT cid FROM SubCategory WHERE cname = @n AND sid = " + sid, new SqlParameter("@n", name)));
        }

        private static string AddStoreProduct(Site admin, Site supplier, string catNo, string storeCid)
        {
            string name = Shop.Unique("SupPdt");
            supplier.Get("Supplier/store_product_add2.aspx?catid=" + catNo);
            supplier.Submit("btnSave", new Dictionary<string, string> {
                { "tbName", name }, { "tbSubName", "short" }, { "tbStoreNo", Shop.Unique("SP") }, { "tbWeight", "1" }, { "ddlSubCategory", storeCid },
                { "tbMarketPrice", "30" }, { "tbMemberPrice", "20" }, { "tbStorage", "50" }, { "ftbContent", "desc" } });
            Assert.Contains("添加成功", supplier.Html);
            Shop.Audit(admin, Convert.ToInt32(Site.Scalar("SELECT ProductID FROM Product WHERE ProductName = @n", new SqlParameter("@n", name))));
            return name;
        }

        [Fact]
        public void StoreCategoryListsShowOnlyTheirOwnProducts()
        {
            Site admin = Shop.SignIn();
            Shop.Product platform = Shop.AddProduct(admin);
            string catNo = Convert.ToString(Site.Scalar("SELECT CategoryNo FROM Category WHERE CategoryID = " + platform.CategoryId));
            Site supplier = NewSupplier(admin, out int sid);
            string a = AddStoreCategory(supplier, sid, Shop.Unique("CatA")), b = AddStoreCategory(supplier, sid, Shop.Unique("CatB"));
            string sub = AddStoreCategory(supplier, sid, Shop.Unique("SubA"), a);
            string inA = AddStoreProduct(admin, supplier, catNo, a), inB = AddStoreProduct(admin, supplier, catNo, b), inSub = AddStoreProduct(admin, supplier, catNo, sub);

            // the shop front's list of a category holds its products and those of the categories under it
            var visitor = new Site();
            string list = visitor.Get("Store/Default.aspx?sid=" + sid + "&act=list&cid=" + a);
            Assert.Contains(inA, list);
            Assert.Contains(inSub, list);
            Assert.DoesNotContain(inB, list);
            list = visitor.Get("Store/Default.aspx?sid=" + sid + "&act=list&cid=" + sub);
            Assert.Contains(inSub, list);
            Assert.DoesNotContain(inA, list);

            // and so does the supplier's own product list filtered by it
            list = supplier.Get("Supplier/ProductList.aspx?cid=" + b);
            Assert.Contains(inB, list);
            Assert.DoesNotContain(inA, list);
        }

        [Fact]
        public void NewSupplierFindsHowToAddExpressCompaniesAndFloors()
        {
            Site supplier = NewSupplier(Shop.SignIn(), out int _);
            supplier.Get("Supplier/ExpressList.aspx");
            Assert.Contains("href=\"ExpressAdd.aspx?action=add\"", supplier.Html);
            supplier.Get("Supplier/FloorList.aspx");
            Assert.Contains("href=\"FloorAdd.aspx\"", supplier.Html);
        }
    }
}
