<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.NewsShow" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="Modules/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="NewsCatNav" Src="Modules/NewsCatNav.ascx" %>
<%@ Register TagPrefix="uc" TagName="Helper" Src="Modules/Helper.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="Modules/Footer.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title><%= article.Title %></title></head>
<body>
<form id="form1" runat="server">
<uc:Header ID="Header1" runat="server" />
<uc:NewsCatNav ID="NewsCatNav1" runat="server" />
<div class="position"><a href="/<%= ShopFolder %>NewsCat-<%= category.CategoryID %>.<%= config.html %>"><%= category.CategoryName %></a></div>
<h1><%= article.Title %></h1>
<div class="info"><%= article.AddTime %> <%= article.Writer %> <%= article.ArticleFrom %> <%= article.Hits %></div>
<div class="content"><%= article.Content %></div>
<% BindRltPdts(); %>
<asp:Repeater ID="rptRltPdts" runat="server"><ItemTemplate><a href='/<%# ShopFolder %>product-<%# Eval("ProductID") %>.<%# config.html %>'><%# Eval("ProductName") %></a> <%# Eval("MemberPrice") %><br /></ItemTemplate></asp:Repeater>
<div class="near">
<% if (preID != "" && preID != "0") { %><a href="/<%= ShopFolder %>News-<%= preID %>.<%= config.html %>"><%= GetArticlTitle(int.Parse(preID)) %></a><% } %>
<% if (nextID != "" && nextID != "0") { %><a href="/<%= ShopFolder %>News-<%= nextID %>.<%= config.html %>"><%= GetArticlTitle(int.Parse(nextID)) %></a><% } %>
</div>
<uc:Helper ID="Helper1" runat="server" />
<uc:Footer ID="Footer1" runat="server" />
</form>
</body>
</html>
