<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.TPLogin.TpLoginPage" %>
<!DOCTYPE html>
<html>
<head>
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>139社区登录</title>
</head>
<body>
    <form id="form1" runat="server">
    </form>
</body>
</html>
