<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Supplier.store_product_add2" %>
<%@ Register TagPrefix="FTB" Namespace="FreeTextBoxControls" Assembly="FreeTextBoxControls" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="Modules/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="SupplierMenu" Src="Modules/SupplierMenu.ascx" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title></title></head>
<body>
<uc:Header ID="Header1" runat="server" />
<uc:SupplierMenu ID="SupplierMenu1" runat="server" />
<form id="form1" runat="server">
<asp:DropDownList ID="ddlStatus" runat="server" />
<asp:TextBox ID="tbName" runat="server" />
<asp:TextBox ID="tbSubName" runat="server" />
<asp:TextBox ID="tbStoreNo" runat="server" />
<asp:DropDownList ID="ddlBrand" runat="server" />
<asp:TextBox ID="tbWeight" runat="server" />
<asp:Label ID="lbProps" runat="server" />
<asp:Label ID="lbParas" runat="server" />
<FTB:FreeTextBox ID="ftbContent" runat="server" />
<FTB:FreeTextBox ID="ftbPackingList" runat="server" />
<FTB:FreeTextBox ID="ftbAfterService" runat="server" />
<asp:TextBox ID="tbMarketPrice" runat="server" />
<asp:TextBox ID="tbMemberPrice" runat="server" />
<asp:TextBox ID="tbStorage" runat="server" />
<asp:DropDownList ID="ddlSubCategory" runat="server" />
<asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
</form>
</body>
</html>
