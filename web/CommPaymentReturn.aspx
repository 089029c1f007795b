<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Payment.CommPaymentReturn" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title></title></head>
<body>
<asp:Label ID="lbTradeResult" runat="server" />
</body>
</html>
