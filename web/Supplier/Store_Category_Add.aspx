<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Supplier.Store_Category_Add" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="Modules/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="SupplierMenu" Src="Modules/SupplierMenu.ascx" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title></title></head>
<body>
<uc:Header ID="Header1" runat="server" />
<uc:SupplierMenu ID="SupplierMenu1" runat="server" />
<form id="Form1" runat="server" enctype="multipart/form-data">
<asp:Label ID="lblTitleInfo" runat="server" />
<br />txtName: <asp:TextBox ID="txtName" runat="server" />
<br />ddlCategory: <asp:DropDownList ID="ddlCategory" runat="server" />
<br />txtSort: <asp:TextBox ID="txtSort" runat="server" />
<br />fileCategory: <input type="file" id="fileCategory" name="fileCategory" runat="server" />
<br />radDisplay: <asp:RadioButtonList ID="radDisplay" runat="server" RepeatLayout="Flow"><asp:ListItem Value="0" Selected="True">展开</asp:ListItem><asp:ListItem Value="1">收起</asp:ListItem></asp:RadioButtonList>
<asp:Button ID="btnSubmit" runat="server" Text="提交" OnClick="btnSubmint_Click" />
</form>
</body>
</html>
