<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.frmSmallCart" %>
<html>
<head><title>frmSmallCart</title></head>
<body>
<form id="Form1" method="post" runat="server">
<%= GetTotal() %>
</form>
</body>
</html>
