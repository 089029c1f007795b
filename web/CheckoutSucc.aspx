<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.CheckoutSucc" %>
<%@ Register TagPrefix="uc1" TagName="Header" Src="Modules/Header.ascx" %>
<html>
<head><title>CheckoutSucc</title></head>
<body>
<form id="Form1" method="post" runat="server">
<uc1:Header id="Header1" runat="server" />
<a href="OrderDetail.aspx?OrderID=<%= MeltaRo.Common.Utils.ReqIntParams("OrderID", -1) %>">OrderDetail</a> <a href="MemberCenter.aspx">MemberCenter</a>
<asp:Literal id="ltrPayment" runat="server" />
<asp:Repeater id="rptOrderItems" runat="server" >
<ItemTemplate>
</ItemTemplate>
</asp:Repeater>
<asp:Label id="lbHidden" runat="server" />
<%= OrderNo %>
<%= PayType %>
<%= PayTypeName %>
<%= TotalPrice %>
<%= PayedMoney %>
<%= NeedPayMoney %>
<% if (dtOrder != null) { %><table><% foreach (System.Data.DataRow r in dtOrder.Rows) { %><tr><% foreach (object v in r.ItemArray) { %><td><%= v %></td><% } %></tr><% } %></table><% } %>
<% if (PayType == 1 && NeedPayMoney > 0) { %><a href="Pay.aspx?OrderID=<%= MeltaRo.Common.Utils.ReqIntParams("OrderID", -1) %>" class="pay_now">立即支付</a><% } %>
<% if (dtPayment != null) { %><ul><% foreach (System.Data.DataRow r in dtPayment.Rows) { %><li><%= Server.HtmlEncode(Convert.ToString(r["Name"])) %></li><% } %></ul><% } %>
<% if (dtZtd != null) { %><table><% foreach (System.Data.DataRow r in dtZtd.Rows) { %><tr><% foreach (object v in r.ItemArray) { %><td><%= v %></td><% } %></tr><% } %></table><% } %>
</form>
</body>
</html>
