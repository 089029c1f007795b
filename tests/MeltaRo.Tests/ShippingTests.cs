using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Text.RegularExpressions;
using Xunit;

namespace MeltaRo.Tests
{
    /// <summary>Shipping areas, their fees and free-shipping rule, and pick-up points, from the back office to the member's order.</summary>
    public class ShippingTests
    {
        [Fact]
        public void AreasAreAddedEditedDeletedAndOfferedToMembers()
        {
            Site admin = Shop.SignIn();
            string top = Shop.Unique("Top"), sub = Shop.Unique("Sub");
            int topId = AddArea(admin, top, 0);
            int subId = AddArea(admin, sub, topId);
            Assert.Equal(Site.Scalar("SELECT CAST(ShippingAreaNo AS varchar(30)) FROM ShippingArea WHERE ShippingAreaID = " + topId).ToString(),
                Site.Scalar("SELECT ParentNo FROM ShippingArea WHERE ShippingAreaID = " + subId).ToString());
            admin.Get("Manage/ShippingArea.aspx?Action=Manage");
            Assert.Contains(top, admin.Html);
            admin.Get("Manage/ShippingArea.aspx?Action=GetSubAreas&ParentID=" + topId + "&Depth=2");
            Assert.Contains("├" + sub, admin.Html);

            admin.Get("Manage/ShippingArea.aspx?Action=Add");
            admin.Submit("btnSave", new Dictionary<string, string> { { "txtName", "" }, { "txtCode", "X" }, { "ddlArea", "0" }, { "txtDescription", "no name" } });
            Assert.Contains("地区名称必须填写", admin.Html);
            Assert.Equal(0, Convert.ToInt32(Site.Scalar("SELECT COUNT(*) FROM ShippingArea WHERE Description = 'no name'")));

            string renamed = Shop.Unique("Sub");
            admin.Get("Manage/ShippingArea.aspx?Action=UpdateShippingArea&ShippingAreaID=" + subId + "&txtName=" + renamed + "&txtCode=S2&ddlArea=" + topId
                + "&txtDescription=d2&shippingIDs=&isHdfks=&costs=");
            Assert.Equal("1", admin.Html.Trim());
            admin.Get("Manage/ShippingArea.aspx?Action=UpdateShippingArea&ShippingAreaID=" + subId + "&txtName=" + renamed + "&txtCode=S2&ddlArea=" + subId
                + "&txtDescription=d2&shippingIDs=&isHdfks=&costs=");
            Assert.Contains("不能作为自己的子地区", admin.Html);
            admin.Get("Manage/ShippingArea.aspx?Action=GetShippingAreaInfo&ShippingAreaID=" + subId);
            Assert.Equal(renamed + "^S2^d2^" + topId, admin.Html.Trim());

            Site member = Shop.Register(Shop.Unique("a"));
            member.Get("MemberRegister.aspx");
            Assert.Contains("<option value=\"" + topId + "\">" + top + "</option>", member.Html);
            member.Get("MyAddresses.aspx");
            Assert.Contains("<option value=\"" + topId + "\">" + top + "</option>", member.Html);
            member.Submit("btnSubmit", new Dictionary<string, string> {
                { "txtRName", "Receiver" }, { "ddlTopAreas", topId.ToString() }, { "ddlSubAreas", subId.ToString() }, { "ddlThirdAreas", "0" },
                { "txtRAddress", "Road 7" }, { "txtRPostalcode", "100000" }, { "txtRPhone", "010-1" }, { "txtRMobile", "13800000000" }, { "txtREmail", "r@example.com" } });
            member.Get("MyAddresses.aspx");
            Assert.Contains(top + "," + renamed + ",,Road 7", member.Html);
            member.Get("get_all_regions.aspx");
            Assert.Contains("[\"" + top + "\",\"" + topId + "\",", member.Html);
            Assert.Contains("[\"" + topId + "\",[\"" + renamed + "\",\"" + subId + "\",", member.Html);

            string gone = Shop.Unique("Top");
            int goneId = AddArea(admin, gone, 0);
            AddArea(admin, Shop.Unique("Sub"), goneId);
            admin.Get("Manage/ShippingArea.aspx?Action=DeleteShippingArea&ShippingAreaID=" + goneId);
            Assert.Equal("2", admin.Html.Trim());
            admin.Get("Manage/ShippingArea.aspx?Action=DeleteShippingArea&ShippingAreaID=" + AddArea(admin, Shop.Unique("Sub"), topId));
            Assert.Equal(1, Convert.ToInt32(Site.Scalar("SELECT HaveChild FROM ShippingArea WHERE ShippingAreaID = " + topId)));
            member.Get("MemberRegister.aspx");
            Assert.DoesNotContain(gone, member.Html);
            Assert.Contains(top, member.Html);
        }

