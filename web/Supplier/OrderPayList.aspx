<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Supplier.OrderPayList" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="Modules/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="SupplierMenu" Src="Modules/SupplierMenu.ascx" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title></title></head>
<body>
<uc:Header ID="Header1" runat="server" />
<uc:SupplierMenu ID="SupplierMenu1" runat="server" />
<form id="Form1" runat="server">
<br />txtOrderID: <asp:TextBox ID="txtOrderID" runat="server" />
<br />ddlPayType: <asp:DropDownList ID="ddlPayType" runat="server" />
<br />ddlStatus: <asp:DropDownList ID="ddlStatus" runat="server" />
<br />txtStartTime: <asp:TextBox ID="txtStartTime" runat="server" />
<br />txtEndTime: <asp:TextBox ID="txtEndTime" runat="server" />
<asp:Button ID="btnSearch" runat="server" Text="查询" OnClick="btnSearch_Click" />
<asp:Button ID="btnReset" runat="server" Text="重置" />
<asp:DataList ID="dlOrderPay" runat="server">
  <HeaderTemplate>下单时间 | 订单号 | 金额 | 退款 | 佣金 | 实付 | 状态 | 操作</HeaderTemplate>
  <ItemTemplate><%# Eval("OrderTime") %> | <%# Eval("OrderNo") %> | <%# Eval("Amount", "{0:0.00}") %> | <%# Eval("Tuikuan", "{0:0.00}") %> | <%# Eval("YongJin", "{0:0.00}") %> | <%# Eval("ShiFu", "{0:0.00}") %> | <%# GetStatus(Convert.ToInt32(Eval("Status"))) %> | <%# GetViewOrderLink(Convert.ToString(Eval("OrderID"))) %></ItemTemplate>
</asp:DataList>
<asp:Panel ID="plPage" runat="server">
<asp:Label ID="lblPagerInfo" runat="server" /> <asp:Label ID="lbPage" runat="server" />
转到 <asp:TextBox ID="gopage" runat="server" Columns="3" /> 页 <asp:Button ID="go" runat="server" Text="GO" OnClick="go_Click" />
</asp:Panel>
<asp:Panel ID="plNoProduct" runat="server" Visible="false">没有找到相关记录</asp:Panel>
</form>
</body>
</html>
