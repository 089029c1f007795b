<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.VideoCatAdd" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>添加视频分类</title>
</head>
<body>
<form id="Form1" runat="server">
<h2>添加视频分类</h2>
<table>
  <tr><td>lblTitleInfo</td><td><asp:Label ID="lblTitleInfo" runat="server" /></td></tr>
  <tr><td>lbTitle</td><td><asp:Label ID="lbTitle" runat="server" /></td></tr>
  <tr><td>txtTitle</td><td><asp:TextBox ID="txtTitle" runat="server" /></td></tr>
  <tr><td>ddlCategory</td><td><asp:DropDownList ID="ddlCategory" runat="server"></asp:DropDownList></td></tr>
  <tr><td>rblStatus</td><td><asp:RadioButtonList ID="rblStatus" runat="server"><asp:ListItem Value="1" Selected="True">显示</asp:ListItem><asp:ListItem Value="0">隐藏</asp:ListItem></asp:RadioButtonList></td></tr>
  <tr><td>btnSave</td><td><asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" /></td></tr>
  <tr><td>btnCancel</td><td><asp:Button ID="btnCancel" runat="server" Text="btnCancel" /></td></tr>
</table>
</form>
</body>
</html>
