<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Supplier.OrderDetailView" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="Modules/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="SupplierMenu" Src="Modules/SupplierMenu.ascx" %>
<%@ Register TagPrefix="uc" TagName="Helper" Src="Modules/Helper.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="Modules/Footer.ascx" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>订单详情</title></head>
<body>
<uc:Header ID="Header1" runat="server" />
<uc:SupplierMenu ID="SupplierMenu1" runat="server" />
<form id="Form1" runat="server">
<h2><asp:Label ID="lblTitleInfo" runat="server" /></h2>
<p><asp:Label ID="lblProcedure" runat="server" /></p>
<% if (order != null) { %>
<table border="1">
<tr><td>订单号</td><td><%= order.OrderNo %></td><td>下单时间</td><td><%= order.OrderTime %></td></tr>
<tr><td>订单金额</td><td><%= order.TotalPrice.ToString("0.00") %></td><td>应付</td><td><%= order.NeedPayMoney.ToString("0.00") %></td></tr>
<tr><td>支付</td><td><%= GetPay() %> <%= GetPayType(order.PayType) %></td><td>配送</td><td><%= GetShippingName(order.ShippingType) %> 运费 <%= order.ShipPrice.ToString("0.00") %></td></tr>
<tr><td>收货人</td><td><%= order.ReceiverName %></td><td>电话</td><td><%= order.ReceiverPhone %> <%= order.ReceiverMobile %></td></tr>
<tr><td>地址</td><td colspan="3"><%= order.ReceiverAddress %> <%= order.ReceiverPostalcode %></td></tr>
<tr><td>备注</td><td colspan="3"><%= order.Remark %></td></tr>
</table>
<% } %>
<h3>商品</h3>
<asp:Repeater ID="rptProduct" runat="server">
  <ItemTemplate><%# Eval("ProductNo") %> | <%# Eval("ProductName") %> | <%# Eval("UnitPrice", "{0:0.00}") %> × <%# Eval("Quantity") %> = <%# Eval("SubPrice", "{0:0.00}") %><br /></ItemTemplate>
</asp:Repeater>
<asp:Button ID="btnConfirm" runat="server" Text="确认订单" OnClick="btnConfirm_Click" />
<h3>发货</h3>
<asp:Repeater ID="rptSendProduct" runat="server">
  <ItemTemplate><input type="hidden" name="pdtID" value="<%# Eval("ProductID") %>" /><input type="hidden" name="goodsID" value="<%# Eval("GoodsID") %>" /><input type="hidden" name="pdtName" value="<%# Eval("ProductName") %>" /><%# Eval("ProductName") %> 发货数量 <%# CreateSelect(order.PayType, Convert.ToInt32(Eval("Quantity"))) %><br /></ItemTemplate>
</asp:Repeater>
<input type="hidden" name="orderQuantity" value="<%= order != null ? order.Quantity : 0 %>" />
<input type="hidden" name="txtShippingType" value="<%= order != null ? order.ShippingType : -1 %>" />
<br />快递公司 <asp:DropDownList ID="ddlExpress" runat="server" /> 查询网址 <input type="text" name="txtQueryUrl" />
<br />配送方式 <asp:DropDownList ID="ddlShippingName" runat="server" />
<br />运单号 <asp:TextBox ID="txtTransNum" runat="server" />
<br />运费 <input type="text" name="txtSendShippingPrice" value="<%= order != null ? order.ShipPrice.ToString("0.00") : "0" %>" />
<br />收货人 <input type="text" name="txtSendReceiverName" value="<%= order != null ? order.ReceiverName : "" %>" />
<br />Email <input type="text" name="txtSendReceiverEmail" value="<%= order != null ? order.ReceiverEmail : "" %>" />
<br />电话 <input type="text" name="txtSendReceiverPhone" value="<%= order != null ? order.ReceiverPhone : "" %>" />
<br />邮编 <input type="text" name="txtSendReceiverPostalCode" value="<%= order != null ? order.ReceiverPostalcode : "" %>" />
<br />地址 <input type="text" name="txtSendReceiverAddress" value="<%= order != null ? order.ReceiverAddress : "" %>" />
<br />备注 <textarea name="tarSendShippingRemark"></textarea>
<br /><asp:Button ID="btnSend" runat="server" Text="发货" OnClick="btnSend_Click" />
<h3>取消订单</h3>
原因 <input type="text" name="cancelRemark" /> <asp:Button ID="btnCancel" runat="server" Text="取消订单" OnClick="btnCancel_Click" />
<h3>操作记录</h3>
<asp:Repeater ID="rptOrderOpt" runat="server">
  <ItemTemplate><%# Container.DataItem is System.Data.DataRowView ? string.Join(" | ", ((System.Data.DataRowView)Container.DataItem).Row.ItemArray) : Container.DataItem %><br /></ItemTemplate>
</asp:Repeater>
</form>
<uc:Helper ID="Helper" runat="server" />
<uc:Footer ID="Footer" runat="server" />
</body>
</html>
