<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.OrderList" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>订单列表</title>
</head>
<body>
<form id="Form1" runat="server">
<h2>订单列表<asp:Label ID="lblTitleInfo" runat="server" /></h2>
<table>
  <tr><td>关键字：</td><td><asp:DropDownList ID="ddlKeyType" runat="server">
      <asp:ListItem Value="1">订单号</asp:ListItem>
      <asp:ListItem Value="2">收货人</asp:ListItem>
      <asp:ListItem Value="3">收货人电话</asp:ListItem>
      <asp:ListItem Value="4">供应商名称</asp:ListItem>
      <asp:ListItem Value="5">供应商ID</asp:ListItem>
    </asp:DropDownList> <asp:TextBox ID="txtKeyword" runat="server" /></td></tr>
  <tr><td>订单状态：</td><td><select name="ustatus" id="ustatus">
      <option value="">全部</option><option value="1">未付款/未发货</option><option value="2">已付款</option><option value="3">货到付款/未发货</option>
      <option value="4">货到付款/待发货</option><option value="5">已发货</option><option value="6">已收货</option><option value="7">7</option>
      <option value="8">8</option><option value="10">10</option><option value="11">11</option><option value="12">12</option></select>
    支付方式：<select name="ddlPayType" id="ddlPayType"><option value="0"><%= GetPayment() %></select>
    配送方式：<select name="selShipType" id="selShipType"><%= GetShips() %></select></td></tr>
  <tr><td>确认/付款/发货/完成/取消：</td><td>
    <asp:DropDownList ID="ddlConfirmed" runat="server"><asp:ListItem Value="-1">全部</asp:ListItem><asp:ListItem Value="1">已确认</asp:ListItem><asp:ListItem Value="0">未确认</asp:ListItem></asp:DropDownList>
    <asp:DropDownList ID="ddlPayed" runat="server"><asp:ListItem Value="-1">全部</asp:ListItem><asp:ListItem Value="1">已付款</asp:ListItem><asp:ListItem Value="0">未付款</asp:ListItem></asp:DropDownList>
    <asp:DropDownList ID="ddlShipped" runat="server"><asp:ListItem Value="-1">全部</asp:ListItem><asp:ListItem Value="1">已发货</asp:ListItem><asp:ListItem Value="0">未发货</asp:ListItem></asp:DropDownList>
    <asp:DropDownList ID="ddlFinished" runat="server"><asp:ListItem Value="-1">全部</asp:ListItem><asp:ListItem Value="1">已完成</asp:ListItem><asp:ListItem Value="0">未完成</asp:ListItem></asp:DropDownList>
    <asp:DropDownList ID="ddlCancelled" runat="server"><asp:ListItem Value="-1">全部</asp:ListItem><asp:ListItem Value="1">已取消</asp:ListItem><asp:ListItem Value="0">未取消</asp:ListItem></asp:DropDownList></td></tr>
  <tr><td>下单时间：</td><td><asp:TextBox ID="txtDateFrom" runat="server" /> - <asp:TextBox ID="txtDateTo" runat="server" /></td></tr>
  <tr><td></td><td><asp:Button ID="btnSearch" runat="server" Text="搜索" OnClientClick="loadOrders(1); return false;" />
    <asp:Button ID="btnUpdateManagers" runat="server" Text="分配订单" OnClientClick="assignManager(); return false;" />
    <asp:Button ID="btnDelete" runat="server" Text="删除选中" OnClientClick="deleteOrders(); return false;" />
    <asp:Button ID="bt_print" runat="server" Text="打印列表" OnClick="bt_print_Click" />
    <% if (CanExportOrder) { %><asp:Button ID="bt_ExportPart" runat="server" Text="导出选中" OnClick="bt_ExportPart_Click" />
    <asp:Button ID="bt_Export" runat="server" Text="导出全部" OnClick="bt_Export_Click" /><% } %></td></tr>
</table>
<input type="hidden" id="Hidden1" runat="server" />
<div id="orderList"></div>
<script type="text/javascript">
function fld(id) { var e = document.getElementById(id); return e ? e.value : ""; }
function loadOrders(page) {
  var b = "ddlKeyType=" + encodeURIComponent(fld("<%= ddlKeyType.ClientID %>")) + "&txtKeyword=" + encodeURIComponent(fld("<%= txtKeyword.ClientID %>"))
    + "&ustatus=" + fld("ustatus") + "&ddlPayType=" + fld("ddlPayType") + "&selShipType=" + fld("selShipType")
    + "&txtStartTime=" + encodeURIComponent(fld("<%= txtDateFrom.ClientID %>")) + "&txtEndTime=" + encodeURIComponent(fld("<%= txtDateTo.ClientID %>"));
  var x = new XMLHttpRequest();
  x.onreadystatechange = function () {
    if (x.readyState != 4) return;
    var html;
    try {
      var d = eval("(" + x.responseText + ")"), rows = d.Orders || [];
      html = "<p>共 " + d.totalCount + " 个订单</p><table border='1' cellspacing='0'><tr><th></th><th>订单号</th><th>下单时间</th><th>收货人</th><th>金额</th><th>状态</th><th>操作</th></tr>";
      for (var i = 0; i < rows.length; i++) {
        var r = rows[i];
        html += "<tr><td><input type='checkbox' name='chkItem' value='" + r.OrderID + "' /></td><td>" + r.OrderNo + "</td><td>" + r.OrderTime + "</td><td>" + r.ReceiverName
          + "</td><td>" + r.TotalPrice + "</td><td>" + r.Status + "</td><td><a href='OrderModify.aspx?OrderID=" + r.OrderID + "'>处理</a></td></tr>";
      }
      html += "</table><a href='javascript:loadOrders(" + Math.max(1, page - 1) + ")'>上一页</a> <a href='javascript:loadOrders(" + (page + 1) + ")'>下一页</a>";
    } catch (e) { html = "<pre>" + x.responseText.replace(/</g, "&lt;") + "</pre>"; }
    document.getElementById("orderList").innerHTML = html;
  };
  x.open("POST", "OrderList.aspx?type=ajax&Action=BindOrderList&Page=" + page, true);
  x.setRequestHeader("Content-Type", "application/x-www-form-urlencoded");
  x.send(b);
}
function checkedIds() {
  var c = document.getElementsByName("chkItem"), a = [];
  for (var i = 0; i < c.length; i++) if (c[i].checked) a.push(c[i].value);
  return a.join(",");
}
function deleteOrders() {
  var ids = checkedIds(); if (!ids || !confirm("删除选中订单？")) return;
  var x = new XMLHttpRequest();
  x.onreadystatechange = function () { if (x.readyState == 4) { alert(x.responseText); loadOrders(1); } };
  x.open("GET", "OrderList.aspx?type=ajax&Action=DeleteOrdersAjax&ids=" + ids + "&r=" + Math.random(), true); x.send(null);
}
function assignManager() {
  var ids = checkedIds(), m = prompt("管理员ID："); if (!ids || !m) return;
  var info = ids.split(",").map(function (id) { return id + "," + m; }).join("|");
  var x = new XMLHttpRequest();
  x.onreadystatechange = function () { if (x.readyState == 4) { alert(x.responseText); loadOrders(1); } };
  x.open("GET", "OrderList.aspx?type=ajax&Action=UpdateManagerAjax&ManagerInfo=" + encodeURIComponent(info) + "&r=" + Math.random(), true); x.send(null);
}
loadOrders(1);
</script>
</form>
</body>
</html>
