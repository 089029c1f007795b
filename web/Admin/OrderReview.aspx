<%@ Page Language="C#" AutoEventWireup="false" Inherits="MeltaRo.WebUI.Admin.OrderReview" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>OrderReview</title></head>
<body>
<form id="Form1" runat="server">
<asp:Label ID="lbTitle" runat="server" />
<asp:DataGrid ID="dgReviews" runat="server" AutoGenerateColumns="false" DataKeyField="OrderReviewID">
<Columns><asp:BoundColumn DataField="OrderReviewID" HeaderText="OrderReviewID" /><asp:TemplateColumn><ItemTemplate><asp:TextBox ID="txtBody" runat="server" /> <asp:TextBox ID="txtReply" runat="server" /></ItemTemplate></asp:TemplateColumn><asp:ButtonColumn CommandName="Cancel" Text="Cancel" /><asp:ButtonColumn CommandName="Delete" Text="Delete" /><asp:ButtonColumn CommandName="Edit" Text="Edit" /><asp:ButtonColumn CommandName="Update" Text="Update" /></Columns>
</asp:DataGrid>
</form>
</body>
</html>
