<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Payment.ChinaCiticBankReturn" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title></title></head>
<body>
<%= result.Tooltip %>
<form id="form1" runat="server">
</form>
</body>
</html>
