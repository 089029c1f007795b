<%@ Page Language="C#" AutoEventWireup="false" Inherits="MeltaRo.WebUI.Admin.CompanyInfoCat" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>CompanyInfoCat</title></head>
<body>
<form id="Form1" runat="server">
<asp:DataGrid ID="dgCategoryList" runat="server" AutoGenerateColumns="false" DataKeyField="CompanyInfoCatID">
<Columns><asp:BoundColumn DataField="CompanyInfoCatID" HeaderText="CompanyInfoCatID" /><asp:ButtonColumn CommandName="Delete" Text="Delete" /></Columns>
</asp:DataGrid>
</form>
</body>
</html>
