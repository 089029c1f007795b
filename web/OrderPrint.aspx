<%@ Page Language="C#" AutoEventWireup="false" Inherits="MeltaRo.WebUI.OrderPrint_aspx" %>
<html>
<head><title>OrderPrint_aspx</title></head>
<body>
<form id="form1" method="post" runat="server">
<table>
<asp:Repeater id="rptOrderItems" runat="server" >
<ItemTemplate>
<tr><td><%# Eval("ProductNo") %></td><td><%# Eval("ProductName") %> <%# Eval("ProductSpecs") %><%# GetItemNames(Eval("OrderProductID").ToString()) %></td><td><%# Eval("UnitPrice", "{0:f2}") %></td><td><%# Eval("Quantity") %></td><td><%# Eval("SubPrice", "{0:f2}") %></td><td><%# GetIsDiscount(Eval("IsDiscount").ToString()) %></td></tr>
</ItemTemplate>
</asp:Repeater>
</table>
<%= GetMemberName(order.MemberID) %>
<%= GetShippingName(order.ShippingType) %>
<%= GetPaymentName(order.PaymentType) %>
<%= GetPay() %>
<%= orderStatus %>
</form>
</body>
</html>
