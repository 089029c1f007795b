<%@ Page Language="C#" AutoEventWireup="false" Inherits="MeltaRo.WebUI.Admin.SoftwareLinks" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>SoftwareLinks</title></head>
<body>
<form id="Form1" runat="server">
<asp:DataGrid ID="dgLinkList" runat="server" AutoGenerateColumns="false" DataKeyField="LinkID">
<Columns><asp:BoundColumn DataField="LinkID" HeaderText="LinkID" /><asp:TemplateColumn><ItemTemplate><asp:TextBox ID="txtLinkName" runat="server" /> <asp:TextBox ID="txtLinkUrl" runat="server" /></ItemTemplate></asp:TemplateColumn></Columns>
</asp:DataGrid>
<asp:Button ID="btnFinish" runat="server" />
</form>
</body>
</html>
