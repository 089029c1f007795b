<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.AdvancePaymentAdd" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>AdvancePaymentAdd</title>
</head>
<body>
<form id="Form1" runat="server">
<table>
  <tr><td>lbTitle</td><td><asp:Label ID="lbTitle" runat="server" /></td></tr>
  <tr><td>txtName</td><td><asp:TextBox ID="txtName" runat="server" /></td></tr>
  <tr><td>txtCost</td><td><asp:TextBox ID="txtCost" runat="server" /></td></tr>
  <tr><td>txtRemark</td><td><asp:TextBox ID="txtRemark" runat="server" /></td></tr>
  <tr><td>btnAdd</td><td><asp:Button ID="btnAdd" runat="server" Text="btnAdd" OnClick="btnAdd_Click" /></td></tr>
  <tr><td>txtDoPeople</td><td><asp:TextBox ID="txtDoPeople" runat="server" /></td></tr>
</table>
</form>
</body>
</html>
