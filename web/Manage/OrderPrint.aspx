<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.OrderPrint" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>打印订单</title>
</head>
<body>
<form id="Form1" runat="server">
<h2>订单 <%= order.OrderNo %></h2>
<p>收货人：<%= Server.HtmlEncode(order.ReceiverName ?? "") %>　地址：<%= Server.HtmlEncode(order.ReceiverAddress ?? "") %></p>
<table>
<tr><th>编号</th><th>商品名称</th><th>数量</th><th>单价</th><th>小计</th></tr>
<asp:Repeater ID="rptOrderItems" runat="server">
  <ItemTemplate><tr><td><%# DataBinder.Eval(Container.DataItem, "ProductNo") %></td><td><%# DataBinder.Eval(Container.DataItem, "ProductName") %></td><td><%# DataBinder.Eval(Container.DataItem, "Quantity") %></td><td><%# DataBinder.Eval(Container.DataItem, "UnitPrice") %></td><td><%# DataBinder.Eval(Container.DataItem, "SubPrice") %></td></tr></ItemTemplate>
</asp:Repeater>
</table>
<table>
<asp:Repeater ID="rptGiftItems" runat="server">
  <ItemTemplate><tr><td><%# DataBinder.Eval(Container.DataItem, "ProductNo") %></td><td><%# DataBinder.Eval(Container.DataItem, "ProductName") %></td><td><%# DataBinder.Eval(Container.DataItem, "Quantity") %></td></tr></ItemTemplate>
</asp:Repeater>
</table>
<p>订单总额：<%= string.Format("{0:f2}", order.TotalPrice) %></p>
</form>
</body>
</html>
