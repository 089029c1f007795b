<%@ Page Language="C#" AutoEventWireup="false" Inherits="MeltaRo.WebUI.Admin.PollAdd" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>PollAdd</title></head>
<body>
<form id="Form1" runat="server">
<asp:Label ID="lbTitle" runat="server" />
<asp:Button ID="btnSave" runat="server" />
<asp:DropDownList ID="ddlinIndex" runat="server"><asp:ListItem Value="True">是</asp:ListItem><asp:ListItem Value="False">否</asp:ListItem></asp:DropDownList>
<asp:DropDownList ID="ddlMultiple" runat="server"><asp:ListItem Value="False">单选</asp:ListItem><asp:ListItem Value="True">多选</asp:ListItem></asp:DropDownList>
<asp:Button ID="btnCancel" runat="server" />
<asp:TextBox ID="txtItem" runat="server" />
<asp:TextBox ID="txtTitle" runat="server" />
</form>
</body>
</html>
