<%@ Page Language="C#" AutoEventWireup="false" Inherits="MeltaRo.WebUI.Admin.Template" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>Template</title></head>
<body>
<form id="Form1" runat="server">
<asp:Label ID="lblAction" runat="server" />
<asp:DataGrid ID="dgTemplate" runat="server" AutoGenerateColumns="false" DataKeyField="TemplateID">
<Columns><asp:BoundColumn DataField="TemplateID" HeaderText="TemplateID" /><asp:ButtonColumn CommandName="Delete" Text="Delete" /><asp:ButtonColumn CommandName="Preview" Text="Preview" /></Columns>
</asp:DataGrid>
<asp:Button ID="btnSave" runat="server" />
<asp:TextBox ID="txtFolder" runat="server" />
<asp:TextBox ID="txtTName" runat="server" />
<asp:Image ID="imgTemplateImage" runat="server" />
<asp:Button ID="btnGetTemInfo" runat="server" />
<asp:Label ID="lblDescription" runat="server" />
<asp:Button ID="btnCancel" runat="server" />
<asp:Panel ID="pnlTemplateInfo" runat="server"></asp:Panel>
</form>
</body>
</html>
