<%@ Page Language="C#" AutoEventWireup="false" Inherits="MeltaRo.WebUI.Admin.ArticleCategoryAdd" %>
<%@ Register TagPrefix="FTB" Namespace="FreeTextBoxControls" Assembly="FreeTextBoxControls" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>ArticleCategoryAdd</title></head>
<body>
<form id="Form1" runat="server">
<asp:TextBox ID="txtName" runat="server" />
<asp:TextBox ID="txtUrl" runat="server" />
<asp:DropDownList ID="ynNewWindow" runat="server"><asp:ListItem Value="1">是</asp:ListItem><asp:ListItem Value="0">否</asp:ListItem></asp:DropDownList>
<asp:Button ID="btnSave" runat="server" />
<FTB:FreeTextBox ID="ftbAD" runat="server" />
<asp:Button ID="btnCancel" runat="server" />
<asp:Label ID="lbTitle" runat="server" />
</form>
</body>
</html>
