<%@ Control Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.Modules.Link" %>
<div class="links"><%= GetLinks() %></div>
<asp:DataList ID="dlLink" runat="server"><ItemTemplate></ItemTemplate></asp:DataList>
<asp:DataList ID="dlLinks" runat="server"><ItemTemplate><a href='<%# Eval("Url") %>' target="_blank" title='<%# Eval("Remark") %>'><%# Eval("Name") %></a></ItemTemplate></asp:DataList>
