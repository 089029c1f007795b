<%@ Page Language="C#" AutoEventWireup="false" Inherits="MeltaRo.WebUI.Admin.Review" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>Review</title></head>
<body>
<form id="Form1" runat="server">
<asp:Label ID="lbTitle" runat="server" />
<asp:Button ID="btnDelete" runat="server" />
<asp:DataGrid ID="dgReviews" runat="server" AutoGenerateColumns="false" DataKeyField="ReviewID">
<Columns><asp:BoundColumn DataField="ReviewID" HeaderText="ReviewID" /><asp:TemplateColumn><ItemTemplate><asp:CheckBox ID="cbxActive" runat="server" /> <asp:TextBox ID="txtBody" runat="server" /> <asp:TextBox ID="txtReply" runat="server" /> <asp:CheckBox ID="cbxSendEmail" runat="server" /> <asp:CheckBox ID="deleteCheckbox" runat="server" /></ItemTemplate></asp:TemplateColumn><asp:ButtonColumn CommandName="Cancel" Text="Cancel" /><asp:ButtonColumn CommandName="Delete" Text="Delete" /><asp:ButtonColumn CommandName="Edit" Text="Edit" /><asp:ButtonColumn CommandName="Update" Text="Update" /></Columns>
</asp:DataGrid>
</form>
</body>
</html>
