<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Supplier.OrderStatistics" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="Modules/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="SupplierMenu" Src="Modules/SupplierMenu.ascx" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title></title></head>
<body>
<uc:Header ID="Header1" runat="server" />
<uc:SupplierMenu ID="SupplierMenu1" runat="server" />
<form id="Form1" runat="server">
<br />rdlStatisticsType: <asp:RadioButtonList ID="rdlStatisticsType" runat="server" OnSelectedIndexChanged="rdlStatisticsType_SelectedIndexChanged" AutoPostBack="true" />
<asp:DataList ID="dlOrderStatistics" runat="server">
  <ItemTemplate><%# Container.DataItem is System.Data.DataRowView ? string.Join(" | ", ((System.Data.DataRowView)Container.DataItem).Row.ItemArray) : Container.DataItem %><br /></ItemTemplate>
</asp:DataList>
<asp:Panel ID="plPage" runat="server"></asp:Panel>
<asp:Label ID="lblPagerInfo" runat="server" />
<br />gopage: <asp:TextBox ID="gopage" runat="server" />
<asp:Button ID="go" runat="server" Text="GO" />
<asp:Label ID="lbPage" runat="server" />
<asp:Panel ID="plNoProduct" runat="server" Visible="false">没有找到相关记录</asp:Panel>
</form>
</body>
</html>
