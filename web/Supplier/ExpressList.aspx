<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Supplier.ExpressList" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="Modules/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="SupplierMenu" Src="Modules/SupplierMenu.ascx" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title></title></head>
<body>
<uc:Header ID="Header1" runat="server" />
<uc:SupplierMenu ID="SupplierMenu1" runat="server" />
<form id="Form1" runat="server">
<asp:DataList ID="dlExpress" runat="server">
  <ItemTemplate><%# Container.DataItem is System.Data.DataRowView ? string.Join(" | ", ((System.Data.DataRowView)Container.DataItem).Row.ItemArray) : Container.DataItem %><br /></ItemTemplate>
</asp:DataList>
</form>
</body>
</html>
