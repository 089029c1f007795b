<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.CustomPage" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="Modules/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="Modules/Footer.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title></title></head>
<body>
<form id="Form1" runat="server">
<uc:Header ID="Header1" runat="server" />
<div class="custompage"><%= user.Name %></div>
<uc:Footer ID="Footer1" runat="server" />
</form>
</body>
</html>
