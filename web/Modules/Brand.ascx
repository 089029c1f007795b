<%@ Control Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.Modules.Brand" %>
<% BindBrand(0, 20); %>
<asp:Repeater ID="rptBrand" runat="server"><ItemTemplate><a href='/<%# MeltaRo.WebUI.WebUIBase.ShopFolder %>blist-0-<%# Eval("BrandID") %>-1-1-1-0-0.<%# config.html %>'><%# Eval("BrandName") %></a> </ItemTemplate></asp:Repeater>
<asp:Repeater ID="rptTopCategory" runat="server"><ItemTemplate><a href='/<%# MeltaRo.WebUI.WebUIBase.ShopFolder %>Category-<%# Eval("CategoryID") %>.<%# config.html %>'><%# Eval("Name") %></a> </ItemTemplate></asp:Repeater>
