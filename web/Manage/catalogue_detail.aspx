<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.CatalogueDetail" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>电子目录索取</title>
</head>
<body>
<form id="Form1" runat="server">
<h2><asp:Label ID="lblAction" runat="server" Text="处理目录索取" /></h2>
<p><a href="Catalogue.aspx">索取列表</a></p>
<table>
  <tr><td>目录版本：</td><td><%= Server.HtmlEncode(detail.VersionName ?? "") %></td></tr>
  <tr><td>分类：</td><td><%= Server.HtmlEncode(detail.CategoryIDs ?? "") %></td></tr>
  <tr><td>收件人：</td><td><%= Server.HtmlEncode(detail.ReceiverName ?? "") %></td></tr>
  <tr><td>地址：</td><td><%= Server.HtmlEncode(detail.Address ?? "") %> <%= Server.HtmlEncode(detail.PostCode ?? "") %></td></tr>
  <tr><td>电话：</td><td><%= Server.HtmlEncode(detail.Mobile ?? "") %> <%= Server.HtmlEncode(detail.Tel ?? "") %></td></tr>
  <tr><td>Email：</td><td><%= Server.HtmlEncode(detail.Email ?? "") %></td></tr>
  <tr><td>备注：</td><td><%= Server.HtmlEncode(detail.Remark ?? "") %></td></tr>
  <tr><td>时间：</td><td><%= detail.AddTime %></td></tr>
  <tr><td>处理：</td><td><asp:CheckBox ID="ckbConfirm" runat="server" Text="已确认" /> <asp:CheckBox ID="ckbShipping" runat="server" Text="已发货" /></td></tr>
  <tr><td></td><td><asp:Button ID="btnSave" runat="server" Text="保存" OnClick="btnSave_Click" /> <asp:Button ID="btnBack" runat="server" Text="返回" OnClick="btnBack_Click" /></td></tr>
</table>
</form>
</body>
</html>
