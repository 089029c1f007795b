<%@ Page Language="C#" AutoEventWireup="false" Inherits="MeltaRo.WebUI.ShoppingCart" %>
<html>
<head><title>ShoppingCart</title></head>
<body>
<form id="form1" method="post" runat="server">
<a href="mycart.aspx">mycart</a>
<asp:DataList id="dlShoppingCart" runat="server" DataKeyField="RecordID">
<ItemTemplate>
<a href='product-<%# Eval("ProductID") %>.<%# config.html %>'><%# Eval("ProductName") %></a> <%# Eval("GoodsNo") %> <%# Eval("DisMemberPrice", "{0:f2}") %>
<asp:TextBox id="txtQ" runat="server" Text='<%# Eval("Quantity") %>' />
<a href='Actions.aspx?action=DeleteCartItem&GID=<%# Eval("GoodsID") %>&ptype=1'><%# GetResourceString("Delete") %></a>
</ItemTemplate>
</asp:DataList>
<asp:ImageButton id="ibtUpdate" runat="server" AlternateText="Update" />
<asp:ImageButton id="ibtNextStep" runat="server" AlternateText="Checkout" />
<%= GetTotal() %>
<%= GetScore() %>
<%= Total %>
</form>
</body>
</html>
