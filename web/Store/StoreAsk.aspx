<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Store.StoreAsk" %>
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
<h3>最新咨询</h3>
<asp:Repeater ID="rptNewPdtAsk" runat="server">
  <ItemTemplate><div class="ask"><b><%# Eval("MemberName") %></b> <%# Eval("AddTime") %><br />问：<%# Eval("Body") %><br />答：<%# Eval("Reply") %></div></ItemTemplate>
</asp:Repeater>
<asp:Repeater ID="Repeater1" runat="server">
  <ItemTemplate><%# Container.DataItem is System.Data.DataRowView ? string.Join(" | ", ((System.Data.DataRowView)Container.DataItem).Row.ItemArray) : Container.DataItem %><br /></ItemTemplate>
</asp:Repeater>
</form>
<uc:Helper ID="Helper1" runat="server" />
<uc:Footer ID="Footer1" runat="server" />
</body>
</html>
