<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Payment.ChinaBankReceive" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title></title></head>
<body>
<%= status_msg %>
</body>
</html>
