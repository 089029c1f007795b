<%@ Page Language="C#" AutoEventWireup="false" Inherits="MeltaRo.WebUI.OrderPrint_aspx" %>
<html>
<head><title>OrderPrint_aspx</title></head>
<body>
<form id="form1" method="post" runat="server">
<asp:Repeater id="rptOrderItems" runat="server" >
<ItemTemplate>
</ItemTemplate>
</asp:Repeater>
<%= GetMemberName(10) %>
<%= GetShippingName(10) %>
<%= GetPaymentName(10) %>
<%= GetPay() %>
<%= orderStatus %>
</form>
</body>
</html>
