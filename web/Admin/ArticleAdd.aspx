<%@ Page Language="C#" AutoEventWireup="false" Inherits="MeltaRo.WebUI.Admin.ArticleAdd" %>
<%@ Register TagPrefix="FTB" Namespace="FreeTextBoxControls" Assembly="FreeTextBoxControls" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>ArticleAdd</title></head>
<body>
<form id="Form1" runat="server">
<asp:Label ID="lbTitle" runat="server" />
<asp:TextBox ID="txtName" runat="server" />
<asp:Button ID="btnSave" runat="server" />
<FTB:FreeTextBox ID="ftbContent" runat="server" />
<asp:DropDownList ID="ddlCategory" runat="server" />
<asp:Button ID="btnCancel" runat="server" />
</form>
</body>
</html>
