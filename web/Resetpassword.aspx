<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.Resetpassword" %>
<%@ Register TagPrefix="uc1" TagName="Header" Src="Modules/Header.ascx" %>
<%@ Register TagPrefix="uc1" TagName="Helper" Src="Modules/Helper.ascx" %>
<%@ Register TagPrefix="uc1" TagName="Footer" Src="Modules/Footer.ascx" %>
<html>
<head><title>Resetpassword</title></head>
<body>
<form id="Form1" method="post" runat="server">
<uc1:Header id="Header1" runat="server" />
<uc1:Helper id="Helper1" runat="server" />
<asp:TextBox id="txtPassWord1" runat="server" />
<asp:TextBox id="txtPassWord2" runat="server" />
<asp:TextBox id="txtLogincode" runat="server" /><img src="image.aspx?type=7" alt="" />
<asp:Button id="btnSubmit" runat="server" Text="btnSubmit" />
<%= str1 %>
<%= str2 %>
<%= str3 %>
<uc1:Footer id="Footer1" runat="server" />
</form>
</body>
</html>
