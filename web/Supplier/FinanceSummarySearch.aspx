<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Supplier.FinanceSummarySearch" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="Modules/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="SupplierMenu" Src="Modules/SupplierMenu.ascx" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title></title></head>
<body>
<uc:Header ID="Header1" runat="server" />
<uc:SupplierMenu ID="SupplierMenu1" runat="server" />
<form id="Form1" runat="server">
<asp:DropDownList ID="ddlStatus" runat="server" />
<asp:DropDownList ID="ddlPeriod" runat="server" />
<asp:TextBox ID="txtOrderNo" runat="server" />
<asp:Button ID="btnSearch" runat="server" Text="btnSearch" OnClick="btnSearch_Click" />
<asp:Button ID="btnReset" runat="server" Text="btnReset" OnClick="btnReset_Click" />
<asp:DataList ID="dlFinanceSummary" runat="server">
  <ItemTemplate><%# Container.DataItem is System.Data.DataRowView ? string.Join(" | ", ((System.Data.DataRowView)Container.DataItem).Row.ItemArray) : Container.DataItem %><br /></ItemTemplate>
</asp:DataList>
<asp:Panel ID="plPage" runat="server"></asp:Panel>
<asp:Label ID="lblPagerInfo" runat="server" />
<asp:TextBox ID="gopage" runat="server" />
<asp:Button ID="go" runat="server" Text="go" OnClick="go_Click" />
<asp:Label ID="lbPage" runat="server" />
<asp:Panel ID="plNoProduct" runat="server" Visible="false"></asp:Panel>
</form>
</body>
</html>
