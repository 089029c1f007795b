<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.AgentDrawing" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>AgentDrawing</title>
</head>
<body>
<form id="Form1" runat="server">
<table>
  <tr><td>lblTitleInfo</td><td><asp:Label ID="lblTitleInfo" runat="server" /></td></tr>
  <tr><td>lblAction</td><td><asp:Label ID="lblAction" runat="server" /></td></tr>
  <tr><td>txtDateFrom</td><td><asp:TextBox ID="txtDateFrom" runat="server" /></td></tr>
  <tr><td>txtDateTo</td><td><asp:TextBox ID="txtDateTo" runat="server" /></td></tr>
  <tr><td>btnSearch</td><td><asp:Button ID="btnSearch" runat="server" Text="btnSearch" OnClick="btnSearch_Click" /></td></tr>
  <tr><td>txtStatus</td><td><input type="text" id="txtStatus" runat="server" /></td></tr>
  <tr><td>dgAgentDrawing</td><td><asp:DataGrid ID="dgAgentDrawing" runat="server" AutoGenerateColumns="True" OnPageIndexChanged="dgAgentDrawing_PageIndexChanged" /></td></tr>
</table>
<p><asp:Button ID="btnSave" runat="server" Text="保存" OnClick="btnSave_Click" /></p>
</form>
</body>
</html>
