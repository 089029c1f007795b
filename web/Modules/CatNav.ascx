<%@ Control Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.Modules.CatNav" %>
<% BindNavList(); %>
<asp:DataList ID="dlNavList" runat="server" DataKeyField="CategoryID"><ItemTemplate><dl><dt><a href='/<%# MeltaRo.WebUI.WebUIBase.ShopFolder %>Category-<%# Eval("CategoryID") %>.<%# config.html %>'><%# Eval("Name") %></a></dt>
<asp:DataList ID="dlChild" runat="server" RepeatDirection="Horizontal"><ItemTemplate><dd><a href='/<%# MeltaRo.WebUI.WebUIBase.ShopFolder %>Category-<%# Eval("CategoryID") %>.<%# config.html %>'><%# Eval("Name") %></a></dd></ItemTemplate></asp:DataList></dl></ItemTemplate></asp:DataList>
