<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.GiftAdd" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>添加礼品</title>
</head>
<body>
<form id="Form1" runat="server">
<h2>添加礼品</h2>
<table>
  <tr><td>lbTitle</td><td><asp:Label ID="lbTitle" runat="server" /></td></tr>
  <tr><td>txtProductID</td><td><asp:TextBox ID="txtProductID" runat="server" /></td></tr>
  <tr><td>txtGoodsNo</td><td><asp:TextBox ID="txtGoodsNo" runat="server" /></td></tr>
  <tr><td>txtProductNo</td><td><asp:TextBox ID="txtProductNo" runat="server" /></td></tr>
  <tr><td>txtGiftName</td><td><asp:TextBox ID="txtGiftName" runat="server" /></td></tr>
  <tr><td>ddlGiftCat</td><td><asp:DropDownList ID="ddlGiftCat" runat="server"></asp:DropDownList></td></tr>
  <tr><td>txtScore</td><td><asp:TextBox ID="txtScore" runat="server" /></td></tr>
  <tr><td>txtStorage</td><td><asp:TextBox ID="txtStorage" runat="server" /></td></tr>
  <tr><td>txtLimitedNumber</td><td><asp:TextBox ID="txtLimitedNumber" runat="server" /></td></tr>
  <tr><td>btnSave</td><td><asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" /></td></tr>
  <tr><td>btnCancel</td><td><asp:Button ID="btnCancel" runat="server" Text="btnCancel" OnClick="btnCancel_Click" /></td></tr>
</table>
</form>
</body>
</html>
