<%@ Page Language="C#" AutoEventWireup="false" Inherits="MeltaRo.WebUI.Admin.ArticleCategory" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>ArticleCategory</title></head>
<body>
<form id="Form1" runat="server">
<asp:DataGrid ID="dgCategoryList" runat="server" AutoGenerateColumns="false" DataKeyField="ArticleCategoryID">
<Columns><asp:BoundColumn DataField="ArticleCategoryID" HeaderText="ArticleCategoryID" /><asp:ButtonColumn CommandName="Delete" Text="Delete" /></Columns>
</asp:DataGrid>
</form>
</body>
</html>
