<%@ Control Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.Modules.NavBar" %>
<div class="navbar"><asp:Repeater ID="rptNavBar" runat="server"><ItemTemplate><a href='<%# Eval("Link") %>' target='<%# Eval("Target") %>'><%# Eval("NavBarName") %></a> </ItemTemplate></asp:Repeater></div>
<asp:Repeater ID="rptTopNav" runat="server"><ItemTemplate></ItemTemplate></asp:Repeater>
