<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Supplier.OrderList" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="Modules/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="SupplierMenu" Src="Modules/SupplierMenu.ascx" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title></title></head>
<body>
<uc:Header ID="Header1" runat="server" />
<uc:SupplierMenu ID="SupplierMenu1" runat="server" />
<form id="Form1" runat="server">
订单号 <asp:TextBox ID="txtOrderNo" runat="server" />
收货人 <asp:TextBox ID="txtReceiverName" runat="server" />
状态 <asp:DropDownList ID="ddlStatus" runat="server">
  <asp:ListItem Value="-1">全部</asp:ListItem><asp:ListItem Value="0">待付款</asp:ListItem><asp:ListItem Value="1">待发货</asp:ListItem><asp:ListItem Value="2">已发货</asp:ListItem><asp:ListItem Value="3">已签收</asp:ListItem><asp:ListItem Value="4">交易完成</asp:ListItem><asp:ListItem Value="5">交易取消</asp:ListItem><asp:ListItem Value="6">交易失败</asp:ListItem>
</asp:DropDownList>
支付方式 <asp:DropDownList ID="ddlPayType" runat="server">
  <asp:ListItem Value="-1">全部</asp:ListItem><asp:ListItem Value="0">款到发货</asp:ListItem><asp:ListItem Value="1">货到付款</asp:ListItem>
</asp:DropDownList>
下单时间 <asp:TextBox ID="txtStartTime" runat="server" />
- <asp:TextBox ID="txtEndTime" runat="server" />
<asp:Button ID="btnSearch" runat="server" Text="查询" OnClick="btnSearch_Click" />
<asp:Button ID="btnReset" runat="server" Text="重置" OnClick="btnReset_Click" />
<table border="1">
<tr><th>订单号</th><th>订单金额</th><th>收货人</th><th>下单时间</th><th>配送时间</th><th>状态</th><th>操作</th></tr>
<asp:Repeater ID="rptOrder" runat="server">
  <ItemTemplate><tr>
    <td id="tdOrderNo" runat="server"><%# Eval("OrderNo") %></td>
    <td id="tdTotalPrice" runat="server"><%# Eval("TotalPrice", "{0:0.00}") %></td>
    <td id="tdReceiverName" runat="server"><%# Eval("ReceiverName") %></td>
    <td id="tdShipTime" runat="server"><%# Eval("OrderTime") %></td>
    <td id="tdPayTime" runat="server"><%# Eval("ShipTime") %></td>
    <td id="tdStatus" runat="server"><%# GetOrderStatus(Eval("PayType").ToString(), Eval("Status").ToString()) %><br /><%# GetPayType(Eval("PayType").ToString()) %></td>
    <td id="tdOperator" runat="server"><a href="OrderDetailView.aspx?orderid=<%# Eval("OrderID") %>">查看</a></td>
  </tr></ItemTemplate>
</asp:Repeater>
</table>
<asp:Panel ID="plPage" runat="server">
<asp:Label ID="lblPagerInfo" runat="server" /> <asp:Label ID="lbPage" runat="server" />
转到 <asp:TextBox ID="gopage" runat="server" Columns="3" /> 页 <asp:Button ID="go" runat="server" Text="GO" OnClick="go_Click" />
</asp:Panel>
<asp:Panel ID="plNoProduct" runat="server" Visible="false">没有找到相关记录</asp:Panel>
</form>
</body>
</html>