        [Fact]
        public void OrderTotalHoldsTheAreasShippingFeeAndCashOnDeliveryFee()
        {
            Site admin = Shop.SignIn();
            int topId = AddArea(admin, Shop.Unique("Top"), 0);
            int subId = AddArea(admin, Shop.Unique("Sub"), topId, "1", "1", "3");
            SetFormulas(admin, topId, "8", "5+w*2");
            var p = Shop.AddProduct(admin, 30m);

            admin.Get("Manage/ShippingPrice.aspx?ShippingAreaID=" + topId + "&ShippingID=1");
            var fields = Formulas(admin);
            admin.Submit("btnSave", new Dictionary<string, string> { { fields[0], "8;1" } });
            Assert.Contains("不符合要求，此记录没有更新", admin.Html);
            Assert.Equal("8", Site.Scalar("SELECT ShippingExpression FROM ShippingPrice WHERE ShippingAreaID = " + topId + " AND ShippingID = 1").ToString());

            Site member = Shop.Register(Shop.Unique("f"));
            member.Get("mycart.aspx?pid=" + p.Id + "&gid=" + Goods(p.Id) + "&qty=2");
            Assert.Equal("9.00", ShippingPrice(member, subId, 60m, 2m));
            Assert.Equal("8.00", ShippingPrice(member, topId, 60m, 2m));

            member.Get("Checkout.aspx?sid=0");
            string bank = Regex.Match(member.Html, "name=\"rbPayType\" value=\"(\\d+)\" />银行汇款").Groups[1].Value;
            string cod = Regex.Match(member.Html, "name=\"rbPayType\" value=\"(\\d+)\" />货到付款").Groups[1].Value;
            int orderId = Checkout(member, bank, topId, subId);
            Assert.Equal(69m, Total(orderId));
            Assert.Equal(9m, Convert.ToDecimal(Site.Scalar("SELECT ShipPrice FROM Orders WHERE OrderID = " + orderId)));
            member.Get("OrderDetail.aspx?OrderID=" + orderId);
            Assert.Contains("69.00", member.Html);

            member.Get("mycart.aspx?pid=" + p.Id + "&gid=" + Goods(p.Id) + "&qty=2");
            Assert.Equal(72m, Total(Checkout(member, cod, topId, subId)));
        }

