<%@ Control Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.Modules.News" %>
<% BindNews(0, 10); %>
<asp:DataList ID="dlNews" runat="server"><ItemTemplate><a href='/<%# ShopFolder %>News-<%# Eval("ArticleID") %>.html'><%# Eval("Title") %></a></ItemTemplate></asp:DataList>
