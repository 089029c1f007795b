<%@ Page Language="C#" AutoEventWireup="false" Inherits="MeltaRo.WebUI.Admin.MemberGroupAdd" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>MemberGroupAdd</title></head>
<body>
<form id="Form1" runat="server">
<asp:Label ID="lbTitle" runat="server" />
<asp:TextBox ID="txtName" runat="server" />
<asp:Button ID="btnSave" runat="server" />
<asp:Button ID="btnCancel" runat="server" />
<asp:TextBox ID="txtDiscount" runat="server" />
</form>
</body>
</html>
