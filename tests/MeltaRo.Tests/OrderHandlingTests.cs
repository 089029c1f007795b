using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Xunit;

namespace MeltaRo.Tests
{
    /// <summary>Order handling in the back office beyond the plain state steps: a refused change, after-sales refund and repair, complaints, order entry.</summary>
    public class OrderHandlingTests
    {
        /// <summary>A paid, confirmed and shipped order, through Manage/OrderModify.aspx as BackOfficeTests does it.</summary>
        private static int ShippedOrder(Site admin)
        {
            int pid = Shop.AddProduct(admin).Id;
            int oid = Shop.PlaceOrder(Shop.Member(pid), "2");
            admin.Get("Manage/OrderModify.aspx?OrderID=" + oid);
            admin.Submit("btnReceive", new Dictionary<string, string> { { "txtReceiveReceiverName", "Payer" } });
            admin.Submit("btnConfirm", new Dictionary<string, string> { { "confirmRemark", "ok" } });
            admin.Submit("btnSend", new Dictionary<string, string> { { "txtTransNum", "T123" }, { "orderQuantity", "1" } });
            Assert.Equal("已发货", Shop.OrderState(admin, oid));
            return oid;
        }

        [Fact]
        public void ShippedOrderCannotBeCancelled()
        {
            Site admin = Shop.SignIn();
            int oid = ShippedOrder(admin);
            admin.Get("Manage/OrderModify.aspx?OrderID=" + oid);
            admin.Submit("btnCancel", new Dictionary<string, string> { { "cancelRemark", "no" } });
            Assert.Contains("订单状态为已发货，不能取消", admin.Html); // XpProc_Order_Cancel's message
            Assert.Equal("已发货", Shop.OrderState(admin, oid));
        }

        [Fact]
        public void CompletedOrderRefundIsRecordedThroughAfterSalesForm()
        {
            Site admin = Shop.SignIn();
            int oid = ShippedOrder(admin);
            Assert.Equal("ok", admin.Get("Manage/OrderModify.aspx?type=1&Action=ConfirmReceived&oid=" + oid).Trim());
            Assert.Equal("ok", admin.Get("Manage/OrderModify.aspx?type=1&Action=OrderComplete&oid=" + oid).Trim());
            Assert.Equal("交易完成", Shop.OrderState(admin, oid));
            string orderNo = Convert.ToString(Site.Scalar("SELECT OrderNo FROM Orders WHERE OrderID = " + oid));

            // 退款 (type 4) back to a bank account; the page's script fills the hidden orderNo.
            admin.Get("Manage/AppFormAdd.aspx");
            admin.Submit("btnSubmit", new Dictionary<string, string> {
                { "txtOrderNo", orderNo }, { "orderNo", orderNo }, { "rblRepaireType", "4" }, { "rblRefundType", "2" }, { "txtReason", "broken" },
                { "txtBankName", "Bank" }, { "txtBankAccount", "6222000011112222" }, { "txtAccountName", "Buyer" }, { "txtMobile", "13800000000" } });
            Assert.Contains("提交成功", admin.Html);
            string ano = Convert.ToString(Site.Scalar("SELECT Ano FROM AppForm WHERE OrderID = " + oid));
            int aid = Convert.ToInt32(Site.Scalar("SELECT AID FROM AppForm WHERE OrderID = " + oid));
            string query = "?ano=" + Uri.EscapeDataString(ano) + "&aid=" + aid + "&type=4";

            admin.Get("Manage/AppFormModify.aspx" + query);
            admin.Submit("btnConfirm", new Dictionary<string, string> { { "confirm", "1" }, { "txtConfirmRemark", "approved" } });
            Assert.Contains("申请已通过", admin.Html);
            admin.Get("Manage/AppFormModify.aspx" + query);
            admin.Submit("btnRefund", new Dictionary<string, string> { { "txtDeductMoney", "0" }, { "txtRefundRemark", "refund" } });
            Assert.Contains("退款单已提交", admin.Html);

            admin.Get("Manage/AppRefundModify.aspx" + query);
            admin.Submit("btnRefund", new Dictionary<string, string> { { "rblPayMethod", "2" }, { "txtRefundPayerName", "Shop" }, { "txtRefundRemark", "paid back" } });
            Assert.Contains("退款已记录", admin.Html);
            decimal refunded = Convert.ToDecimal(Site.Scalar("SELECT Money FROM ReceivePay WHERE AID = " + aid + " AND IsReceive = 0"));
            Assert.True(refunded > 0);
            Assert.Equal(refunded, Convert.ToDecimal(Site.Scalar("SELECT refundmoney FROM AppForm WHERE AID = " + aid)));
            Assert.True(Convert.ToBoolean(Site.Scalar("SELECT IsRefunded FROM AppForm WHERE AID = " + aid)));
        }

