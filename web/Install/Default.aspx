<%@ Page Language="C#" AutoEventWireup="false" Inherits="MeltaRo.Install.Default" %>
<!DOCTYPE html>
<html>
<head>
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title>MeltaRo 安装向导</title>
</head>
<body>
    <form id="Form1" method="post" runat="server">
        <h1>MeltaRo 安装向导</h1>
        <p>安装向导将检查目录权限，创建数据库表、存储过程、视图和初始数据，并修改 web.config。</p>
        <asp:Button ID="Next" runat="server" Text="下一步" />
    </form>
</body>
</html>
