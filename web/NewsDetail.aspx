<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.NewsDetail" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="Modules/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="NavBar" Src="Modules/NavBar.ascx" %>
<%@ Register TagPrefix="uc" TagName="Helper" Src="Modules/Helper.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="Modules/Footer.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title><%= article.Title %></title></head>
<body>
<form id="form1" runat="server">
<uc:Header ID="Header1" runat="server" />
<uc:NavBar ID="NavBar1" runat="server" />
<div class="left"><%= BindLeftNav() %></div>
<div class="position"><%= GetNewsCategoryName(" &gt; ") %></div>
<h1><%= article.Title %></h1>
<div class="info"><%= article.AddTime %></div>
<div class="content"><%= article.Content %></div>
<div class="near"><%= PrevNextPage() %></div>
<uc:Helper ID="Helper1" runat="server" />
<uc:Footer ID="Footer1" runat="server" />
</form>
</body>
</html>
