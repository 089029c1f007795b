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
<asp:DropDownList ID="ddlArea" runat="server" />
<asp:DropDownList ID="ddlShipping" runat="server" />
<asp:Button ID="btnSet" runat="server" Text="btnSet" OnClick="btnSet_Click" />
<asp:Label ID="lblInfo" runat="server" />
<asp:DataGrid ID="dgShippingPrice" runat="server" />
<asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
</form>
</body>
</html>