        [Fact]
        public void SaleStatisticsCountTodaysOrders()
        {
            Site admin = Shop.SignIn();
            Func<int> today = () =>
            {
                admin.Get("Manage/SaleState.aspx");
                return int.Parse(System.Text.RegularExpressions.Regex.Match(admin.Html, "id=\"lblOrderCount\">(?:<[^>]*>)*(\\d+)").Groups[1].Value);
            };
            int before = today();
            Shop.PlaceOrder(Shop.Member(Shop.AddProduct(admin).Id), "2");
            Assert.True(today() > before);
        }

        [Fact]
        public void MemberRepairRequestIsHandledInTheBackOfficeToTheEnd()
        {
            Site admin = Shop.SignIn();
            int pid = Shop.AddProduct(admin).Id;
            Site member = Shop.Member(pid);
            int oid = Shop.PlaceOrder(member, "2");
            string orderNo = Convert.ToString(Site.Scalar("SELECT OrderNo FROM Orders WHERE OrderID = " + oid));
            admin.Get("Manage/OrderModify.aspx?OrderID=" + oid);
            admin.Submit("btnReceive", new Dictionary<string, string> { { "txtReceiveReceiverName", "Payer" } });
            admin.Submit("btnConfirm", new Dictionary<string, string> { { "confirmRemark", "ok" } });
            admin.Submit("btnSend", new Dictionary<string, string> { { "txtTransNum", "T123" }, { "orderQuantity", "1" } });

            // the member centre's repair form: the order's goods come from its ajax action, 维修 is the third kind
            string goods = member.Get("MyRepaire.aspx?type=ajax&Action=GetProducts&stype=3&OrderNo=" + orderNo);
            Func<string, string> col = c => Regex.Match(goods, "\"" + c + "\":\"([^\"]*)\"").Groups[1].Value;
            var form = new Dictionary<string, string> {
                { "txtOrderNo", orderNo }, { "orderNo", orderNo }, { "rblRepaireType", "3" }, { "txtReason", "screen broken" }, { "rblRefundType", "1" },
                { "txtReceiverName", "Me" }, { "txtReceiverAddress", "Road 2" }, { "txtMobile", "13900000000" },
                { "gid", col("GoodsID") }, { "pid", col("ProductID") }, { "pno", col("ProductNo") }, { "pname", col("ProductName") }, { "pnum", "1" } };
            member.Get("MyRepaire.aspx");
            member.Submit("btnSubmit", form);
            Assert.Contains("提交成功", member.Html);
            member.Get("MyRepaire.aspx");
            member.Submit("btnSubmit", form);
            Assert.Contains("该订单已有未完成的申请", member.Html); // XpProc_AppForm_Add refuses a second open request
            string ano = Convert.ToString(Site.Scalar("SELECT Ano FROM AppForm WHERE OrderID = " + oid + " AND Type = 3"));
            string query = "?ano=" + ano + "&type=3";

            admin.Get("Manage/AppFormModify.aspx" + query);
            admin.Submit("btnConfirm", new Dictionary<string, string> { { "confirm", "1" }, { "txtConfirmRemark", "send it in" } });
            Assert.Contains("申请已通过", admin.Html);
            member.Get("MyRepairDetail.aspx" + query);
            member.Submit("btnReturn", new Dictionary<string, string> { { "txtReturnShippName", "EMS" }, { "txtReturnShippNo", "E1" }, { "txtReturnShippPrice", "12" } });
            Assert.Contains("退回商品已登记", member.Html);
            admin.Get("Manage/AppFormModify.aspx" + query);
            admin.Submit("btnReturnConfirm", new Dictionary<string, string> { { "status", "1" }, { "txtReturnConfirmRemark", "got it" } });
            Assert.Contains("已确认收到退回商品", admin.Html);
            admin.Get("Manage/AppFormModify.aspx" + query);
            admin.Submit("btnSend", new Dictionary<string, string> { { "txtSendShippName", "EMS" }, { "txtSendShippNo", "E2" }, { "txtSendShippPrice", "0" } });
            Assert.Contains("发货已登记", admin.Html);
            member.Get("MyRepairDetail.aspx" + query);
            member.Submit("btnConfirm", new Dictionary<string, string> { { "txtSendConfirmRemark", "works again" } });
            Assert.Contains("已确认收货", member.Html);
            Assert.Contains(">已完成<", member.Get("MyRepaire.aspx"));
            admin.Get("Manage/AppFormModify.aspx" + query);
            admin.Submit("btnSend", new Dictionary<string, string> { { "txtSendShippName", "EMS" }, { "txtSendShippNo", "E3" }, { "txtSendShippPrice", "0" } });
            Assert.Contains("申请单已完成", admin.Html);
        }

