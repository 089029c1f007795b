<%@ Page Language="C#" AutoEventWireup="false" Inherits="MeltaRo.WebUI.AliPay" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>AliPay</title></head>
<body>
<form id="Form1" method="post" runat="server">
<h3><%= product.ProductName %> ￥<%= GetDiscountTotal().ToString("0.00") %></h3>
<table>
  <tr><td>收货地区</td><td><asp:DropDownList ID="ddlTopAreas" runat="server" AutoPostBack="True" /> <asp:DropDownList ID="ddlSubAreas" runat="server" AutoPostBack="True" /></td></tr>
  <tr><td>收货地址</td><td><asp:TextBox ID="txtRAddress" runat="server" /></td></tr>
  <tr><td>收货人</td><td><asp:TextBox ID="txtRName" runat="server" /></td></tr>
  <tr><td>Email</td><td><asp:TextBox ID="txtREmail" runat="server" /></td></tr>
  <tr><td>电话</td><td><asp:TextBox ID="txtRPhone" runat="server" /></td></tr>
  <tr><td>邮编</td><td><asp:TextBox ID="txtRPostalcode" runat="server" /></td></tr>
  <tr><td colspan="2"><asp:CheckBox ID="cbxSame" runat="server" Text="买家与收货人相同" Checked="True" /></td></tr>
  <tr><td>买家地址</td><td><asp:TextBox ID="txtBAddress" runat="server" /></td></tr>
  <tr><td>买家</td><td><asp:TextBox ID="txtBName" runat="server" /></td></tr>
  <tr><td>买家Email</td><td><asp:TextBox ID="txtBEmail" runat="server" /></td></tr>
  <tr><td>买家电话</td><td><asp:TextBox ID="txtBPhone" runat="server" /></td></tr>
  <tr><td>买家邮编</td><td><asp:TextBox ID="txtBPostalcode" runat="server" /></td></tr>
  <tr><td>配送方式</td><td><asp:RadioButtonList ID="rblShipping" runat="server" /></td></tr>
  <tr><td>支付方式</td><td><asp:RadioButtonList ID="rblPayment" runat="server" /></td></tr>
  <tr><td>备注</td><td><asp:TextBox ID="txtRemark" runat="server" /></td></tr>
</table>
<asp:Repeater ID="rptShoppingCart" runat="server"><ItemTemplate><%# Eval("ProductName") %> <%# Eval("ProductSpecs") %> <%# Eval("DisMemberPrice", "{0:f2}") %> x <%# Eval("Quantity") %><br /></ItemTemplate></asp:Repeater>
<asp:Button ID="btnSave" runat="server" Text="提交订单" />
</form>
</body>
</html>
