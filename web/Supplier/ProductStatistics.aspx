<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Supplier.ProductStatistics" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="Modules/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="SupplierMenu" Src="Modules/SupplierMenu.ascx" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title></title></head>
<body>
<uc:Header ID="Header1" runat="server" />
<uc:SupplierMenu ID="SupplierMenu1" runat="server" />
<form id="Form1" runat="server">
<br />txtPdtID: <asp:TextBox ID="txtPdtID" runat="server" />
<br />txtStartTime: <asp:TextBox ID="txtStartTime" runat="server" />
<br />txtEndTime: <asp:TextBox ID="txtEndTime" runat="server" />
<asp:Button ID="btnSearch" runat="server" Text="查询" OnClick="btnSearch_Click" />
<asp:Button ID="btnReset" runat="server" Text="重置" />
<asp:DataList ID="dlPdtStatistics" runat="server">
  <HeaderTemplate>编号 | 商品 | 货号 | 会员价 | 市场价 | 销量 | 销售额 | 订单数 | 最后下单 | 详情</HeaderTemplate>
  <ItemTemplate><%# Eval("ProductID") %> | <%# Eval("ProductName") %> | <%# Eval("ProductNo") %> | <%# Eval("MemberPrice", "{0:0.00}") %> | <%# Eval("MarketPrice", "{0:0.00}") %> | <%# Eval("SaleNum") %> | <%# Eval("SaleMoney", "{0:0.00}") %> | <%# Eval("OrderNum") %> | <%# Eval("LastTime") %> | <%# GetProductStatisticsDetailLink(Convert.ToString(Eval("ProductID")), Convert.ToString(Eval("LastTime")), GetLastDate(), DateTime.Now.ToString("yyyy-MM-dd")) %></ItemTemplate>
</asp:DataList>
<asp:Panel ID="plPage" runat="server">
<asp:Label ID="lblPagerInfo" runat="server" /> <asp:Label ID="lbPage" runat="server" />
转到 <asp:TextBox ID="gopage" runat="server" Columns="3" /> 页 <asp:Button ID="go" runat="server" Text="GO" OnClick="go_Click" />
</asp:Panel>
<asp:Panel ID="plNoProduct" runat="server" Visible="false">没有找到相关记录</asp:Panel>
</form>
</body>
</html>
