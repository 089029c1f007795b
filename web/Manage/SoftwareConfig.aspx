<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.SoftwareConfig" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>下载设置</title>
</head>
<body>
<form id="Form1" runat="server">
<h2>下载设置</h2>
<table>
  <tr><td>下载中心名称：</td><td><asp:TextBox ID="txtSiteName" runat="server" /></td></tr>
  <tr><td>授权方式：</td><td><asp:TextBox ID="txtLicenceType" runat="server" Columns="60" /></td></tr>
  <tr><td>软件语言：</td><td><asp:TextBox ID="txtSoftwareLanguage" runat="server" Columns="60" /></td></tr>
  <tr><td>软件类型：</td><td><asp:TextBox ID="txtSoftwareType" runat="server" Columns="60" /></td></tr>
  <tr><td>运行环境：</td><td><asp:TextBox ID="txtSystem" runat="server" Columns="60" /></td></tr>
  <tr><td>默认运行环境：</td><td><asp:TextBox ID="txtDefaultSystem" runat="server" Columns="60" /></td></tr>
  <tr><td></td><td>
    <asp:Button ID="btnSave" runat="server" Text="保存" OnClick="btnSave_Click" />
    <asp:Button ID="btnCancel" runat="server" Text="取消" />
  </td></tr>
</table>
</form>
</body>
</html>
