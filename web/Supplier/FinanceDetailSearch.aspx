<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Supplier.FinanceDetailSearch" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="Modules/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="SupplierMenu" Src="Modules/SupplierMenu.ascx" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title></title></head>
<body>
<uc:Header ID="Header1" runat="server" />
<uc:SupplierMenu ID="SupplierMenu1" runat="server" />
<asp:Label ID="lblTitleInfo" runat="server" />
<asp:DataList ID="dlBalanceDetail" runat="server">
  <HeaderTemplate>金额 | 退款 | 佣金 | 实付 | 状态 | 明细</HeaderTemplate>
  <ItemTemplate><%# Eval("Amount", "{0:0.00}") %> | <%# Eval("TuiKuan", "{0:0.00}") %> | <%# Eval("YongJin", "{0:0.00}") %> | <%# Eval("ShiFu", "{0:0.00}") %> | <%# GetStatus(Convert.ToInt32(Eval("Status"))) %> | <a href="EnvelopeList.aspx?status=<%# Eval("Status") %>">查看</a></ItemTemplate>
</asp:DataList>
</body>
</html>
