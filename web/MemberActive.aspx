<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.MemberActive" %>
<%@ Register TagPrefix="uc1" TagName="Header" Src="Modules/Header.ascx" %>
<%@ Register TagPrefix="uc1" TagName="Helper" Src="Modules/Helper.ascx" %>
<%@ Register TagPrefix="uc1" TagName="Footer" Src="Modules/Footer.ascx" %>
<html>
<head><title>MemberActive</title></head>
<body>
<form id="form1" method="post" runat="server">
<uc1:Header id="Header1" runat="server" />
<uc1:Helper id="Helper1" runat="server" />
<%= result %>
<uc1:Footer id="Footer1" runat="server" />
</form>
</body>
</html>
