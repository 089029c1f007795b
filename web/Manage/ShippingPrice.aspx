<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.ShippingPrice" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>ShippingPrice</title>
</head>
<body>
<form id="Form1" runat="server">
<table>
  <tr><td>lblAction</td><td><asp:Label ID="lblAction" runat="server" /></td></tr>
  <tr><td>ddlArea</td><td><asp:DropDownList ID="ddlArea" runat="server" /></td></tr>
  <tr><td>ddlShipping</td><td><asp:DropDownList ID="ddlShipping" runat="server" /></td></tr>
  <tr><td>btnSet</td><td><asp:Button ID="btnSet" runat="server" Text="btnSet" OnClick="btnSet_Click" /></td></tr>
  <tr><td>lblInfo</td><td><asp:Label ID="lblInfo" runat="server" /></td></tr>
  <tr><td>dgShippingPrice</td><td><asp:DataGrid ID="dgShippingPrice" runat="server" AutoGenerateColumns="False" DataKeyField="PriceID">
  <Columns>
    <asp:BoundColumn DataField="AreaName" HeaderText="地区" />
    <asp:TemplateColumn HeaderText="配送公式"><ItemTemplate><asp:TextBox ID="txtExpression" runat="server" Text='<%# Eval("Expression") %>' /></ItemTemplate></asp:TemplateColumn>
    <asp:EditCommandColumn EditText="保存此行" />
  </Columns>
</asp:DataGrid></td></tr>
  <tr><td>btnSave</td><td><asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" /></td></tr>
</table>
</form>
</body>
</html>
