<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.News" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="Modules/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="NavBar" Src="Modules/NavBar.ascx" %>
<%@ Register TagPrefix="uc" TagName="Helper" Src="Modules/Helper.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="Modules/Footer.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title></title></head>
<body>
<form id="form1" runat="server">
<uc:Header ID="Header1" runat="server" />
<uc:NavBar ID="NavBar1" runat="server" />
<div class="left"><%= BindLeftNav() %></div>
<asp:DataList ID="dlTopNav" runat="server"><ItemTemplate></ItemTemplate></asp:DataList>
<% BindNews(); %>
<asp:DataList ID="dlNews" runat="server"><ItemTemplate>
<a href='/<%# ShopFolder %>NewsList.aspx?id=<%# Eval("ArticleCategoryID") %>'><%# Eval("CategoryName") %></a>
<asp:Repeater ID="rptNewList" runat="server" DataSource='<%# GetNewList(Eval("ArticleCategoryID").ToString(), 10) %>'><ItemTemplate><br /><a href='/<%# ShopFolder %>NewsDetail.aspx?nid=<%# Eval("ArticleID") %>'><%# Eval("Title") %></a></ItemTemplate></asp:Repeater>
</ItemTemplate></asp:DataList>
<uc:Helper ID="Helper1" runat="server" />
<uc:Footer ID="Footer1" runat="server" />
</form>
</body>
</html>
