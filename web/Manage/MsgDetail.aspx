<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.MsgDetail" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>站内信详情</title>
</head>
<body>
<form id="Form1" runat="server">
<h2>站内信详情</h2>
<table>
<% if (detail != null) { %>
  <tr><td>标题：</td><td><%= Server.HtmlEncode(detail.Title) %></td></tr>
  <tr><td>发件人：</td><td><%= detail.FromMemberID %></td></tr>
  <tr><td>收件人：</td><td><%= detail.ToMemberID == 0 ? "所有会员" : GetMemberName(detail.ToMemberID) %></td></tr>
  <tr><td>时间：</td><td><%= detail.AddTime %></td></tr>
  <tr><td>内容：</td><td><%= detail.Body %></td></tr>
<% } %>
</table>
<p><a href="MsgList.aspx">返回站内信</a></p>
</form>
</body>
</html>
