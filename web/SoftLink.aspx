<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.SoftLink" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>下载</title></head>
<body>
<form id="Form1" runat="server"></form>
</body>
</html>
