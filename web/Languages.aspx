<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.Languages" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><meta http-equiv="refresh" content="0;url=<asp:Literal ID="ltrUrl" runat="server" />" /><title></title></head>
<body></body>
</html>
