<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Supplier.Default" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="Modules/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="SupplierMenu" Src="Modules/SupplierMenu.ascx" %>
<%@ Register TagPrefix="uc" TagName="Helper" Src="Modules/Helper.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="Modules/Footer.ascx" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>商家中心</title></head>
<body>
<uc:Header ID="Header1" runat="server" />
<uc:SupplierMenu ID="SupplierMenu1" runat="server" />
<h2>商家中心</h2>
<p>欢迎，<%= CurrentSupplier.RealName %>。店铺：<a href="../Store/Default.aspx?sid=<%= CurrentSupplier.SupplierID %>">我的店铺</a></p>
<h3>热销商品</h3>
<% BindTopSaleProduct(5); %>
<asp:DataGrid ID="dgProductList" runat="server" AutoGenerateColumns="false">
  <Columns>
    <asp:BoundColumn DataField="ProductNo" HeaderText="编号" />
    <asp:BoundColumn DataField="ProductName" HeaderText="名称" />
    <asp:BoundColumn DataField="SaleNum" HeaderText="销量" />
  </Columns>
</asp:DataGrid>
<uc:Helper ID="Helper1" runat="server" />
<uc:Footer ID="Footer1" runat="server" />
</body>
</html>
