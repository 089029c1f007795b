<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.AgentOrders" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>AgentOrders</title>
</head>
<body>
<form id="Form1" runat="server">
<table>
  <tr><td>lblAction</td><td><asp:Label ID="lblAction" runat="server" /></td></tr>
  <tr><td>txtKeyword</td><td><asp:TextBox ID="txtKeyword" runat="server" /></td></tr>
  <tr><td>ddlSearch</td><td><asp:DropDownList ID="ddlSearch" runat="server" /></td></tr>
  <tr><td>btnSearch</td><td><asp:Button ID="btnSearch" runat="server" Text="btnSearch" /></td></tr>
  <tr><td>txtDateFrom</td><td><asp:TextBox ID="txtDateFrom" runat="server" /></td></tr>
  <tr><td>txtDateTo</td><td><asp:TextBox ID="txtDateTo" runat="server" /></td></tr>
  <tr><td>btnExcel</td><td><asp:Button ID="btnExcel" runat="server" Text="btnExcel" /></td></tr>
  <tr><td>dgList</td><td><asp:DataGrid ID="dgList" runat="server" AutoGenerateColumns="True" /></td></tr>
</table>
</form>
</body>
</html>
