<%@ Page Language="C#" AutoEventWireup="false" Inherits="MeltaRo.WebUI.Admin.NewsCategory" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title>NewsCategory</title></head>
<body>
<form id="Form1" runat="server">
<asp:Button ID="btnDeleteUp" runat="server" />
<asp:Button ID="btnModifyUp" runat="server" />
<asp:DataGrid ID="dgCategoryList" runat="server" AutoGenerateColumns="false" DataKeyField="CategoryID">
<Columns><asp:BoundColumn DataField="CategoryID" HeaderText="CategoryID" /><asp:TemplateColumn><ItemTemplate><asp:CheckBox ID="chkItem" runat="server" /> <asp:TextBox ID="txtSort" runat="server" /> <asp:TextBox ID="categoryName" runat="server" /> <asp:CheckBox ID="isActive" runat="server" /> <asp:CheckBox ID="chkAll" runat="server" /></ItemTemplate></asp:TemplateColumn><asp:ButtonColumn CommandName="Delete" Text="Delete" /></Columns>
</asp:DataGrid>
<asp:Button ID="btnDeleteDn" runat="server" />
<asp:Button ID="btnModifyDn" runat="server" />
<asp:TextBox ID="txtCategoryName" runat="server" />
<asp:TextBox ID="txtCategoryDesc" runat="server" />
<asp:CheckBox ID="cbxActive" runat="server" />
<asp:Button ID="btnSave" runat="server" />
<asp:DropDownList ID="ddlNewsCategories" runat="server" />
<asp:Button ID="btnBack" runat="server" />
</form>
</body>
</html>
