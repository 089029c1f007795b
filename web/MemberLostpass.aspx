<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.MemberLostpass" %>
<%@ Register TagPrefix="uc1" TagName="Header" Src="Modules/Header.ascx" %>
<%@ Register TagPrefix="uc1" TagName="Helper" Src="Modules/Helper.ascx" %>
<%@ Register TagPrefix="uc1" TagName="Footer" Src="Modules/Footer.ascx" %>
<html>
<head><title>MemberLostpass</title></head>
<body>
<form id="Form1" method="post" runat="server">
<uc1:Header id="Header1" runat="server" />
<uc1:Helper id="Helper1" runat="server" />
<asp:TextBox id="txtEmail" runat="server" />
<asp:TextBox id="txtLogincode" runat="server" /><img src="image.aspx?type=5" alt="" />
<asp:TextBox id="txtAccount" runat="server" />
<asp:Button id="btnSend" runat="server" Text="btnSend" OnClick="btnSend_Click"/>
<uc1:Footer id="Footer1" runat="server" />
</form>
</body>
</html>
