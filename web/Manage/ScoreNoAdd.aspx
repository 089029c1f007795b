<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.ScoreNoAdd" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>添加积分卡</title>
</head>
<body>
<form id="Form1" runat="server" enctype="multipart/form-data">
<h2>添加积分卡</h2>
<table>
  <tr><td>lblTitleInfo</td><td><asp:Label ID="lblTitleInfo" runat="server" /></td></tr>
  <tr><td>lbTitle</td><td><asp:Label ID="lbTitle" runat="server" /></td></tr>
  <tr><td>txtScoreName</td><td><asp:TextBox ID="txtScoreName" runat="server" /></td></tr>
  <tr><td>txtScoreNum</td><td><asp:TextBox ID="txtScoreNum" runat="server" /></td></tr>
  <tr><td>txtExpireDate</td><td><asp:TextBox ID="txtExpireDate" runat="server" /></td></tr>
  <tr><td>csv1</td><td><input type="file" id="csv1" runat="server" /></td></tr>
  <tr><td>txtStartNum</td><td><asp:TextBox ID="txtStartNum" runat="server" /></td></tr>
  <tr><td>txtEndNum</td><td><asp:TextBox ID="txtEndNum" runat="server" /></td></tr>
  <tr><td>btnAddExcel</td><td><asp:Button ID="btnAddExcel" runat="server" Text="btnAddExcel" OnClick="btnAddExcel_Click" /></td></tr>
  <tr><td>btnSave</td><td><asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" /></td></tr>
</table>
</form>
</body>
</html>
