<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Supplier.OrderDetailView" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="Modules/Footer.ascx" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="Modules/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="Helper" Src="Modules/Helper.ascx" %>
<%@ Register TagPrefix="uc" TagName="SupplierMenu" Src="Modules/SupplierMenu.ascx" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title></title></head>
<body>
<uc:Header ID="Header1" runat="server" />
<uc:SupplierMenu ID="SupplierMenu1" runat="server" />
<form id="Form1" runat="server">
<asp:Label ID="lblTitleInfo" runat="server" />
<asp:Label ID="lblProcedure" runat="server" />
<asp:Repeater ID="rptOrderOpt" runat="server">
  <ItemTemplate><%# Container.DataItem is System.Data.DataRowView ? string.Join(" | ", ((System.Data.DataRowView)Container.DataItem).Row.ItemArray) : Container.DataItem %><br /></ItemTemplate>
</asp:Repeater>
<asp:Repeater ID="rptProduct" runat="server">
  <ItemTemplate><%# Container.DataItem is System.Data.DataRowView ? string.Join(" | ", ((System.Data.DataRowView)Container.DataItem).Row.ItemArray) : Container.DataItem %><br /></ItemTemplate>
</asp:Repeater>
<uc:Helper ID="Helper" runat="server" />
<uc:Footer ID="Footer" runat="server" />
<asp:Button ID="btnConfirm" runat="server" Text="btnConfirm" OnClick="btnConfirm_Click" />
<asp:DropDownList ID="ddlExpress" runat="server" />
<asp:TextBox ID="txtTransNum" runat="server" />
<asp:DropDownList ID="ddlShippingName" runat="server" />
<asp:Repeater ID="rptSendProduct" runat="server">
  <ItemTemplate><%# Container.DataItem is System.Data.DataRowView ? string.Join(" | ", ((System.Data.DataRowView)Container.DataItem).Row.ItemArray) : Container.DataItem %><br /></ItemTemplate>
</asp:Repeater>
<asp:Button ID="btnSend" runat="server" Text="btnSend" OnClick="btnSend_Click" />
<asp:Button ID="btnCancel" runat="server" Text="btnCancel" OnClick="btnCancel_Click" />
</form>
</body>
</html>
