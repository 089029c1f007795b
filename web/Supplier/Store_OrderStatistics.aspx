<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Supplier.OrderStatistics" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="Modules/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="SupplierMenu" Src="Modules/SupplierMenu.ascx" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title></title></head>
<body>
<uc:Header ID="Header1" runat="server" />
<uc:SupplierMenu ID="SupplierMenu1" runat="server" />
<form id="Form1" runat="server">
<br />rdlStatisticsType: <asp:RadioButtonList ID="rdlStatisticsType" runat="server" OnSelectedIndexChanged="rdlStatisticsType_SelectedIndexChanged" AutoPostBack="true" RepeatLayout="Flow"><asp:ListItem Value="0" Selected="True">按日统计</asp:ListItem><asp:ListItem Value="1">按月统计</asp:ListItem></asp:RadioButtonList>
<asp:DataList ID="dlOrderStatistics" runat="server">
  <HeaderTemplate>日期 | 订单数 | 订单金额 | 已付款订单数 | 已付款金额 | 取消订单数</HeaderTemplate>
  <ItemTemplate><%# Eval("StatDate") %> | <%# Eval("OrderCount") %> | <%# Eval("OrderAmount", "{0:0.00}") %> | <%# Eval("PaidCount") %> | <%# Eval("PaidAmount", "{0:0.00}") %> | <%# Eval("CancelCount") %></ItemTemplate>
</asp:DataList>
<% if (dt != null && dt.Rows.Count > 0) { %><div id="total">合计: 订单数 <%= dt.Rows[0]["OrderCount"] %> | 订单金额 <%= string.Format("{0:0.00}", dt.Rows[0]["OrderAmount"]) %> | 已付款订单数 <%= dt.Rows[0]["PaidCount"] %> | 已付款金额 <%= string.Format("{0:0.00}", dt.Rows[0]["PaidAmount"]) %> | 取消订单数 <%= dt.Rows[0]["CancelCount"] %></div><% } %>
<asp:Panel ID="plPage" runat="server"></asp:Panel>
<asp:Label ID="lblPagerInfo" runat="server" />
<br />gopage: <asp:TextBox ID="gopage" runat="server" />
<asp:Button ID="go" runat="server" Text="GO" />
<asp:Label ID="lbPage" runat="server" />
<asp:Panel ID="plNoProduct" runat="server" Visible="false">没有找到相关记录</asp:Panel>
</form>
</body>
</html>
