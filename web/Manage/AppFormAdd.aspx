<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.AppFormAdd" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>AppFormAdd</title>
</head>
<body>
<form id="Form1" runat="server">
<table>
  <tr><td>txtMemberName</td><td><asp:TextBox ID="txtMemberName" runat="server" /></td></tr>
  <tr><td>txtOrderNo</td><td><asp:TextBox ID="txtOrderNo" runat="server" /></td></tr>
  <tr><td>rblRepaireType</td><td><asp:RadioButtonList ID="rblRepaireType" runat="server" /></td></tr>
  <tr><td>txtReason</td><td><asp:TextBox ID="txtReason" runat="server" /></td></tr>
  <tr><td>rblRefundType</td><td><asp:RadioButtonList ID="rblRefundType" runat="server" /></td></tr>
  <tr><td>txtBankName</td><td><asp:TextBox ID="txtBankName" runat="server" /></td></tr>
  <tr><td>txtBankAccount</td><td><asp:TextBox ID="txtBankAccount" runat="server" /></td></tr>
  <tr><td>txtAccountName</td><td><asp:TextBox ID="txtAccountName" runat="server" /></td></tr>
  <tr><td>txtReceiverAddress</td><td><asp:TextBox ID="txtReceiverAddress" runat="server" /></td></tr>
  <tr><td>txtReceiverName</td><td><asp:TextBox ID="txtReceiverName" runat="server" /></td></tr>
  <tr><td>txtMobile</td><td><asp:TextBox ID="txtMobile" runat="server" /></td></tr>
  <tr><td>btnSubmit</td><td><asp:Button ID="btnSubmit" runat="server" Text="btnSubmit" OnClick="btnSubmit_Click" /></td></tr>
</table>
</form>
</body>
</html>
