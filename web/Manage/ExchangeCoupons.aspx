<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.ExchangeCoupons" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>优惠券兑换</title>
</head>
<body>
<form id="Form1" runat="server">
<h2>优惠券兑换</h2>
<table>
  <tr><td>lblCouponsName</td><td><asp:Label ID="lblCouponsName" runat="server" /></td></tr>
  <tr><td>ddlCouponsName</td><td><asp:DropDownList ID="ddlCouponsName" runat="server"></asp:DropDownList></td></tr>
  <tr><td>txtCouponsPoint</td><td><asp:TextBox ID="txtCouponsPoint" runat="server" /></td></tr>
  <tr><td>btnSave</td><td><asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" /></td></tr>
</table>
</form>
</body>
</html>
