<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.Email" %>
<%@ Register TagPrefix="FTB" Namespace="FreeTextBoxControls" Assembly="FreeTextBoxControls" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>邮件群发</title>
</head>
<body>
<form id="Form1" runat="server">
<h2>邮件群发</h2>
<table>
  <tr><td>lbTitle</td><td><asp:Label ID="lbTitle" runat="server" /></td></tr>
  <tr><td>ftbContent</td><td><FTB:FreeTextBox ID="ftbContent" runat="server" /></td></tr>
  <tr><td>btnSave</td><td><asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" /></td></tr>
  <tr><td>lbHelp</td><td><asp:Label ID="lbHelp" runat="server" /></td></tr>
</table>
</form>
</body>
</html>
