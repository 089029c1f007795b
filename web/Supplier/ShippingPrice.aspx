<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Supplier.ShippingPrice" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="Modules/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="SupplierMenu" Src="Modules/SupplierMenu.ascx" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title></title></head>
<body>
<uc:Header ID="Header1" runat="server" />
<uc:SupplierMenu ID="SupplierMenu1" runat="server" />
<form id="Form1" runat="server">
<asp:Label ID="lblAction" runat="server" />
<br />ddlArea: <asp:DropDownList ID="ddlArea" runat="server" />
<br />ddlShipping: <asp:DropDownList ID="ddlShipping" runat="server" />
<asp:Button ID="btnSet" runat="server" Text="设置" OnClick="btnSet_Click" />
<asp:Label ID="lblInfo" runat="server" />
<asp:DataGrid ID="dgShippingPrice" runat="server" AutoGenerateColumns="false">
  <Columns>
    <asp:TemplateColumn HeaderText="地区"><ItemTemplate><%# Container.DataItem is System.Data.DataRowView ? ((System.Data.DataRowView)Container.DataItem).Row[0] : "" %></ItemTemplate></asp:TemplateColumn>
    <asp:TemplateColumn HeaderText="配送公式"><ItemTemplate><asp:TextBox ID="txtExpression" runat="server" /></ItemTemplate></asp:TemplateColumn>
  </Columns>
</asp:DataGrid>
<asp:Button ID="btnSave" runat="server" Text="保存" OnClick="btnSave_Click" />
</form>
</body>
</html>
