<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.OrderNumberRule" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>OrderNumberRule</title>
</head>
<body>
<form id="Form1" runat="server">
<table>
  <tr><td>txtOrderNumberRule</td><td><asp:TextBox ID="txtOrderNumberRule" runat="server" /></td></tr>
  <tr><td>txtTimeFormat</td><td><asp:TextBox ID="txtTimeFormat" runat="server" /></td></tr>
  <tr><td>txtOrderNum</td><td><asp:TextBox ID="txtOrderNum" runat="server" /></td></tr>
  <tr><td>btnSave</td><td><asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" /></td></tr>
  <tr><td>btnCancel</td><td><asp:Button ID="btnCancel" runat="server" Text="btnCancel" /></td></tr>
</table>
</form>
</body>
</html>
