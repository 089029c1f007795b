<%@ Page Language="C#" AutoEventWireup="false" Inherits="MeltaRo.WebUI.Admin.MemberPassModify" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>MemberPassModify</title></head>
<body>
<form id="Form1" runat="server">
<asp:TextBox ID="txtMemberName" runat="server" />
<asp:TextBox ID="txtNewPassword" runat="server" />
<asp:TextBox ID="txtManagerPassword" runat="server" />
<asp:Button ID="btnSubmit" runat="server" />
<asp:Button ID="btnCancel" runat="server" />
</form>
</body>
</html>
