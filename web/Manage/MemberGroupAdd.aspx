<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.MemberGroupAdd" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>添加会员组</title>
</head>
<body>
<form id="Form1" runat="server" enctype="multipart/form-data">
<h2>添加会员组</h2>
<table>
  <tr><td>lbTitle</td><td><asp:Label ID="lbTitle" runat="server" /></td></tr>
  <tr><td>txtName</td><td><asp:TextBox ID="txtName" runat="server" /></td></tr>
  <tr><td>fileLogo</td><td><input type="file" id="fileLogo" runat="server" /></td></tr>
  <tr><td>ImgLogo</td><td><asp:Image ID="ImgLogo" runat="server" /></td></tr>
  <tr><td>txtDiscount</td><td><asp:TextBox ID="txtDiscount" runat="server" /></td></tr>
  <tr><td>btnSave</td><td><asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" /></td></tr>
  <tr><td>btnCancel</td><td><asp:Button ID="btnCancel" runat="server" Text="btnCancel" OnClick="btnCancel_Click" /></td></tr>
  <tr><td>txtAmount</td><td><asp:TextBox ID="txtAmount" runat="server" /></td></tr>
  <tr><td>rblDefault</td><td><asp:RadioButtonList ID="rblDefault" runat="server"></asp:RadioButtonList></td></tr>
</table>
</form>
</body>
</html>
