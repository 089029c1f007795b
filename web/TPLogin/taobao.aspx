<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.TPLogin.taobao" %>
<!DOCTYPE html>
<html>
<head>
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>淘宝登录</title>
</head>
<body>
    <form id="form1" runat="server">
    </form>
</body>
</html>
