<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.BillReceive" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title></title></head>
<body>
<form id="Form1" runat="server">
<asp:Label ID="Lab_orderid" runat="server" />
<asp:Label ID="Lab_amount" runat="server" />
<asp:Label ID="Lab_result" runat="server" />
</form>
</body>
</html>
