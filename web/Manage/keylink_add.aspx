<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.KeyLinkAdd" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>添加关键字链接</title>
</head>
<body>
<form id="Form1" runat="server">
<h2>添加关键字链接</h2>
<table>
  <tr><td>lbTitle</td><td><asp:Label ID="lbTitle" runat="server" /></td></tr>
  <tr><td>txtKeywords</td><td><asp:TextBox ID="txtKeywords" runat="server" /></td></tr>
  <tr><td>txtRemark</td><td><asp:TextBox ID="txtRemark" runat="server" /></td></tr>
  <tr><td>txtLink</td><td><asp:TextBox ID="txtLink" runat="server" /></td></tr>
  <tr><td>txtSort</td><td><asp:TextBox ID="txtSort" runat="server" /></td></tr>
  <tr><td>rblTarget</td><td><asp:RadioButtonList ID="rblTarget" runat="server"><asp:ListItem Value="0" Selected="True">当前窗口</asp:ListItem><asp:ListItem Value="1">新窗口</asp:ListItem></asp:RadioButtonList></td></tr>
  <tr><td>rblStatus</td><td><asp:RadioButtonList ID="rblStatus" runat="server"><asp:ListItem Value="1" Selected="True">显示</asp:ListItem><asp:ListItem Value="0">隐藏</asp:ListItem></asp:RadioButtonList></td></tr>
  <tr><td>btnSave</td><td><asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" /></td></tr>
</table>
</form>
</body>
</html>
