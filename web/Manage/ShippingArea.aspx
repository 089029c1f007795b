<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.ShippingArea" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>ShippingArea</title>
</head>
<body>
<form id="Form1" runat="server">
<table>
  <tr><td>rptList</td><td><asp:Repeater ID="rptList" runat="server">
  <ItemTemplate></ItemTemplate>
</asp:Repeater></td></tr>
  <tr><td>lblAction</td><td><asp:Label ID="lblAction" runat="server" /></td></tr>
  <tr><td>dgShippingArea</td><td><asp:DataGrid ID="dgShippingArea" runat="server" AutoGenerateColumns="False">
  <Columns>
  </Columns>
</asp:DataGrid></td></tr>
  <tr><td>txtName</td><td><asp:TextBox ID="txtName" runat="server" /></td></tr>
  <tr><td>txtCode</td><td><asp:TextBox ID="txtCode" runat="server" /></td></tr>
  <tr><td>ddlArea</td><td><asp:DropDownList ID="ddlArea" runat="server" /></td></tr>
  <tr><td>lblNotify</td><td><asp:Label ID="lblNotify" runat="server" /></td></tr>
  <tr><td>txtDescription</td><td><asp:TextBox ID="txtDescription" runat="server" /></td></tr>
  <tr><td>btnSave</td><td><asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" /></td></tr>
  <tr><td>btnCancel</td><td><asp:Button ID="btnCancel" runat="server" Text="btnCancel" OnClick="btnCancel_Click" /></td></tr>
</table>
</form>
</body>
</html>
