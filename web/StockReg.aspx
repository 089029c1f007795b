<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.StockReg" %>
<%@ Register TagPrefix="uc1" TagName="Header" Src="Modules/Header.ascx" %>
<%@ Register TagPrefix="uc1" TagName="MemberMenu" Src="Modules/MemberMenu.ascx" %>
<%@ Register TagPrefix="uc1" TagName="Helper" Src="Modules/Helper.ascx" %>
<%@ Register TagPrefix="uc1" TagName="Footer" Src="Modules/Footer.ascx" %>
<html>
<head><title>StockReg</title></head>
<body>
<form id="Form1" method="post" runat="server">
<uc1:Header id="Header1" runat="server" />
<uc1:MemberMenu id="MemberMenu1" runat="server" />
<uc1:Helper id="Helper1" runat="server" />
<table>
<tr><td>Product</td><td><asp:Label id="lblProductName" runat="server" /></td></tr>
<tr><td>Goods</td><td><asp:DropDownList id="ddlGoods" runat="server" /></td></tr>
<tr><td>Email</td><td><asp:TextBox id="txtEmail" runat="server" /></td></tr>
<tr><td></td><td><asp:Button id="btnSave" runat="server" Text="OK" /></td></tr>
</table>
<uc1:Footer id="Footer1" runat="server" />
</form>
</body>
</html>
