<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.ComCart" %>
<html>
<head><title>ComCart</title></head>
<body>
<form id="form1" method="post" runat="server">
<asp:Repeater id="rptShoppingCart" runat="server" >
<ItemTemplate>
<a href='/<%# ShopFolder %>product-<%# Eval("ProductID") %>.<%# config.html %>'><%# Eval("ProductName") %></a> <%# Eval("ProductSpecs") %> <%# Eval("UnitPrice", "{0:f2}") %> x <%# Eval("Quantity") %><br />
</ItemTemplate>
</asp:Repeater>
<asp:Repeater id="rptGift" runat="server" >
<ItemTemplate>
<%# Eval("ProductName") %> x <%# Eval("Quantity") %> <%# Eval("GiftScore") %><br />
</ItemTemplate>
</asp:Repeater>
<%= pnum %>
<%= giftNum %>
</form>
</body>
</html>
