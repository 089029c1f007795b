<%@ Control Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.Modules.LeftNav" %>
<asp:Repeater ID="rptTopCategory" runat="server"><ItemTemplate></ItemTemplate></asp:Repeater>
<asp:Repeater ID="rptSubNav" runat="server"><ItemTemplate><a href='/<%# MeltaRo.WebUI.WebUIBase.ShopFolder %>Category-<%# Eval("CategoryID") %>.<%# config.html %>'><%# Eval("Name") %></a> </ItemTemplate></asp:Repeater>
