<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Supplier.SupplierInfo" %>
<%@ Register TagPrefix="FTB" Namespace="FreeTextBoxControls" Assembly="FreeTextBoxControls" %>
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
<asp:TextBox ID="txtName" runat="server" />
<asp:TextBox ID="txtPassword" runat="server" TextMode="Password" />
<asp:TextBox ID="txtPassword2" runat="server" TextMode="Password" />
<asp:TextBox ID="txtExpireTime" runat="server" />
<input type="file" id="fileBanner" name="fileBanner" runat="server" />
<input type="file" id="fileLogo" name="fileLogo" runat="server" />
<FTB:FreeTextBox ID="ftbTopAD" runat="server" />
<FTB:FreeTextBox ID="ftbContent" runat="server" />
<FTB:FreeTextBox ID="ftbContact" runat="server" />
<asp:TextBox ID="txtAddress" runat="server" />
<asp:TextBox ID="txtPhone" runat="server" />
<asp:TextBox ID="txtContacter" runat="server" />
<asp:TextBox ID="txtRemark" runat="server" />
<asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
<asp:Button ID="btnCancel" runat="server" Text="btnCancel" />
<uc:Helper ID="Helper1" runat="server" />
<uc:Footer ID="Footer1" runat="server" />
</form>
</body>
</html>
