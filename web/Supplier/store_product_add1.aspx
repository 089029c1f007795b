<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Supplier.store_product_add1" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="Modules/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="SupplierMenu" Src="Modules/SupplierMenu.ascx" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>发布商品：选择分类</title></head>
<body>
<uc:Header ID="Header1" runat="server" />
<uc:SupplierMenu ID="SupplierMenu1" runat="server" />
<h2>发布商品：选择商品分类</h2>
<form method="get" action="store_product_add2.aspx">
分类编号 <input type="text" name="catid" /> <input type="submit" value="下一步" />
(<a href="get_all_category.aspx" target="_blank">全部分类</a>)
</form>
</body>
</html>
