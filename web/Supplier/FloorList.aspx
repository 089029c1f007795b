<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Supplier.FloorList" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="Modules/Footer.ascx" %>
<%@ Register TagPrefix="uc" TagName="Helper" Src="Modules/Helper.ascx" %>
<%@ Register TagPrefix="uc" TagName="SupplierMenu" Src="Modules/SupplierMenu.ascx" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title></title></head>
<body>
<uc:SupplierMenu ID="SupplierMenu2" runat="server" />
<form id="Form1" runat="server">
<asp:Label ID="lblTitle" runat="server" />
<asp:Label ID="lblAction" runat="server" />
<asp:DataGrid ID="dgFloor" runat="server" OnDeleteCommand="dgFloor_DeleteCommand" />
<asp:TextBox ID="txtName" runat="server" />
<asp:TextBox ID="txtTel" runat="server" />
<asp:TextBox ID="txtQueryUrl" runat="server" />
<asp:TextBox ID="txtSort" runat="server" />
<asp:Button ID="btnSubmit" runat="server" Text="btnSubmit" />
<asp:HiddenField ID="hideUseful" runat="server" />
<uc:Helper ID="Helper" runat="server" />
<uc:Footer ID="Footer" runat="server" />
</form>
</body>
</html>
