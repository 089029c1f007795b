<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.PriceTest" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>PriceTest</title>
</head>
<body>
<form id="Form1" runat="server">
<table>
  <tr><td>lbTitle</td><td><asp:Label ID="lbTitle" runat="server" /></td></tr>
  <tr><td>ddlTopAreas</td><td><asp:DropDownList ID="ddlTopAreas" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlTopAreas_SelectedIndexChanged" /></td></tr>
  <tr><td>ddlSubAreas</td><td><asp:DropDownList ID="ddlSubAreas" runat="server" /></td></tr>
  <tr><td>lblExpress</td><td><asp:Label ID="lblExpress" runat="server" /></td></tr>
  <tr><td>txtPrice</td><td><asp:TextBox ID="txtPrice" runat="server" /></td></tr>
  <tr><td>txtWeight</td><td><asp:TextBox ID="txtWeight" runat="server" /></td></tr>
  <tr><td>txtQuantity</td><td><asp:TextBox ID="txtQuantity" runat="server" /></td></tr>
  <tr><td>btnTest</td><td><asp:Button ID="btnTest" runat="server" Text="btnTest" /></td></tr>
</table>
<% if (Request.Form["btnTest"] != null) { %>
<table id="prices">
<% System.Data.SqlClient.SqlDataReader shippings = new MeltaRo.Utility.ShippingDB().GetShippings(); while (shippings.Read()) { %>
  <tr><td><%= Server.HtmlEncode(shippings["Name"].ToString()) %></td><td class="price"><%= GetShippingPrice(Convert.ToInt32(shippings["ShippingID"])) %></td></tr>
<% } shippings.Close(); %>
</table>
<% } %>
</form>
</body>
</html>
