<%@ Control Language="C#" AutoEventWireup="false" Inherits="MeltaRo.WebUI.Modules.LeftNavTop2Level" %>
<asp:Repeater ID="rptTopCategory" runat="server"><ItemTemplate>
<dl><dt><a href='/<%# MeltaRo.WebUI.WebUIBase.ShopFolder %>Category-<%# Eval("CategoryID") %>.<%# config.html %>'><%# Eval("Name") %></a></dt>
<asp:Repeater ID="rptSubCategory" runat="server" DataSource='<%# GetSubCategory(Eval("CategoryID").ToString()) %>'><ItemTemplate><dd><a href='/<%# MeltaRo.WebUI.WebUIBase.ShopFolder %>Category-<%# Eval("CategoryID") %>.<%# config.html %>'><%# Eval("Name") %></a></dd></ItemTemplate></asp:Repeater>
</dl>
</ItemTemplate></asp:Repeater>
