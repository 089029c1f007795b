<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.ClearCache" %>
<html>
<head><title>ClearCache</title></head>
<body>
<form id="form1" runat="server">
</form>
</body>
</html>
