<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.TPLogin._Default" %>
<!DOCTYPE html>
<html>
<head>
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>开放平台登录</title>
</head>
<body>
    <form id="form1" runat="server">
    </form>
</body>
</html>
