<%@ Page Language="C#" AutoEventWireup="false" Inherits="MeltaRo.WebUI.Admin.LinkAdd" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>LinkAdd</title></head>
<body>
<form id="Form1" runat="server">
<asp:Label ID="lbTitle" runat="server" />
<asp:TextBox ID="txtName" runat="server" />
<asp:Button ID="btnSave" runat="server" />
<asp:Button ID="btnCancel" runat="server" />
<asp:TextBox ID="txtUrl" runat="server" />
<asp:TextBox ID="txtLogo" runat="server" />
<asp:TextBox ID="txtremark" runat="server" />
<asp:CheckBox ID="cbTop" runat="server" />
</form>
</body>
</html>
