<%@ Page Language="C#" AutoEventWireup="false" Inherits="MeltaRo.WebUI.ShoppingCart" %>
<html>
<head><title>ShoppingCart</title></head>
<body>
<form id="form1" method="post" runat="server">
<asp:DataList id="dlShoppingCart" runat="server" DataKeyField="RecordID">
<ItemTemplate>
<%# Eval("ProductName") %> <%# Eval("Price") %>
<asp:TextBox id="txtQ" runat="server" Text='<%# Eval("Quantity") %>' />
</ItemTemplate>
</asp:DataList>
<asp:ImageButton id="ibtUpdate" runat="server" />
<asp:ImageButton id="ibtNextStep" runat="server" />
<%= GetTotal() %>
<%= GetScore() %>
<%= Total %>
</form>
</body>
</html>
