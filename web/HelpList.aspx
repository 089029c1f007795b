<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.HelpList" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="Modules/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="Modules/Footer.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title><%= article.Title %></title></head>
<body>
<form id="form1" runat="server">
<uc:Header ID="Header1" runat="server" />
<asp:DataList ID="dlTopNav" runat="server"><ItemTemplate></ItemTemplate></asp:DataList>
<ul class="help_nav"><%= BindLeftNav() %></ul>
<div class="position"><%= GetHelpCategoryName(" &gt; ") %></div>
<h1><%= article.Title %></h1>
<div class="content"><%= article.Content %></div>
<uc:Footer ID="Footer1" runat="server" />
</form>
</body>
</html>
