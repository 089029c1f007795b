<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.AdminLogin" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="Modules/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="Modules/Footer.ascx" %>
<html>
<head><title>Admin login</title></head>
<body>
<uc:Header id="Header1" runat="server" />
<form id="Form1" method="post" runat="server">
<p>Name <asp:TextBox id="txtName" runat="server" /></p>
<p>Password <asp:TextBox id="txtPass" runat="server" TextMode="Password" /></p>
<p>Code <asp:TextBox id="logincode" runat="server" /></p>
<p><asp:DropDownList id="ddlKeepLogin" runat="server">
<asp:ListItem Value="0">1 hour</asp:ListItem>
<asp:ListItem Value="1">1 day</asp:ListItem>
<asp:ListItem Value="7">1 week</asp:ListItem>
<asp:ListItem Value="30">1 month</asp:ListItem>
<asp:ListItem Value="365">1 year</asp:ListItem>
</asp:DropDownList></p>
<asp:Button id="btnLogin" runat="server" Text="Login" OnClick="btnLogin_Click" />
</form>
<uc:Footer id="Footer1" runat="server" />
</body>
</html>
