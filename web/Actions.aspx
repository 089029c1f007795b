<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.Actions" %>
<html>
<head><title>Actions</title></head>
<body>
<form id="Form1" method="post" runat="server">
</form>
</body>
</html>
