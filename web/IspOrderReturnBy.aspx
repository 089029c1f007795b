<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.IspOrderReturnBy" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title></title></head>
<body>
<form id="form1" runat="server">
<asp:Label ID="succ" runat="server" /> <asp:Label ID="billno" runat="server" /> <asp:Label ID="amount" runat="server" />
<asp:Label ID="mydate" runat="server" /> <asp:Label ID="ipsbillno" runat="server" /> <asp:Label ID="currency_type" runat="server" />
</form>
</body>
</html>
