<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.OrderModify" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>订单处理</title>
</head>
<body>
<form id="Form1" runat="server">
<h2>订单处理 <asp:Label ID="lblTitleInfo" runat="server" /> <%= orderStatus %></h2>
<p><a href="OrderList.aspx">订单列表</a> |
  <a href="OrderModify.aspx?OrderID=<%= order.OrderID %>&amp;PreNext=0">上一个</a> | <a href="OrderModify.aspx?OrderID=<%= order.OrderID %>&amp;PreNext=1">下一个</a> |
  <a href="OrderPrint.aspx?OrderID=<%= order.OrderID %>">打印</a></p>
<p><%= tips %></p>
<table border="1" cellspacing="0">
  <tr><td>订单号</td><td><%= order.OrderNo %></td><td>下单时间</td><td><%= order.OrderTime %></td></tr>
  <tr><td>收货人</td><td><%= order.ReceiverName %></td><td>电话</td><td><%= order.ReceiverPhone %></td></tr>
  <tr><td>地址</td><td><%= order.ReceiverAddress %> <%= order.ReceiverPostalcode %></td><td>Email</td><td><%= order.ReceiverEmail %></td></tr>
  <tr><td>商品金额</td><td><%= order.ProductPrice %></td><td>运费</td><td><%= order.ShipPrice %></td></tr>
  <tr><td>订单总额</td><td><%= order.TotalPrice %></td><td>备注</td><td><%= order.Remark %></td></tr>
</table>
<p><asp:Label ID="Label1" runat="server" /> <asp:Label ID="Label2" runat="server" /></p>
<h3>商品</h3>
<asp:Repeater ID="rptOrderItems" runat="server">
  <HeaderTemplate><table border="1" cellspacing="0"><tr><th>商品ID</th><th>名称</th><th>价格</th><th>数量</th></tr></HeaderTemplate>
  <ItemTemplate><tr><td><%# Eval("ProductID") %></td><td><%# Eval("ProductName") %></td><td><%# Eval("MemberPrice") %></td><td><%# Eval("Quantity") %></td></tr></ItemTemplate>
  <FooterTemplate></table></FooterTemplate>
</asp:Repeater>
<h3>赠品</h3>
<asp:Repeater ID="rptGiftItems" runat="server"><HeaderTemplate><ul></HeaderTemplate><ItemTemplate><li><%# string.Join(" | ", System.Array.ConvertAll(((System.Data.DataRowView)Container.DataItem).Row.ItemArray, o => Convert.ToString(o))) %></li></ItemTemplate><FooterTemplate></ul></FooterTemplate></asp:Repeater>
<h3>订单备注</h3>
<p><asp:TextBox ID="txtRemark" runat="server" TextMode="MultiLine" /> <asp:Button ID="btnSave" runat="server" Text="保存" OnClick="btnSave_Click" />
  <asp:Button ID="btnConfirm" runat="server" Text="确认订单" OnClick="btnConfirm_Click" />
  <asp:Button ID="btnCancel" runat="server" Text="取消订单" OnClick="btnCancel_Click" />
  取消/确认说明：<input type="text" name="cancelRemark" /> <input type="text" name="confirmRemark" /></p>
