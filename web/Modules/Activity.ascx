<%@ Control Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.Modules.Activity" %>
<% BindActivity(10, "rptActivity"); %>
<asp:Repeater ID="rptActivity" runat="server"><ItemTemplate><div class="activity"><a href='/<%# MeltaRo.WebUI.WebUIBase.ShopFolder %>Activity.aspx?ID=<%# Eval("ActivityID") %>'><%# Eval("Title") %></a></div></ItemTemplate></asp:Repeater>
