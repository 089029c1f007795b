<%@ Page Language="C#" AutoEventWireup="false" Inherits="MeltaRo.WebUI.Admin.ShippingPrice" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>ShippingPrice</title></head>
<body>
<form id="Form1" runat="server">
<asp:DropDownList ID="ddlArea" runat="server" />
<asp:DropDownList ID="ddlShipping" runat="server" />
<asp:Button ID="btnSet" runat="server" />
<asp:DataGrid ID="dgShippingPrice" runat="server" AutoGenerateColumns="false" DataKeyField="PriceID">
<Columns><asp:BoundColumn DataField="PriceID" HeaderText="PriceID" /><asp:TemplateColumn><ItemTemplate><asp:TextBox ID="txtExpression" runat="server" /></ItemTemplate></asp:TemplateColumn><asp:ButtonColumn CommandName="Edit" Text="Edit" /></Columns>
</asp:DataGrid>
<asp:Button ID="btnSave" runat="server" />
<asp:Label ID="lblInfo" runat="server" />
<asp:Label ID="lblAction" runat="server" />
</form>
</body>
</html>
