<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.CouponIssue" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head id="Head1" runat="server">
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>发放优惠券</title>
</head>
<body>
<form id="Form1" runat="server">
<h2>发放优惠券</h2>
<table>
  <tr><td>lbTitle2</td><td><asp:Label ID="lbTitle2" runat="server" /></td></tr>
  <tr><td>lbTitle</td><td><asp:Label ID="lbTitle" runat="server" /></td></tr>
  <tr><td>ddlCoupon</td><td><asp:DropDownList ID="ddlCoupon" runat="server"></asp:DropDownList></td></tr>
  <tr><td>txtMemberName</td><td><asp:TextBox ID="txtMemberName" runat="server" /></td></tr>
  <tr><td>txtNumber</td><td><asp:TextBox ID="txtNumber" runat="server" /></td></tr>
  <tr><td>txtValidity</td><td><asp:TextBox ID="txtValidity" runat="server" /></td></tr>
  <tr><td>txtSendReason</td><td><asp:TextBox ID="txtSendReason" runat="server" /></td></tr>
  <tr><td>btnIssue</td><td><asp:Button ID="btnIssue" runat="server" Text="btnIssue" OnClick="btnIssue_Click" /></td></tr>
  <tr><td>btnReset</td><td><asp:Button ID="btnReset" runat="server" Text="btnReset" OnClick="btnReset_Click" /></td></tr>
</table>
</form>
</body>
</html>