        [Fact]
        public void MemberComplaintIsAnsweredInTheBackOffice()
        {
            Site admin = Shop.SignIn();
            string cat = Shop.Unique("CC"), title = Shop.Unique("Late");
            admin.Get("Manage/ComplaintCat.aspx?Action=Add");
            admin.Submit("btnSave", new Dictionary<string, string> { { "txtName", "" } });
            Assert.Contains("请填写投诉类别名称", admin.Html);
            admin.Get("Manage/ComplaintCat.aspx?Action=Add");
            admin.Submit("btnSave", new Dictionary<string, string> { { "txtName", cat } });
            Assert.Contains("添加成功", admin.Html);
            string catId = Convert.ToString(Site.Scalar("SELECT ComplaintCatID FROM ComplaintCat WHERE CatName = '" + cat + "'"));

            Site member = Shop.Register(Shop.Unique("m"));
            member.Get("MyComplaint.aspx");
            member.Submit("btnSubmit", new Dictionary<string, string> { { "ddlCategory", catId }, { "txtTitle", title }, { "txtBody", "parcel is late" } });
            Assert.Contains("提交成功", member.Html);
            string list = admin.Get("Manage/Complaint.aspx?type=ajax&Action=GetList&Status=0");
            string cid = Regex.Match(list, "\"ComplaintID\":\"(\\d+)\"[^}]*\"Title\":\"" + title + "\"[^}]*\"CatName\":\"" + cat + "\"").Groups[1].Value;
            Assert.NotEqual("", cid);

            admin.Get("Manage/ComplaintDetail.aspx?CID=" + cid);
            Assert.Contains("parcel is late", admin.Html);
            admin.Submit("btnSubmit", new Dictionary<string, string> { { "txtReply", "resent today" }, { "cbxFinish", "on" } });
            Assert.Contains("操作成功", admin.Html);
            Assert.Contains(title, admin.Get("Manage/Complaint.aspx?type=ajax&Action=GetList&Status=1"));
            Assert.Contains("回复：resent today", member.Get("MyComplaint.aspx?CID=" + cid));
        }

