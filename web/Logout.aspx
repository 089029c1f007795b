<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.Logout" %>
<html>
<head><title>Logout</title></head>
<body>
<form id="Form1" method="post" runat="server">
</form>
</body>
</html>
