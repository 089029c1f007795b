<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.PublicationAdd" %>
<%@ Register TagPrefix="FTB" Namespace="FreeTextBoxControls" Assembly="FreeTextBoxControls" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>添加刊物</title>
</head>
<body>
<form id="Form1" runat="server">
<h2>添加刊物</h2>
<table>
  <tr><td>lbTitle</td><td><asp:Label ID="lbTitle" runat="server" /></td></tr>
  <tr><td>txtName</td><td><asp:TextBox ID="txtName" runat="server" /></td></tr>
  <tr><td>ftbContent</td><td><FTB:FreeTextBox ID="ftbContent" runat="server" /></td></tr>
  <tr><td>btnSave</td><td><asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" /></td></tr>
  <tr><td>btnCancel</td><td><asp:Button ID="btnCancel" runat="server" Text="btnCancel" OnClick="btnCancel_Click" /></td></tr>
</table>
</form>
</body>
</html>