<p>配送：<asp:DropDownList ID="ddlShipping" runat="server" /> 支付：<asp:DropDownList ID="ddlOnlinePayment" runat="server" /> 自提点：<asp:DropDownList ID="ddlZtds" runat="server" /></p>
<%-- sign for the goods on the buyer's behalf / file the finished order (the page's type=ajax actions, by oid) --%>
<p><input type="button" value="确认签收" onclick="orderAct('ConfirmReceived')" /> <input type="button" value="完成(归档)" onclick="orderAct('OrderComplete')" /></p>
<script type="text/javascript">
function orderAct(a) {
  var x = new XMLHttpRequest();
  x.onreadystatechange = function () { if (x.readyState == 4) { alert(x.responseText); location.reload(); } };
  x.open("GET", "OrderModify.aspx?type=ajax&Action=" + a + "&oid=<%= order.OrderID %>&r=" + Math.random(), true); x.send(null);
}
</script>
<h3>收款</h3>
<asp:Repeater ID="rptReceivePay" runat="server"><HeaderTemplate><ul></HeaderTemplate><ItemTemplate><li><%# string.Join(" | ", System.Array.ConvertAll(((System.Data.DataRowView)Container.DataItem).Row.ItemArray, o => Convert.ToString(o))) %></li></ItemTemplate><FooterTemplate></ul></FooterTemplate></asp:Repeater>
<table>
  <tr><td>应收：</td><td><asp:TextBox ID="txtNeedPay" runat="server" /> 收款方式：<asp:DropDownList ID="ddlReceivePayment" runat="server" />
    <select name="receivePayMethod"><option value="1">线下</option><option value="2">预存款</option></select></td></tr>
  <tr><td>金额/时间：</td><td><input type="text" name="txtReceivePrice" value="<%= order.NeedPayMoney %>" /> <input type="text" name="txtReceivePayTime" /></td></tr>
  <tr><td>付款人：</td><td>户名<input type="text" name="txtReceiveReceiverName" /> 银行<input type="text" name="txtReceiveBank" /> 账号<input type="text" name="txtReceiveAccount" /></td></tr>
  <tr><td>收款账户：</td><td>银行<input type="text" name="txtReceivePayBank" /> 账号<input type="text" name="txtReceivePayAccount" /> 支付名称<input type="text" name="txtReceivePaymentName" /></td></tr>
  <tr><td>单号：</td><td><input type="text" name="txtReceiveOrderNo" value="<%= order.OrderNo %>" /> 外部交易号<input type="text" name="txtReceiveOutTradeNo" /> 备注<input type="text" name="txtReceiveRemark" /></td></tr>
  <tr><td></td><td><asp:Button ID="btnReceive" runat="server" Text="收款" OnClick="btnReceive_Click" /></td></tr>
</table>
<h3>退款</h3>
<asp:Repeater ID="rptRefund" runat="server"><HeaderTemplate><ul></HeaderTemplate><ItemTemplate><li><%# string.Join(" | ", System.Array.ConvertAll(((System.Data.DataRowView)Container.DataItem).Row.ItemArray, o => Convert.ToString(o))) %></li></ItemTemplate><FooterTemplate></ul></FooterTemplate></asp:Repeater>
<table>
  <tr><td>已付：</td><td><asp:TextBox ID="txtPaid" runat="server" /> 退款方式：<asp:DropDownList ID="ddlRefundPayment" runat="server" />
    <select name="refundpaymethod"><option value="1">线下</option><option value="2">预存款</option></select></td></tr>
  <tr><td>金额/时间：</td><td><input type="text" name="txtRefundPrice" /> <input type="text" name="txtRefundPayTime" /></td></tr>
  <tr><td>收款人：</td><td>户名<input type="text" name="txtRefundReceiverName" /> 银行<input type="text" name="txtRefundBank" /> 账号<input type="text" name="txtRefundAccount" /></td></tr>
  <tr><td>付款账户：</td><td>银行<input type="text" name="txtRefundPayBank" /> 账号<input type="text" name="txtRefundPayAccount" /> 支付名称<input type="text" name="txtRefundPaymentName" /></td></tr>
  <tr><td>外部交易号：</td><td><input type="text" name="txtRefundOutTradeNo" /> 备注<input type="text" name="txtRefundRemark" /></td></tr>
  <tr><td></td><td><asp:Button ID="btnRefund" runat="server" Text="退款" OnClick="btnRefund_Click" /></td></tr>
