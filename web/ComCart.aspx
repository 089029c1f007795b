<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.ComCart" %>
<html>
<head><title>ComCart</title></head>
<body>
<form id="form1" method="post" runat="server">
<asp:Repeater id="rptShoppingCart" runat="server" >
<ItemTemplate>
</ItemTemplate>
</asp:Repeater>
<asp:Repeater id="rptGift" runat="server" >
<ItemTemplate>
</ItemTemplate>
</asp:Repeater>
<%= pnum %>
<%= giftNum %>
</form>
</body>
</html>
