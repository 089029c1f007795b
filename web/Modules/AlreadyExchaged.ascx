<%@ Control Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.Modules.AlreadyExchaged" %>
<% GetAlreadyExchagedTable(10); %>
<asp:Repeater ID="rptPdts" runat="server"><ItemTemplate><div class="gift"><a href='/<%# MeltaRo.WebUI.WebUIBase.ShopFolder %>GiftDetails-<%# Eval("GiftID") %>.<%# config.html %>'><%# Eval("GiftName") %></a> <%# Eval("Score") %> <%# Eval("AlreadyExchaged") %></div></ItemTemplate></asp:Repeater>
