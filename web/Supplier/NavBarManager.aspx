<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Supplier.NavBarManager" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title></title></head>
<body>
<form id="Form1" runat="server">
<asp:Button ID="btnAddNavBar" runat="server" Text="btnAddNavBar" OnClick="btnAddNavBar_Click" />
<asp:Button ID="btnSaveSort" runat="server" Text="btnSaveSort" OnClick="btnSaveSort_Click" />
<asp:DataGrid ID="dgNavBar" runat="server" OnDeleteCommand="dgNavBar_DeleteCommand" />
</form>
</body>
</html>
