<%@ Page Language="C#" AutoEventWireup="false" Inherits="MeltaRo.WebUI.Admin.ProductField" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>ProductField</title></head>
<body>
<form id="Form1" runat="server">
<asp:DataGrid ID="dgCustomField" runat="server" AutoGenerateColumns="false" DataKeyField="ProductFieldID">
<Columns><asp:BoundColumn DataField="ProductFieldID" HeaderText="ProductFieldID" /><asp:TemplateColumn><ItemTemplate><asp:TextBox ID="fieldName" runat="server" /> <asp:TextBox ID="fieldValues" runat="server" /> <asp:CheckBox ID="cbxAddToAdvSearch" runat="server" /> <asp:RadioButton ID="rbtIsMultiple" runat="server" /></ItemTemplate></asp:TemplateColumn><asp:ButtonColumn CommandName="Cancel" Text="Cancel" /><asp:ButtonColumn CommandName="Delete" Text="Delete" /><asp:ButtonColumn CommandName="Edit" Text="Edit" /><asp:ButtonColumn CommandName="Update" Text="Update" /></Columns>
</asp:DataGrid>
<asp:TextBox ID="txtFieldValues" runat="server" />
<asp:RadioButton ID="rbtNotMultiple" runat="server" />
<asp:RadioButton ID="rbtIsMultiple" runat="server" />
<asp:Button ID="btnCancel" runat="server" />
<asp:TextBox ID="txtFieldName" runat="server" />
<asp:CheckBox ID="cbAddToAdvSearch" runat="server" />
<asp:RadioButton ID="rbNotMultiple" runat="server" />
<asp:RadioButton ID="rbIsMultiple" runat="server" />
<asp:Button ID="btnSubmit" runat="server" />
</form>
</body>
</html>
