<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Store.ShopEval" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="Modules/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="Helper" Src="Modules/Helper.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="Modules/Footer.ascx" %>
<%@ Register TagPrefix="uc" TagName="StoreNavBar" Src="Modules/StoreNavBar.ascx" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title><%= supplierDetail.SupplierName %></title></head>
<body>
<uc:Header ID="Header1" runat="server" />
<h1><%= supplierDetail.SupplierName %></h1>
<uc:StoreNavBar ID="StoreNavBar1" runat="server" />
<form id="form1" runat="server">
<h3>店铺评价</h3>
<asp:Label ID="lblTopPage" runat="server" />
<asp:DropDownList ID="ddlSort" runat="server" />
<asp:Repeater ID="rptShopEval" runat="server">
  <ItemTemplate><div class="eval"><b><%# Eval("MemberName") %></b> <%# Eval("AddTime") %> 评分：<%# Eval("PingFen") %><br /><%# Eval("Title") %><br /><%# Eval("Body") %></div></ItemTemplate>
</asp:Repeater>
<asp:Panel ID="plPage" runat="server"><asp:Label ID="lbPage" runat="server" /></asp:Panel>
</form>
<uc:Helper ID="Helper1" runat="server" />
<uc:Footer ID="Footer1" runat="server" />
</body>
</html>
