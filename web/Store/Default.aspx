<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Store.Default" %>
<%@ Register TagPrefix="uc" TagName="StoreNavBar" Src="Modules/StoreNavBar.ascx" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title></title></head>
<body>
<uc:StoreNavBar ID="StoreNavBar1" runat="server" />
<form id="form1" runat="server">
<asp:TextBox ID="txtkey" runat="server" />
<asp:DropDownList ID="ddlTopCategory" runat="server" />
<asp:Button ID="btnSearch" runat="server" Text="btnSearch" OnClick="btnSearch_Click" />
<asp:Repeater ID="rptHotPdt" runat="server">
  <ItemTemplate><%# Container.DataItem is System.Data.DataRowView ? string.Join(" | ", ((System.Data.DataRowView)Container.DataItem).Row.ItemArray) : Container.DataItem %><br /></ItemTemplate>
</asp:Repeater>
<asp:Repeater ID="rptNewPdt" runat="server">
  <ItemTemplate><%# Container.DataItem is System.Data.DataRowView ? string.Join(" | ", ((System.Data.DataRowView)Container.DataItem).Row.ItemArray) : Container.DataItem %><br /></ItemTemplate>
</asp:Repeater>
<asp:Repeater ID="rptFloor" runat="server">
  <ItemTemplate><%# Container.DataItem is System.Data.DataRowView ? string.Join(" | ", ((System.Data.DataRowView)Container.DataItem).Row.ItemArray) : Container.DataItem %><br /></ItemTemplate>
</asp:Repeater>
<asp:Repeater ID="rptFloorPdt" runat="server">
  <ItemTemplate><%# Container.DataItem is System.Data.DataRowView ? string.Join(" | ", ((System.Data.DataRowView)Container.DataItem).Row.ItemArray) : Container.DataItem %><br /></ItemTemplate>
</asp:Repeater>
<asp:DataList ID="dlProducts" runat="server">
  <ItemTemplate><%# Container.DataItem is System.Data.DataRowView ? string.Join(" | ", ((System.Data.DataRowView)Container.DataItem).Row.ItemArray) : Container.DataItem %><br /></ItemTemplate>
</asp:DataList>
<asp:Panel ID="plPage" runat="server"></asp:Panel>
<asp:Label ID="lblPagerInfo" runat="server" />
<asp:Label ID="lbPage" runat="server" />
<asp:Panel ID="plNoProduct" runat="server" Visible="false"></asp:Panel>
</form>
</body>
</html>
