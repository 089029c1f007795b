<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Supplier.FloorAdd" %>
<%@ Register TagPrefix="FTB" Namespace="FreeTextBoxControls" Assembly="FreeTextBoxControls" %>
<%@ Register TagPrefix="uc" TagName="SupplierMenu" Src="Modules/SupplierMenu.ascx" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title></title></head>
<body>
<uc:SupplierMenu ID="SupplierMenu1" runat="server" />
<form id="Form1" runat="server" enctype="multipart/form-data">
<br />txtFloorName: <asp:TextBox ID="txtFloorName" runat="server" />
<br />ftbTopAD: <FTB:FreeTextBox ID="ftbTopAD" runat="server" />
<br />ftbContentAD: <FTB:FreeTextBox ID="ftbContentAD" runat="server" />
<br />fileBackgroundimage: <input type="file" id="fileBackgroundimage" name="fileBackgroundimage" runat="server" />
<asp:HiddenField ID="hiddenBackgroundimage" runat="server" />
<br />txtSort: <asp:TextBox ID="txtSort" runat="server" />
<br />rbtnStatusOn: <asp:RadioButton ID="rbtnStatusOn" runat="server" />
<br />rbtnStatusOff: <asp:RadioButton ID="rbtnStatusOff" runat="server" />
<asp:Button ID="btnSave" runat="server" Text="保存" OnClick="btnSave_Click" />
</form>
</body>
</html>
