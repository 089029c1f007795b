<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Supplier.Store_Category_List" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="Modules/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="SupplierMenu" Src="Modules/SupplierMenu.ascx" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title></title></head>
<body>
<uc:Header ID="Header1" runat="server" />
<uc:SupplierMenu ID="SupplierMenu1" runat="server" />
<form id="Form1" runat="server">
<br />showSum: <asp:DropDownList ID="showSum" runat="server" />
<table id="catList">
<tr><th>分类名称</th><th>编号</th><th>子分类数</th><th>排序</th><th>显示</th><th>操作</th></tr>
<% CheckLogin(); GetAllSubCategory(CurrentSupplier.SupplierID); %>
</table>
</form>
</body>
</html>
