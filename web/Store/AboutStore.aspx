<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Store.AboutStore" %>
<%@ Register TagPrefix="uc" TagName="StoreNavBar" Src="Modules/StoreNavBar.ascx" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title><%= supplierDetail.SupplierName %></title></head>
<body>
<div class="header"><a href="../">网站首页</a></div>
<h1><%= supplierDetail.SupplierName %></h1>
<uc:StoreNavBar ID="StoreNavBar1" runat="server" />
<h3>店铺介绍</h3>
<div><%= supplierDetail.Description %></div>
<p>地址：<%= supplierDetail.Address %></p>
<div><%= supplierDetail.ContactInfo %></div>
</body>
</html>
