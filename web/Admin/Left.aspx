<%@ Page Language="C#" AutoEventWireup="false" Inherits="MeltaRo.WebUI.Admin.Left" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>Left</title></head>
<body>
<form id="Form1" runat="server">
</form>
</body>
</html>
