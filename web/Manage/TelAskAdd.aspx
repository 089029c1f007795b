<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.TelAskAdd" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>添加电话咨询</title>
</head>
<body>
<form id="Form1" runat="server">
<h2>添加电话咨询</h2>
<table>
  <tr><td>lblTitleInfo</td><td><asp:Label ID="lblTitleInfo" runat="server" /></td></tr>
  <tr><td>lblAction</td><td><asp:Label ID="lblAction" runat="server" /></td></tr>
  <tr><td>lblTitleInfo2</td><td><asp:Label ID="lblTitleInfo2" runat="server" /></td></tr>
  <tr><td>txtTitle</td><td><asp:TextBox ID="txtTitle" runat="server" /></td></tr>
  <tr><td>txtTelName</td><td><asp:TextBox ID="txtTelName" runat="server" /></td></tr>
  <tr><td>txtTelNo</td><td><asp:TextBox ID="txtTelNo" runat="server" /></td></tr>
  <tr><td>txtAddTime</td><td><asp:TextBox ID="txtAddTime" runat="server" /></td></tr>
  <tr><td>txtQuestion</td><td><asp:TextBox ID="txtQuestion" runat="server" /></td></tr>
  <tr><td>txtAdminName</td><td><asp:TextBox ID="txtAdminName" runat="server" /></td></tr>
  <tr><td>txtRemark</td><td><asp:TextBox ID="txtRemark" runat="server" /></td></tr>
  <tr><td>ddlStatus</td><td><asp:DropDownList ID="ddlStatus" runat="server"></asp:DropDownList></td></tr>
  <tr><td>btnSave</td><td><asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" /></td></tr>
  <tr><td>btnCancel</td><td><asp:Button ID="btnCancel" runat="server" Text="btnCancel" OnClick="btnCancel_Click" /></td></tr>
  <tr><td>btnReturn</td><td><asp:Button ID="btnReturn" runat="server" Text="btnReturn" OnClick="btnReturn_Click" /></td></tr>
</table>
</form>
</body>
</html>
