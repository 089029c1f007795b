<%@ Control Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.Modules.Bulletin" %>
<div class="bulletin"><%= GetBulletin(config.BulletinSizeInIndex) %></div>
<asp:Repeater ID="rptList" runat="server"><ItemTemplate><a href='/<%# MeltaRo.WebUI.WebUIBase.ShopFolder %>bulletin/bulletin-<%# Eval("ArticleID") %>.<%# config.html %>'><%# Eval("Title") %></a>[<%# Eval("AddTime", "{0:yyyy-MM-dd}") %>] </ItemTemplate></asp:Repeater>
