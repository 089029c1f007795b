<%@ Page Language="C#" AutoEventWireup="false" Inherits="MeltaRo.WebUI.Admin.Email" %>
<%@ Register TagPrefix="FTB" Namespace="FreeTextBoxControls" Assembly="FreeTextBoxControls" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>Email</title></head>
<body>
<form id="Form1" runat="server">
<FTB:FreeTextBox ID="ftbContent" runat="server" />
<asp:Button ID="btnSave" runat="server" />
<asp:Label ID="lbHelp" runat="server" />
<asp:Label ID="lbTitle" runat="server" />
</form>
</body>
</html>
