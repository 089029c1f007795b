<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Supplier.flash_ad_add" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title></title></head>
<body>
<form id="Form1" runat="server">
<asp:TextBox ID="txtName" runat="server" />
<input type="file" id="File2" name="File2" runat="server" />
<asp:TextBox ID="txtLink" runat="server" />
<asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
<asp:Button ID="btnCancel" runat="server" Text="btnCancel" OnClick="btnCancel_Click" />
</form>
</body>
</html>
