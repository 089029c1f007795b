<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.CreateStaticPage" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>生成静态页</title>
</head>
<body>
<form id="Form1" runat="server">
<h2>生成静态页</h2>
<table>
  <tr><td>btnBulletinDetails</td><td><asp:Button ID="btnBulletinDetails" runat="server" Text="btnBulletinDetails" /></td></tr>
  <tr><td>btnCreateNews</td><td><asp:Button ID="btnCreateNews" runat="server" Text="btnCreateNews" /></td></tr>
  <tr><td>btnCreateAll</td><td><asp:Button ID="btnCreateAll" runat="server" Text="btnCreateAll" /></td></tr>
  <tr><td>txt_1</td><td><asp:TextBox ID="txt_1" runat="server" /></td></tr>
  <tr><td>txt_2</td><td><asp:TextBox ID="txt_2" runat="server" /></td></tr>
  <tr><td>lblMessage</td><td><asp:Label ID="lblMessage" runat="server" /></td></tr>
  <tr><td>lbltotal</td><td><asp:Label ID="lbltotal" runat="server" /></td></tr>
  <tr><td>btnCreateHomes</td><td><asp:Button ID="btnCreateHomes" runat="server" Text="btnCreateHomes" OnClick="btnCreateHomes_Click" /></td></tr>
  <tr><td>btnCreateProductDetails</td><td><asp:Button ID="btnCreateProductDetails" runat="server" Text="btnCreateProductDetails" OnClick="btnCreateProductDetails_Click" /></td></tr>
  <tr><td>btnCreateNewsDetails</td><td><asp:Button ID="btnCreateNewsDetails" runat="server" Text="btnCreateNewsDetails" OnClick="btnCreateNewsDetails_Click" /></td></tr>
  <tr><td>btnCreateHelpDetails</td><td><asp:Button ID="btnCreateHelpDetails" runat="server" Text="btnCreateHelpDetails" OnClick="btnCreateHelpDetails_Click" /></td></tr>
  <tr><td>btnCreateCategory</td><td><asp:Button ID="btnCreateCategory" runat="server" Text="btnCreateCategory" OnClick="btnCreateCategory_Click" /></td></tr>
</table>
</form>
</body>
</html>
