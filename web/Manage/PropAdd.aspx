<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.PropAdd" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>添加属性</title>
</head>
<body>
<form id="form1" runat="server">
<h2>添加属性</h2>
<p><a href="Props.aspx">属性列表</a></p>
<table>
  <tr><td>属性名：</td><td><asp:TextBox ID="tbPropName" runat="server" /></td></tr>
  <tr><td>别名：</td><td><asp:TextBox ID="tbAlias" runat="server" /></td></tr>
  <tr><td>备注：</td><td><asp:TextBox ID="tbRemark" runat="server" /></td></tr>
  <tr><td></td><td><asp:Button ID="btSave" runat="server" Text="保存" OnClick="btSave_Click" /></td></tr>
</table>
</form>
</body>
</html>
