<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Store.Protect" %>
<%@ Register TagPrefix="uc" TagName="StoreNavBar" Src="Modules/StoreNavBar.ascx" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title><%= supplierDetail.SupplierName %></title></head>
<body>
<div class="header"><a href="../">网站首页</a></div>
<h1><%= supplierDetail.SupplierName %></h1>
<uc:StoreNavBar ID="StoreNavBar1" runat="server" />
<form id="form1" runat="server">
<h3>消费保障</h3>
</form>
</body>
</html>
