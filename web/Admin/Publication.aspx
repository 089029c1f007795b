<%@ Page Language="C#" AutoEventWireup="false" Inherits="MeltaRo.WebUI.Admin.Publication" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>Publication</title></head>
<body>
<form id="Form1" runat="server">
<asp:TextBox ID="txtKeyword" runat="server" />
<asp:Button ID="btnSearch" runat="server" />
<asp:DataGrid ID="dgList" runat="server" AutoGenerateColumns="false" DataKeyField="ArticleID">
<Columns><asp:BoundColumn DataField="ArticleID" HeaderText="ArticleID" /><asp:ButtonColumn CommandName="Delete" Text="Delete" /><asp:ButtonColumn CommandName="Update" Text="Update" /></Columns>
</asp:DataGrid>
</form>
</body>
</html>
