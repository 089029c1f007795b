<%@ Control Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Store.Modules.StoreNavBar" %>
<div class="storenav">
<% if (supplierDetail != null) { %><a href="Default.aspx?sid=<%= supplierDetail.SupplierID %>">店铺首页</a> | <a href="AboutStore.aspx?sid=<%= supplierDetail.SupplierID %>">店铺介绍</a> | <a href="ShopEval.aspx?sid=<%= supplierDetail.SupplierID %>">店铺评价</a> | <a href="StoreAsk.aspx?sid=<%= supplierDetail.SupplierID %>">商品咨询</a> | <a href="Protect.aspx?sid=<%= supplierDetail.SupplierID %>">消费保障</a><% } %>
<asp:Repeater ID="rptNavBar" runat="server">
  <ItemTemplate> | <a href="<%# Eval("Link") %>" target="<%# Eval("Target") %>"><%# Eval("NavBarName") %></a></ItemTemplate>
</asp:Repeater>
</div>
