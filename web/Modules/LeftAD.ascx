<%@ Control Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.Modules.LeftAD" %>
<asp:Repeater ID="rptLeftADs" runat="server"><ItemTemplate><div class="ad"><%# Eval("Content") %></div></ItemTemplate></asp:Repeater>
