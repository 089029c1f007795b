<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Supplier.BalanceOrderList" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="Modules/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="SupplierMenu" Src="Modules/SupplierMenu.ascx" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title></title></head>
<body>
<uc:Header ID="Header1" runat="server" />
<uc:SupplierMenu ID="SupplierMenu1" runat="server" />
<form id="Form1" runat="server">
<asp:DataList ID="dlFinanceDetail" runat="server">
  <HeaderTemplate>下单时间 | 订单号 | 金额 | 退款 | 佣金 | 实付 | 状态 | 操作</HeaderTemplate>
  <ItemTemplate><%# Eval("OrderTime") %> | <%# Eval("OrderNo") %> | <%# Eval("Amount", "{0:0.00}") %> | <%# Eval("Tuikuan", "{0:0.00}") %> | <%# Eval("YongJin", "{0:0.00}") %> | <%# Eval("ShiFu", "{0:0.00}") %> | <%# GetStatus(Convert.ToString(Eval("Status"))) %> | <%# CreateLink(Convert.ToString(Eval("OrderID"))) %></ItemTemplate>
</asp:DataList>
<asp:Panel ID="plPage" runat="server">
<asp:Label ID="lblPagerInfo" runat="server" /> <asp:Label ID="lbPage" runat="server" />
转到 <asp:TextBox ID="gopage" runat="server" Columns="3" /> 页 <asp:Button ID="go" runat="server" Text="GO" OnClick="go_Click" />
</asp:Panel>
<asp:Panel ID="plNoOrder" runat="server" Visible="false">没有找到相关记录</asp:Panel>
</form>
</body>
</html>