        [Fact]
        public void OrderEnteredInBackOfficeIsPrintedPaidAndInvoiced()
        {
            Site admin = Shop.SignIn();
            Shop.Product p = Shop.AddProduct(admin, 20m);
            string name = Shop.Unique("m");
            Shop.Register(name);
            int gid = Convert.ToInt32(Site.Scalar("SELECT GoodsID FROM Goods WHERE ProductID = " + p.Id));
            string cart = Regex.Match(admin.Get("Manage/OrderAdd.aspx"), "name=\"cartID\" value=\"([^\"]+)\"").Groups[1].Value;
            string mid = Regex.Match(admin.Get("Manage/OrderAdd.aspx?type=ajax&Action=GetMemberInfo&query=" + name), "\"MemberID\":\"(\\d+)\"").Groups[1].Value;
            Assert.Contains(p.Name, admin.Get("Manage/OrderAdd.aspx?type=ajax&Action=AddCartItem&qty=2&pid=" + p.Id + "&gid=" + gid + "&mid=" + mid + "&cartID=" + cart));
            string submit = "Manage/OrderAdd.aspx?type=ajax&Action=AjaxSubmit&rbPayType=2&Shipping=1&txtRMobile=13800000000&txtRAddress=Road&cartID=" + cart + "&mid=" + mid;
            Assert.Contains("请填写收货人和地址", admin.Get(submit + "&txtRName="));
            Match made = Regex.Match(admin.Get(submit + "&txtRName=Receiver"), "\"Flag\":\"0\",\"OrderID\":\"(\\d+)\",\"OrderNo\":\"(\\d+)\",\"TotalPrice\":\"([0-9.]+)\"");
            Assert.True(made.Success, admin.Html);
            string oid = made.Groups[1].Value, orderNo = made.Groups[2].Value;
            Assert.Equal(name, Convert.ToString(Site.Scalar("SELECT m.Name FROM Orders o JOIN Member m ON m.MemberID = o.MemberID WHERE o.OrderID = " + oid)));

            string print = Shop.Text(admin.Get("Manage/OrderPrint.aspx?OrderID=" + oid));
            Assert.Contains(orderNo, print);
            Assert.Contains(p.Name + " 2 20.00 40.00", print);

            Assert.Equal("1", admin.Post("Manage/Receipt.aspx?Action=AddReceivePay", new Dictionary<string, string> {
                { "orderno", orderNo }, { "txtPayerName", "Buyer" }, { "txtReceivePrice", made.Groups[3].Value }, { "paytmethod", "1" } }).Trim());
            Assert.Equal("已付款", Shop.OrderState(admin, int.Parse(oid)));
            Assert.Contains(orderNo, admin.Get("Manage/PaymentInvoice.aspx?type=ajax&Action=GetList&SearchType=1"));
            admin.Post("Manage/Receipt.aspx?Action=AddShippingInvoice", new Dictionary<string, string> {
                { "orderid", oid }, { "membername", name }, { "txtShippingPrice", "10" }, { "ddlShippingName", "1" }, { "txtCompanyName", "EMS" }, { "txtShippingNo", "S1" },
                { "txtReceiverName", "Receiver" }, { "txtAdress", "Road" }, { "txtPostalCode", "100000" }, { "txtTel", "1" }, { "txtEmail", "" }, { "txtShippingRemark", "" }, { "IsReturn", "0" } });
            Assert.Contains(orderNo, admin.Get("Manage/ShipInvoice.aspx?type=ajax&Action=GetList&SearchType=0"));
        }

        [Fact]
        public void CancelledOrderReturnsItsStockAndCompletedOrderGivesItsScore()
        {
            Site admin = Shop.SignIn();
            Shop.Product p = Shop.AddProduct(admin, 15m, 10, false);
            string catNo = Convert.ToString(Site.Scalar("SELECT CategoryNo FROM Category WHERE CategoryID = " + p.CategoryId));
            string name = Shop.Unique("Pdt");
            admin.Get("Manage/ProductAdd_Step2.aspx?catid=" + catNo);
            admin.Submit("btnSave", new Dictionary<string, string> {
                { "txtName", name }, { "txtProductNo", Shop.Unique("PN") }, { "ddlBrand", "0" }, { "txtUnit", "件" }, { "txtWeight", "1" },
                { "txtMarketPrice", "35" }, { "txtMemberPrice", "15" }, { "txtStorage", "10" }, { "txtScoreRate", "1" }, { "txtScore", "5" },
                { "txtUseScore", "0" }, { "txtMin", "1" }, { "txtMininum", "0" }, { "cbxForSale", "on" }, { "ftbContent", "desc" } });
            int pid = Convert.ToInt32(Site.Scalar("SELECT ProductID FROM Product WHERE ProductName = '" + name + "'"));
            Shop.Audit(admin, pid);
            Func<int> stock = () => Convert.ToInt32(Site.Scalar("SELECT Storage FROM Goods WHERE ProductID = " + pid));

            int cancelled = Shop.PlaceOrder(Shop.Member(pid), "2");
            Assert.Equal(9, stock());
            admin.Get("Manage/OrderModify.aspx?OrderID=" + cancelled);
            admin.Submit("btnCancel", new Dictionary<string, string> { { "cancelRemark", "out of date" } });
            Assert.Contains("订单已取消", admin.Html);
            Assert.Equal(10, stock());

            int oid = Shop.PlaceOrder(Shop.Member(pid), "2");
            string member = "SELECT Score FROM Member WHERE MemberID = (SELECT MemberID FROM Orders WHERE OrderID = " + oid + ")";
            admin.Get("Manage/OrderModify.aspx?OrderID=" + oid);
            admin.Submit("btnReceive", new Dictionary<string, string> { { "txtReceiveReceiverName", "Payer" } });
            admin.Submit("btnConfirm", new Dictionary<string, string> { { "confirmRemark", "ok" } });
            admin.Submit("btnSend", new Dictionary<string, string> { { "txtTransNum", "T9" }, { "orderQuantity", "1" } });
            Assert.Equal("ok", admin.Get("Manage/OrderModify.aspx?type=1&Action=ConfirmReceived&oid=" + oid).Trim());
            int before = Convert.ToInt32(Site.Scalar(member));
            Assert.Equal("ok", admin.Get("Manage/OrderModify.aspx?type=1&Action=OrderComplete&oid=" + oid).Trim());
            Assert.Equal(before + 5, Convert.ToInt32(Site.Scalar(member)));
            Assert.Equal(9, stock());
        }

