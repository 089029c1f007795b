<%@ Page Language="C#" AutoEventWireup="false" Inherits="MeltaRo.Install.Step1" %>
<!DOCTYPE html>
<html>
<head>
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>MeltaRo 安装向导 - 环境检查</title>
</head>
<body>
    <form id="Form1" method="post" runat="server">
        <h1>环境检查</h1>
        <%-- GetCheckInfo disables Next when a check fails, so it is rendered before the button. --%>
        <%= GetCheckInfo() %>
        <asp:Button ID="Next" runat="server" Text="下一步" />
    </form>
</body>
</html>
