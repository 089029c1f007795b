<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.ScoreNo" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>积分卡</title>
</head>
<body>
<form id="Form1" runat="server">
<h2>积分卡</h2>
<table>
  <tr><td>btnExport</td><td><asp:Button ID="btnExport" runat="server" Text="btnExport" OnClick="btnExport_Click" /></td></tr>
  <tr><td>btnExportAll</td><td><asp:Button ID="btnExportAll" runat="server" Text="btnExportAll" OnClick="btnExportAll_Click" /></td></tr>
  <tr><td>ddlActive</td><td><input type="text" name="ddlActive" /></td></tr>
  <tr><td>ids</td><td><input type="text" name="ids" /></td></tr>
</table>
</form>
</body>
</html>
