<%@ Page Language="C#" AutoEventWireup="false" Inherits="MeltaRo.WebUI.Admin.Link" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>Link</title></head>
<body>
<form id="Form1" runat="server">
<asp:DataGrid ID="dgList" runat="server" AutoGenerateColumns="false" DataKeyField="LinkID">
<Columns><asp:BoundColumn DataField="LinkID" HeaderText="LinkID" /><asp:ButtonColumn CommandName="Delete" Text="Delete" /></Columns>
</asp:DataGrid>
</form>
</body>
</html>
