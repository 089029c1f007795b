<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.VisitStat" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>访问统计</title></head>
<body>
<form id="Form1" runat="server">
<p>统计工具：<%= Server.HtmlEncode(config.StatsToolName) %></p>
<p><% if (config.StatsLoginUrl != "") { %><a href="<%= Server.HtmlEncode(config.StatsLoginUrl) %>" target="_blank">登录统计工具查看访问统计</a><% } else { %>尚未设置统计工具<% } %></p>
<p><a href="VisitStatManage.aspx">统计工具设置</a></p>
</form>
</body>
</html>
