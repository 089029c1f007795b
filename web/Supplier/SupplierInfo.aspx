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
<form id="Form1" runat="server" enctype="multipart/form-data">
<br />txtName: <asp:TextBox ID="txtName" runat="server" />
<br />txtPassword: <asp:TextBox ID="txtPassword" runat="server" TextMode="Password" />
<br />txtPassword2: <asp:TextBox ID="txtPassword2" runat="server" TextMode="Password" />
<br />txtExpireTime: <asp:TextBox ID="txtExpireTime" runat="server" />
<br />fileBanner: <input type="file" id="fileBanner" name="fileBanner" runat="server" />
<br />fileLogo: <input type="file" id="fileLogo" name="fileLogo" runat="server" />
<br />ftbTopAD: <FTB:FreeTextBox ID="ftbTopAD" runat="server" />
<br />ftbContent: <FTB:FreeTextBox ID="ftbContent" runat="server" />
<br />ftbContact: <FTB:FreeTextBox ID="ftbContact" runat="server" />
<br />txtAddress: <asp:TextBox ID="txtAddress" runat="server" />
<br />txtPhone: <asp:TextBox ID="txtPhone" runat="server" />
<br />txtContacter: <asp:TextBox ID="txtContacter" runat="server" />
<br />txtRemark: <asp:TextBox ID="txtRemark" runat="server" />
<asp:Button ID="btnSave" runat="server" Text="保存" OnClick="btnSave_Click" />
<asp:Button ID="btnCancel" runat="server" Text="取消" />
<uc:Helper ID="Helper1" runat="server" />
<uc:Footer ID="Footer1" runat="server" />
</form>
</body>
</html>
