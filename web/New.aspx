<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.New" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="Modules/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="Modules/Footer.ascx" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title><%= config.SiteTitle %></title></head>
<body>
<form id="Form1" runat="server">
<uc:Header ID="Header1" runat="server" />
<asp:Repeater ID="rptCat" runat="server"><ItemTemplate></ItemTemplate></asp:Repeater>
<uc:Footer ID="Footer1" runat="server" />
</form>
</body>
</html>
