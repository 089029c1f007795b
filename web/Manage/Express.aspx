<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.Express" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>Express</title>
</head>
<body>
<form id="Form" runat="server">
<table>
  <tr><td>lblAction</td><td><asp:Label ID="lblAction" runat="server" /></td></tr>
  <tr><td>dgExpress</td><td><asp:DataGrid ID="dgExpress" runat="server" AutoGenerateColumns="False">
  <Columns>
  </Columns>
</asp:DataGrid></td></tr>
  <tr><td>txtName</td><td><asp:TextBox ID="txtName" runat="server" /></td></tr>
  <tr><td>txtTel</td><td><asp:TextBox ID="txtTel" runat="server" /></td></tr>
  <tr><td>txtQueryUrl</td><td><asp:TextBox ID="txtQueryUrl" runat="server" /></td></tr>
  <tr><td>txtSort</td><td><asp:TextBox ID="txtSort" runat="server" /></td></tr>
  <tr><td>btnSubmit</td><td><asp:Button ID="btnSubmit" runat="server" Text="btnSubmit" /></td></tr>
  <tr><td>hideUseful</td><td><asp:HiddenField ID="hideUseful" runat="server" /></td></tr>
</table>
<!-- UNWIRED: btnSubmint_Click btnBack_Click -->
</form>
</body>
</html>
