<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Payment.BillReceiveShow" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title></title></head>
<body>
<asp:Label ID="Lab_orderId" runat="server" />
<asp:Label ID="Lab_orderAmount" runat="server" />
<asp:Label ID="Lab_msg" runat="server" />
</body>
</html>
