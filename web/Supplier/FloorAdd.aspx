<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Supplier.FloorAdd" %>
<%@ Register TagPrefix="FTB" Namespace="FreeTextBoxControls" Assembly="FreeTextBoxControls" %>
<%@ Register TagPrefix="uc" TagName="SupplierMenu" Src="Modules/SupplierMenu.ascx" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title></title></head>
<body>
<uc:SupplierMenu ID="SupplierMenu1" runat="server" />
<form id="Form1" runat="server">
<asp:TextBox ID="txtFloorName" runat="server" />
<FTB:FreeTextBox ID="ftbTopAD" runat="server" />
<FTB:FreeTextBox ID="ftbContentAD" runat="server" />
<input type="file" id="fileBackgroundimage" name="fileBackgroundimage" runat="server" />
<asp:HiddenField ID="hiddenBackgroundimage" runat="server" />
<asp:TextBox ID="txtSort" runat="server" />
<asp:RadioButton ID="rbtnStatusOn" runat="server" />
<asp:RadioButton ID="rbtnStatusOff" runat="server" />
<asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" />
</form>
</body>
</html>
