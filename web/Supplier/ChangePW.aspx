<%@ Page Language="C#" AutoEventWireup="false" Inherits="MeltaRo.Supplier.ChangePW" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="Modules/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="SupplierMenu" Src="Modules/SupplierMenu.ascx" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title></title></head>
<body>
<uc:Header ID="Header1" runat="server" />
<uc:SupplierMenu ID="SupplierMenu1" runat="server" />
<form id="Form1" runat="server">
<br />txtOldPW: <asp:TextBox ID="txtOldPW" runat="server" TextMode="Password" />
<br />txtNewPW: <asp:TextBox ID="txtNewPW" runat="server" TextMode="Password" />
<br />txtCPW: <asp:TextBox ID="txtCPW" runat="server" TextMode="Password" />
<asp:Button ID="btnSubmit" runat="server" Text="提交" />
</form>
</body>
</html>
