<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.CallbackYeepay" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title></title></head>
<body>
<form id="Form1" runat="server">
</form>
</body>
</html>
