<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.unionfrmLogin" %>
<html>
<head><title>unionfrmLogin</title></head>
<body>
<form id="form1" method="post" runat="server">
<%= NeedCode %>
</form>
</body>
</html>
