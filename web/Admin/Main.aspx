<%@ Page Language="C#" AutoEventWireup="false" Inherits="MeltaRo.WebUI.Admin.Main" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>Main</title></head>
<body>
<form id="Form1" runat="server">
<asp:DataGrid ID="dgOrderList" runat="server" AutoGenerateColumns="false">
</asp:DataGrid>
<asp:DataGrid ID="dgMember" runat="server" AutoGenerateColumns="false">
</asp:DataGrid>
<asp:DataGrid ID="dgLink" runat="server" AutoGenerateColumns="false">
</asp:DataGrid>
</form>
</body>
</html>
