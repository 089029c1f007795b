<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Supplier.Store_SubCategory_Add" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="Modules/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="SupplierMenu" Src="Modules/SupplierMenu.ascx" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title></title></head>
<body>
<uc:Header ID="Header1" runat="server" />
<uc:SupplierMenu ID="SupplierMenu1" runat="server" />
<form id="Form1" runat="server" enctype="multipart/form-data">
<br />txtName: <asp:TextBox ID="txtName" runat="server" />
<br />ddlCategory: <asp:DropDownList ID="ddlCategory" runat="server" />
<br />txtSort: <asp:TextBox ID="txtSort" runat="server" />
<br />fileCategory: <input type="file" id="fileCategory" name="fileCategory" runat="server" />
<asp:Button ID="btnSubmit" runat="server" Text="提交" OnClick="btnSubmint_Click" />
</form>
</body>
</html>
