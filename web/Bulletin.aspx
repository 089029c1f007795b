<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.Bulletin" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="Modules/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="Helper" Src="Modules/Helper.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="Modules/Footer.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title><%= article.Title %></title></head>
<body>
<form id="form1" runat="server">
<uc:Header ID="Header1" runat="server" />
<h1><%= article.Title %></h1>
<div class="info"><%= article.AddTime %></div>
<div class="content"><%= article.Content %></div>
<uc:Helper ID="Helper1" runat="server" />
<uc:Footer ID="Footer1" runat="server" />
</form>
</body>
</html>