        [Fact]
        public void FreeShippingByAreaLeavesTheFeeOutFromItsLeastOrderUp()
        {
            Site admin = Shop.SignIn();
            int topId = AddArea(admin, Shop.Unique("Top"), 0);
            int subId = AddArea(admin, Shop.Unique("Sub"), topId);
            SetFormulas(admin, topId, "12", "10");
            var p = Shop.AddProduct(admin, 30m);
            try
            {
                admin.Get("Manage/ShippingFree.aspx");
                admin.PostBack(new Dictionary<string, string> { { "__EVENTTARGET", "rbtnDivision" }, { "FreeType", "rbtnDivision" }, { "ddlArea", topId.ToString() } });
                var least = new Dictionary<string, string>();
                foreach (var f in Site.FormFields(admin.Html))
                    if (f.Key.EndsWith("txtDivision")) least[f.Key] = least.Count == 0 ? "100" : "50";
                Assert.Equal(2, least.Count);
                admin.Submit("btnSave", least);
                Assert.Equal(50m, Convert.ToDecimal(Site.Scalar("SELECT Least FROM ShippingArea WHERE ShippingAreaID = " + subId)));

                Site member = Shop.Register(Shop.Unique("g"));
                member.Get("mycart.aspx?pid=" + p.Id + "&gid=" + Goods(p.Id) + "&qty=1");
                Assert.Equal("10.00", ShippingPrice(member, subId, 30m, 1m));
                member.Get("Checkout.aspx?sid=0");
                string bank = Regex.Match(member.Html, "name=\"rbPayType\" value=\"(\\d+)\" />银行汇款").Groups[1].Value;
                Assert.Equal(40m, Total(Checkout(member, bank, topId, subId)));

                member.Get("mycart.aspx?pid=" + p.Id + "&gid=" + Goods(p.Id) + "&qty=2");
                Assert.Equal("0.00", ShippingPrice(member, subId, 60m, 2m));
                Assert.Equal("12.00", ShippingPrice(member, topId, 60m, 2m));
                int free = Checkout(member, bank, topId, subId);
                Assert.Equal(60m, Total(free));
                Assert.Equal(1, Convert.ToInt32(Site.Scalar("SELECT IsShippingFree FROM Orders WHERE OrderID = " + free)));
            }
            finally
            {
                admin.Get("Manage/ShippingFree.aspx");
                admin.PostBack(new Dictionary<string, string> { { "FreeType", "rbtnNotFree" }, { "ddlArea", topId.ToString() }, { "btnSave", "保存" } });
            }
            Assert.Equal(0, Convert.ToInt32(Site.Scalar("SELECT FreeType FROM ShippingFree WHERE ShippingFreeID = 1")));
        }

        [Fact]
        public void PickUpPointIsOfferedAtCheckoutForItsAreaOnly()
        {
            Site admin = Shop.SignIn();
            int topId = AddArea(admin, Shop.Unique("Top"), 0);
            int subId = AddArea(admin, Shop.Unique("Sub"), topId);
            int otherId = AddArea(admin, Shop.Unique("Sub"), topId);
            string ztd = Shop.Unique("Ztd");
            admin.Get("Manage/Ztd.aspx");
            admin.Post("Manage/Ztd.aspx?type=ajax&Action=Add", new Dictionary<string, string> {
                { "txtNo", Shop.Unique("Z") }, { "txtName", ztd }, { "txtAddr", "Pick-up Road 3" }, { "ftbRemark", "9-18" },
                { "AreaID", subId.ToString() }, { "parentAreaIDs", topId + "," + subId } });
            Assert.Equal("1", admin.Html.Trim());
            admin.Get("Manage/Ztd.aspx?type=ajax&Action=GetSubArea&AreaID=" + topId);
            Assert.Contains("value='" + subId + "' child='false' ztd='1'", admin.Html);

            Site member = Shop.Register(Shop.Unique("z"));
            member.Get("Checkout.aspx?type=ajax&Action=GetZtds&AreaID=" + subId);
            Assert.Contains(ztd, member.Html);
            Assert.Contains("Pick-up Road 3", member.Html);
            member.Get("Checkout.aspx?type=ajax&Action=GetZtds&AreaID=" + topId);
            Assert.Contains(ztd, member.Html);
            member.Get("Checkout.aspx?type=ajax&Action=GetZtds&AreaID=" + otherId);
            Assert.DoesNotContain(ztd, member.Html);
        }

