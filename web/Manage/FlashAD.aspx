<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.FlashAD" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>Flash广告</title>
</head>
<body>
<form id="Form1" runat="server" enctype="multipart/form-data">
<h2>Flash广告</h2>
<table>
  <tr><td>txtName</td><td><asp:TextBox ID="txtName" runat="server" /></td></tr>
  <tr><td>File2</td><td><input type="file" id="File2" runat="server" /></td></tr>
  <tr><td>txtLink</td><td><asp:TextBox ID="txtLink" runat="server" /></td></tr>
  <tr><td>ddlAdType</td><td><asp:DropDownList ID="ddlAdType" runat="server"></asp:DropDownList></td></tr>
  <tr><td>btnSave</td><td><asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" /></td></tr>
  <tr><td>btnCancel</td><td><asp:Button ID="btnCancel" runat="server" Text="btnCancel" OnClick="btnCancel_Click" /></td></tr>
</table>
</form>
</body>
</html>
