<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.frmLogin" %>
<html>
<head><title>frmLogin</title></head>
<body>
<form id="form1" method="post" runat="server">
</form>
</body>
</html>
