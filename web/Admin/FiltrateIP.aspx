<%@ Page Language="C#" AutoEventWireup="false" Inherits="MeltaRo.WebUI.Admin.FiltrateIP" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>FiltrateIP</title></head>
<body>
<form id="Form1" runat="server">
<asp:TextBox ID="txtIP" runat="server" />
<asp:Button ID="btnSubmit" runat="server" />
<asp:DataGrid ID="dgList" runat="server" AutoGenerateColumns="false" DataKeyField="FiltrateID">
<Columns><asp:BoundColumn DataField="FiltrateID" HeaderText="FiltrateID" /><asp:ButtonColumn CommandName="Delete" Text="Delete" /></Columns>
</asp:DataGrid>
</form>
</body>
</html>
