<%@ Page Language="C#" AutoEventWireup="false" Inherits="MeltaRo.WebUI.Admin.OrderNumberRule" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>OrderNumberRule</title></head>
<body>
<form id="Form1" runat="server">
<asp:Button ID="btnSave" runat="server" />
<asp:TextBox ID="txtOrderNumberRule" runat="server" />
<asp:TextBox ID="txtTimeFormat" runat="server" />
<asp:TextBox ID="txtOrderNum" runat="server" />
<asp:Button ID="btnCancel" runat="server" />
</form>
</body>
</html>