        [Fact]
        public void AchievementsCountTheOrdersOfAnAgentsMembers()
        {
            Site admin = Shop.SignIn();
            string agent = Shop.Unique("ag");
            Shop.Register(agent);
            admin.Get("Manage/Agent.aspx?Action=Add");
            admin.Submit("btnSave", new Dictionary<string, string> { { "txtMemberName", agent }, { "txtAgentName", "Agent" }, { "rblStatus", "1" } });
            Assert.Contains("添加成功", admin.Html);
            string agentMember = Convert.ToString(Site.Scalar("SELECT MemberID FROM Agent WHERE MemberName = '" + agent + "'"));
            Func<string, string> figure = id => Regex.Match(admin.Html, "id=\"" + id + "\">([^<]*)<").Groups[1].Value;
            admin.Get("Manage/Achievements.aspx?MemberID=" + agentMember);
            Assert.Equal("0", figure("orderSum"));

            // a member registered through the agent's link (cmd) buys; the order counts, its money once completed
            int pid = Shop.AddProduct(admin).Id;
            var buyer = new Site();
            buyer.Get("product-" + pid + ".html");
            buyer.Get(System.Net.WebUtility.HtmlDecode(Regex.Match(buyer.Html, "mycart\\.aspx\\?pid=" + pid + "&amp;gid=\\d+&amp;qty=1").Value));
            string name = Shop.Unique("m");
            Shop.Register(name, "MemberRegister.aspx?name=" + name + "&cmd=" + agent, buyer);
            int oid = Shop.PlaceOrder(buyer, "2");
            admin.Get("Manage/Achievements.aspx?MemberID=" + agentMember);
            Assert.Equal("1", figure("orderSum"));
            Assert.Equal("0", figure("money"));
            admin.Get("Manage/OrderModify.aspx?OrderID=" + oid);
            admin.Submit("btnReceive", new Dictionary<string, string> { { "txtReceiveReceiverName", "Payer" } });
            admin.Submit("btnConfirm", new Dictionary<string, string> { { "confirmRemark", "ok" } });
            admin.Submit("btnSend", new Dictionary<string, string> { { "txtTransNum", "T7" }, { "orderQuantity", "1" } });
            admin.Get("Manage/OrderModify.aspx?type=1&Action=ConfirmReceived&oid=" + oid);
            Assert.Equal("ok", admin.Get("Manage/OrderModify.aspx?type=1&Action=OrderComplete&oid=" + oid).Trim());
            admin.Get("Manage/Achievements.aspx?MemberID=" + agentMember);
            Assert.Equal("25.00", figure("money"));
            Assert.Equal("1", figure("memberSum"));
            admin.Get("Manage/Achievements.aspx?MemberID=" + agentMember + "&DateFrom=someday&DateTo=later");
            Assert.Contains("日期格式输入有误", admin.Html);
        }
    }
}
