<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.SupplierCenter" %>
<%@ Register TagPrefix="uc1" TagName="Header" Src="Modules/Header.ascx" %>
<%@ Register TagPrefix="uc1" TagName="SupplierMenu" Src="Modules/SupplierMenu.ascx" %>
<%@ Register TagPrefix="uc1" TagName="Helper" Src="Modules/Helper.ascx" %>
<%@ Register TagPrefix="uc1" TagName="Footer" Src="Modules/Footer.ascx" %>
<html>
<head><title>SupplierCenter</title></head>
<body>
<form id="Form1" method="post" runat="server">
<uc1:Header id="Header1" runat="server" />
<uc1:SupplierMenu id="SupplierMenu1" runat="server" />
<h3>热销商品</h3>
<% BindTopSaleProduct(5); %>
<asp:DataGrid id="dgProductList" runat="server" AutoGenerateColumns="false">
  <Columns>
    <asp:HyperLinkColumn DataTextField="ProductName" DataNavigateUrlField="ProductID" DataNavigateUrlFormatString="product-{0}.html" HeaderText="商品" />
    <asp:BoundColumn DataField="MemberPrice" DataFormatString="{0:0.00}" HeaderText="价格" />
  </Columns>
</asp:DataGrid>
<uc1:Helper id="Helper1" runat="server" />
<uc1:Footer id="Footer1" runat="server" />
</form>
</body>
</html>