</table>
<h3>发货</h3>
<asp:Repeater ID="rptShippingGoods" runat="server"><HeaderTemplate><ul></HeaderTemplate><ItemTemplate><li><%# string.Join(" | ", System.Array.ConvertAll(((System.Data.DataRowView)Container.DataItem).Row.ItemArray, o => Convert.ToString(o))) %></li></ItemTemplate><FooterTemplate></ul></FooterTemplate></asp:Repeater>
<asp:Repeater ID="rptSendProduct" runat="server">
  <HeaderTemplate><table border="1" cellspacing="0"><tr><th>商品</th><th>发货数量</th></tr></HeaderTemplate>
  <ItemTemplate><tr><td><%# Eval("ProductName") %><input type="hidden" name="pdtID" value="<%# Eval("ProductID") %>" /><input type="hidden" name="goodsID" value="<%# Eval("GoodsID") %>" /><input type="hidden" name="pdtName" value="<%# Eval("ProductName") %>" /></td>
    <td><input type="text" name="pdtQuantity" size="4" value="<%# Eval("Quantity") %>" /></td></tr></ItemTemplate>
  <FooterTemplate></table></FooterTemplate>
</asp:Repeater>
<table>
  <tr><td>快递：</td><td><asp:DropDownList ID="ddlExpress" runat="server" /> 运单号：<asp:TextBox ID="txtTransNum" runat="server" />
    <input type="hidden" name="orderQuantity" id="orderQuantity" value="0" /><input type="hidden" name="txtShippingType" value="<%= order.ShippingType %>" /><input type="hidden" name="txtQueryUrl" value="" /></td></tr>
  <tr><td>运费：</td><td><input type="text" name="txtSendShippingPrice" value="<%= order.ShipPrice %>" /></td></tr>
  <tr><td>收货人：</td><td><input type="text" name="txtSendReceiverName" value="<%= order.ReceiverName %>" /> 电话<input type="text" name="txtSendReceiverPhone" value="<%= order.ReceiverPhone %>" />
    Email<input type="text" name="txtSendReceiverEmail" value="<%= order.ReceiverEmail %>" /></td></tr>
  <tr><td>地址：</td><td><input type="text" name="txtSendReceiverAddress" value="<%= order.ReceiverAddress %>" /> 邮编<input type="text" name="txtSendReceiverPostalCode" value="<%= order.ReceiverPostalcode %>" /></td></tr>
  <tr><td>备注：</td><td><textarea name="tarSendShippingRemark"></textarea></td></tr>
  <tr><td></td><td><asp:Button ID="btnSend" runat="server" Text="发货" OnClick="btnSend_Click" /></td></tr>
</table>
<h3>退货</h3>
<asp:Repeater ID="rptReturnGoods" runat="server"><HeaderTemplate><ul></HeaderTemplate><ItemTemplate><li><%# string.Join(" | ", System.Array.ConvertAll(((System.Data.DataRowView)Container.DataItem).Row.ItemArray, o => Convert.ToString(o))) %></li></ItemTemplate><FooterTemplate></ul></FooterTemplate></asp:Repeater>
<h3>评价</h3>
<asp:Repeater ID="rptReview" runat="server"><HeaderTemplate><ul></HeaderTemplate><ItemTemplate><li><%# string.Join(" | ", System.Array.ConvertAll(((System.Data.DataRowView)Container.DataItem).Row.ItemArray, o => Convert.ToString(o))) %></li></ItemTemplate><FooterTemplate></ul></FooterTemplate></asp:Repeater>
<h3>操作记录</h3>
<asp:Repeater ID="rptOrderOpLog" runat="server"><HeaderTemplate><ul></HeaderTemplate><ItemTemplate><li><%# string.Join(" | ", System.Array.ConvertAll(((System.Data.DataRowView)Container.DataItem).Row.ItemArray, o => Convert.ToString(o))) %></li></ItemTemplate><FooterTemplate></ul></FooterTemplate></asp:Repeater>
<script type="text/javascript">
// The order's quantity is the sum of the quantities still to send, as listed above.
(function () { var q = document.getElementsByName("pdtQuantity"), n = 0; for (var i = 0; i < q.length; i++) n += parseInt(q[i].defaultValue) || 0; document.getElementById("orderQuantity").value = n; })();
</script>
</form>
</body>
</html>
