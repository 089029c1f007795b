<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Payment.ABCReturn" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title></title></head>
<body>
<%= result.Tooltip %>
</body>
</html>