        /// <summary>
        /// Adds an area through Manage/ShippingArea.aspx?Action=Add (under parentId, 0 = top); with shipping methods as the
        /// page's script fills its lists when they are ticked, else with the lists as the page holds them.
        /// </summary>
        private static int AddArea(Site admin, string name, int parentId, string shippingIDs = null, string isHdfks = null, string costs = null)
        {
            admin.Get("Manage/ShippingArea.aspx?Action=Add");
            var form = new Dictionary<string, string> {
                { "txtName", name }, { "txtCode", "C1" }, { "ddlArea", parentId.ToString() }, { "txtDescription", "area " + name } };
            if (shippingIDs != null) { form["shippingIDs"] = shippingIDs; form["isHdfks"] = isHdfks; form["costs"] = costs; }
            admin.Submit("btnSave", form);
            Assert.Contains("成功保存配送地区", admin.Html);
            return Convert.ToInt32(Site.Scalar("SELECT ShippingAreaID FROM ShippingArea WHERE Name = @n", new SqlParameter("@n", name)));
        }

        /// <summary>Sets the formulas of shipping 1 for a top area and its one sub area (Manage/ShippingPrice.aspx).</summary>
        private static void SetFormulas(Site admin, int topId, string top, string sub)
        {
            admin.Get("Manage/ShippingPrice.aspx");
            admin.Submit("btnSet", new Dictionary<string, string> { { "ddlArea", topId.ToString() }, { "ddlShipping", "1" } });
            var fields = Formulas(admin);
            Assert.Equal(2, fields.Count);
            admin.Submit("btnSave", new Dictionary<string, string> { { fields[0], top }, { fields[1], sub } });
            Assert.Equal(top, Site.Scalar("SELECT ShippingExpression FROM ShippingPrice WHERE ShippingAreaID = " + topId + " AND ShippingID = 1").ToString());
        }

        private static List<string> Formulas(Site admin)
        {
            var names = new List<string>();
            foreach (Match m in Regex.Matches(admin.Html, "name=\"(dgShippingPrice\\$[^\"]*txtExpression)\"")) names.Add(m.Groups[1].Value);
            return names;
        }

        /// <summary>The fee of shipping 1 to the area that the checkout page's shipping list gives (its GetShipps request).</summary>
        private static string ShippingPrice(Site member, int areaId, decimal price, decimal weight)
        {
            member.Get("Checkout.aspx?type=ajax&Action=GetShipps&sid=0&aid=" + areaId + "&AreaIDForPrice=" + areaId + "&p=" + price + "&w=" + weight);
            return Regex.Match(member.Html, "\"ShippingID\":\"1\",\"Name\":\"[^\"]*\",\"Price\":\"([^\"]*)\"").Groups[1].Value;
        }

        /// <summary>Checks the cart out by shipping 1 to the area; returns the order's id.</summary>
        private static int Checkout(Site member, string payment, int topId, int subId)
        {
            member.Get("Checkout.aspx?sid=0");
            member.Submit("btnSave", new Dictionary<string, string> {
                { "Shipping", "1" }, { "rbPayType", payment }, { "ddlTopAreas", topId.ToString() }, { "ddlSubAreas", subId.ToString() }, { "ddlThirdAreas", "0" },
                { "txtRName", "Receiver" }, { "txtRMobile", "13800000000" }, { "txtRPhone", "010-1234567" }, { "txtRAddress", "Road 1" },
                { "txtREmail", "r@example.com" }, { "txtRPostalcode", "100000" } });
            Match m = Regex.Match(member.Html, "CheckoutSucc.aspx\\?OrderID=(\\d+)");
            Assert.True(m.Success, member.Html);
            return int.Parse(m.Groups[1].Value);
        }

        private static decimal Total(int orderId)
        {
            return Convert.ToDecimal(Site.Scalar("SELECT TotalPrice FROM Orders WHERE OrderID = " + orderId));
        }

        private static string Goods(int productId)
        {
            return Site.Scalar("SELECT GoodsID FROM Goods WHERE ProductID = @p", new SqlParameter("@p", productId)).ToString();
        }
    }
}
