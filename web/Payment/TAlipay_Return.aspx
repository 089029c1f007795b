<%@ Page Language="C#" AutoEventWireup="false" Inherits="MeltaRo.Payment.TAlipay_Return" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title></title></head>
<body>
订单号：<%= strOrderNO %> 金额：<%= strPrice %> <%= status %>
</body>
</html>
