<%@ Control Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.Modules.SupplierMenu" %>
<div class="suppliermenu">
<b><%= HttpUtility.HtmlEncode(user.Name) %></b>
<a href="SupplierLogin.aspx">商家登录</a> | <a href="Supplier/default.aspx">商家中心</a> | <a href="Supplier/ProductList.aspx">商品管理</a> | <a href="Supplier/OrderList.aspx">订单管理</a> | <a href="Supplier/SupplierInfo.aspx">店铺信息</a>
</div>
