<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Supplier.ProductStatisticsDetail" %>
<%@ Register TagPrefix="DCWC" Namespace="Dundas.Charting.WebControl" Assembly="DundasWebChart" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="Modules/Footer.ascx" %>
<%@ Register TagPrefix="uc" TagName="Helper" Src="Modules/Helper.ascx" %>
<%@ Register TagPrefix="uc" TagName="SupplierMenu" Src="Modules/SupplierMenu.ascx" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title></title></head>
<body>
<uc:SupplierMenu ID="SupplierMenu1" runat="server" />
<form id="Form1" runat="server">
<asp:Repeater ID="rptProductInfo" runat="server">
  <ItemTemplate><%# Eval("ProductID") %> | <%# Eval("ProductName") %> | <%# Eval("CName") %> | <%# Eval("MemberPrice", "{0:0.00}") %> | <%# Eval("MarketPrice", "{0:0.00}") %><br /></ItemTemplate>
</asp:Repeater>
<br />txtStartTime: <asp:TextBox ID="txtStartTime" runat="server" />
<br />txtEndTime: <asp:TextBox ID="txtEndTime" runat="server" />
<asp:Button ID="btnSearch" runat="server" Text="查询" OnClick="btnSearch_Click" />
<DCWC:Chart ID="Chart1" runat="server" />
<uc:Helper ID="Helper" runat="server" />
<uc:Footer ID="Footer" runat="server" />
<asp:Button ID="go" runat="server" Text="GO" OnClick="go_Click" />
</form>
</body>
</html>
