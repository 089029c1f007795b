<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.ReviewReply" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title></title></head>
<body>
<form id="Form1" runat="server">
</form>
</body>
</html>
