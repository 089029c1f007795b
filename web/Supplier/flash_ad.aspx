<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Supplier.flash_ad" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title></title></head>
<body>
<form id="Form1" runat="server">
<asp:Button ID="btnSaveSort" runat="server" Text="btnSaveSort" OnClick="btnSaveSort_Click" />
<asp:Button ID="btnAdd" runat="server" Text="btnAdd" OnClick="btnAdd_Click" />
<asp:DataGrid ID="dgFlash" runat="server" OnDeleteCommand="dgFlash_DeleteCommand" OnPageIndexChanged="dgFlash_PageIndexChanged" />
</form>
</body>
</html>
