<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.Jump" %>
<html>
<head><title>Jump</title></head>
<body>
<form id="Form1" method="post" runat="server">
</form>
</body>
</html>
