<%@ Page Language="C#" AutoEventWireup="false" Inherits="MeltaRo.WebUI.Admin.Shipping" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>Shipping</title></head>
<body>
<form id="Form1" runat="server">
<asp:Label ID="lblAction" runat="server" />
<asp:DataGrid ID="dgShipping" runat="server" AutoGenerateColumns="false" DataKeyField="ShippingID">
<Columns><asp:BoundColumn DataField="ShippingID" HeaderText="ShippingID" /><asp:ButtonColumn CommandName="Delete" Text="Delete" /></Columns>
</asp:DataGrid>
<asp:TextBox ID="txtName" runat="server" />
<asp:TextBox ID="txtPrice" runat="server" />
<asp:TextBox ID="txtDescription" runat="server" />
<asp:Button ID="btnSave" runat="server" />
<asp:TextBox ID="txtWeight" runat="server" />
<asp:TextBox ID="txtTotalPrice" runat="server" />
<asp:TextBox ID="txtQuantity" runat="server" />
<asp:Button ID="btnCount" runat="server" />
<asp:Button ID="btnCancel" runat="server" />
</form>
</body>
</html>
