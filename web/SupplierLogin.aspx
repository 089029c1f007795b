<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.SupplierLogin" %>
<%@ Register TagPrefix="uc1" TagName="Header" Src="Modules/Header.ascx" %>
<%@ Register TagPrefix="uc1" TagName="Helper" Src="Modules/Helper.ascx" %>
<%@ Register TagPrefix="uc1" TagName="Footer" Src="Modules/Footer.ascx" %>
<html>
<head><title>SupplierLogin</title></head>
<body>
<form id="Form1" method="post" runat="server">
<uc1:Header id="Header1" runat="server" />
<asp:TextBox id="txtName" runat="server" />
<asp:TextBox id="txtPass" runat="server" TextMode="Password" />
<asp:TextBox id="logincode" runat="server" /><img src="image.aspx" alt="" />
<asp:DropDownList id="ddlKeepLogin" runat="server">
<asp:ListItem Value="0">1 hour</asp:ListItem>
<asp:ListItem Value="1">1 day</asp:ListItem>
<asp:ListItem Value="7">1 week</asp:ListItem>
<asp:ListItem Value="30">1 month</asp:ListItem>
<asp:ListItem Value="365">1 year</asp:ListItem>
</asp:DropDownList>
<asp:Button id="btnLogin" runat="server" Text="btnLogin" OnClick="btnLogin_Click"/>
<uc1:Helper id="Helper1" runat="server" />
<uc1:Footer id="Footer1" runat="server" />
</form>
</body>
</html>
