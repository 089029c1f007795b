<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.OrderList" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>OrderList</title>
</head>
<body>
<form id="Form1" runat="server">
<table>
  <tr><td>lblTitleInfo</td><td><asp:Label ID="lblTitleInfo" runat="server" /></td></tr>
  <tr><td>ddlKeyType</td><td><asp:DropDownList ID="ddlKeyType" runat="server" /></td></tr>
  <tr><td>txtKeyword</td><td><asp:TextBox ID="txtKeyword" runat="server" /></td></tr>
  <tr><td>ddlConfirmed</td><td><asp:DropDownList ID="ddlConfirmed" runat="server" /></td></tr>
  <tr><td>ddlPayed</td><td><asp:DropDownList ID="ddlPayed" runat="server" /></td></tr>
  <tr><td>ddlShipped</td><td><asp:DropDownList ID="ddlShipped" runat="server" /></td></tr>
  <tr><td>ddlFinished</td><td><asp:DropDownList ID="ddlFinished" runat="server" /></td></tr>
  <tr><td>ddlCancelled</td><td><asp:DropDownList ID="ddlCancelled" runat="server" /></td></tr>
  <tr><td>txtDateFrom</td><td><asp:TextBox ID="txtDateFrom" runat="server" /></td></tr>
  <tr><td>txtDateTo</td><td><asp:TextBox ID="txtDateTo" runat="server" /></td></tr>
  <tr><td>btnSearch</td><td><asp:Button ID="btnSearch" runat="server" Text="btnSearch" /></td></tr>
  <tr><td>btnUpdateManagers</td><td><asp:Button ID="btnUpdateManagers" runat="server" Text="btnUpdateManagers" /></td></tr>
  <tr><td>btnDelete</td><td><asp:Button ID="btnDelete" runat="server" Text="btnDelete" /></td></tr>
  <tr><td>Hidden1</td><td><input type="hidden" id="Hidden1" runat="server" /></td></tr>
  <tr><td>bt_print</td><td><asp:Button ID="bt_print" runat="server" Text="bt_print" OnClick="bt_print_Click" /></td></tr>
</table>
<!-- UNWIRED: bt_ExportPart_Click bt_Export_Click -->
</form>
</body>
</html>
