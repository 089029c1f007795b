<%@ Page Language="C#" AutoEventWireup="false" Inherits="MeltaRo.WebUI.Admin.PublicationAdd" %>
<%@ Register TagPrefix="FTB" Namespace="FreeTextBoxControls" Assembly="FreeTextBoxControls" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>PublicationAdd</title></head>
<body>
<form id="Form1" runat="server">
<asp:Label ID="lbTitle" runat="server" />
<asp:TextBox ID="txtName" runat="server" />
<FTB:FreeTextBox ID="ftbContent" runat="server" />
<asp:Button ID="btnSave" runat="server" />
<asp:Button ID="btnCancel" runat="server" />
</form>
</body>
</html>
