<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Supplier.ExpressAdd" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="Modules/Footer.ascx" %>
<%@ Register TagPrefix="uc" TagName="Helper" Src="Modules/Helper.ascx" %>
<%@ Register TagPrefix="uc" TagName="SupplierMenu" Src="Modules/SupplierMenu.ascx" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title></title></head>
<body>
<uc:SupplierMenu ID="SupplierMenu1" runat="server" />
<form id="Form1" runat="server">
<asp:Label ID="lblTitle" runat="server" />
<asp:Label ID="lblInfo" runat="server" />
<br />txtName: <asp:TextBox ID="txtName" runat="server" />
<br />txtTel: <asp:TextBox ID="txtTel" runat="server" />
<br />txtQueryUrl: <asp:TextBox ID="txtQueryUrl" runat="server" />
<br />txtSort: <asp:TextBox ID="txtSort" runat="server" />
<asp:HiddenField ID="hideUseful" runat="server" Value="False" />
<asp:Button ID="btnSubmit" runat="server" Text="提交" OnClick="btnSubmint_Click" />
<uc:Helper ID="Helper" runat="server" />
<uc:Footer ID="Footer" runat="server" />
<asp:Button ID="btnBack" runat="server" Text="返回" OnClick="btnBack_Click" />
</form>
</body>
</html>
