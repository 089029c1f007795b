<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.Cart" %>
<html>
<head><title>Cart</title></head>
<body>
<form id="Form1" method="post" runat="server">
<a href="mycart.aspx">mycart</a>
<% BindFavorite(); %>
<% BindAlsoBuyPdts(10); %>
<asp:DataGrid id="dgShoppingCart" runat="server" />
<asp:DataGrid id="dgGifts" runat="server" />
<asp:ImageButton id="ibtUpdate" runat="server" />
<asp:ImageButton id="ibtNextStep" runat="server" OnClick="ibtNextStep_Click"/>
<asp:Repeater id="rptAlsoBuy" runat="server" >
<ItemTemplate>
<a href='/<%# ShopFolder %>product-<%# Eval("ProductID") %>.<%# config.html %>'><%# Eval("ProductName") %></a> <%# Eval("MemberPrice", "{0:f2}") %><br />
</ItemTemplate>
</asp:Repeater>
<asp:Repeater id="rptFav" runat="server" >
<ItemTemplate>
<a href='/<%# ShopFolder %>product-<%# Eval("ProductID") %>.<%# config.html %>'><%# Eval("ProductName") %></a> <%# Eval("MemberPrice", "{0:f2}") %><br />
</ItemTemplate>
</asp:Repeater>
<%= GetCustomChoice() %>
<%= GetCustomChoice1() %>
<%= GetTotal() %>
<%= GetScore() %>
<%= Total %>
<%= CartID %>
<%= favourable %>
<%= NewTotal %>
<%= couponsCode %>
<%= giftNum %>
<%= pnum %>
<%= usedScore %>
</form>
</body>
</html>
