<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.CardNoAdd" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>添加会员卡</title>
</head>
<body>
<form id="Form1" runat="server" enctype="multipart/form-data">
<h2>添加会员卡</h2>
<table>
  <tr><td>ddlGroup</td><td><asp:DropDownList ID="ddlGroup" runat="server"></asp:DropDownList></td></tr>
  <tr><td>ddlAgent</td><td><asp:DropDownList ID="ddlAgent" runat="server"></asp:DropDownList></td></tr>
  <tr><td>txtScore</td><td><asp:TextBox ID="txtScore" runat="server" /></td></tr>
  <tr><td>txtStartNum</td><td><asp:TextBox ID="txtStartNum" runat="server" /></td></tr>
  <tr><td>txtEndNum</td><td><asp:TextBox ID="txtEndNum" runat="server" /></td></tr>
  <tr><td>csv1</td><td><input type="file" id="csv1" runat="server" /></td></tr>
  <tr><td>btnSave</td><td><asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" /></td></tr>
  <tr><td>btnAddExcel</td><td><asp:Button ID="btnAddExcel" runat="server" Text="btnAddExcel" OnClick="btnAddExcel_Click" /></td></tr>
  <tr><td>ddlPeriod</td><td><input type="text" name="ddlPeriod" /></td></tr>
</table>
</form>
</body>
</html>
