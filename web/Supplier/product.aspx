<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Supplier.Product" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title></title></head>
<body>
<form id="Form1" runat="server">
<asp:Button ID="btnOutput" runat="server" Text="生成" OnClick="btnOutput_Click" />
<asp:Button ID="btnOutputAll" runat="server" Text="全部生成" OnClick="btnOutputAll_Click" />
<br />ddlCategory: <asp:DropDownList ID="ddlCategory" runat="server" />
</form>
</body>
</html>
