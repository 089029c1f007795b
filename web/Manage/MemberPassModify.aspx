<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.MemberPassModify" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>修改会员密码</title>
</head>
<body>
<form id="Form1" runat="server">
<h2>修改会员密码</h2>
<table>
  <tr><td>txtMemberName</td><td><asp:TextBox ID="txtMemberName" runat="server" /></td></tr>
  <tr><td>txtNewPassword</td><td><asp:TextBox ID="txtNewPassword" runat="server" /></td></tr>
  <tr><td>txtManagerPassword</td><td><asp:TextBox ID="txtManagerPassword" runat="server" /></td></tr>
  <tr><td>btnSubmit</td><td><asp:Button ID="btnSubmit" runat="server" Text="btnSubmit" OnClick="btnSubmit_Click" /></td></tr>
  <tr><td>btnCancel</td><td><asp:Button ID="btnCancel" runat="server" Text="btnCancel" OnClick="btnCancel_Click" /></td></tr>
</table>
</form>
</body>
</html>
