<%@ Control Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.Modules.NavBar" %>
<asp:Repeater ID="rptNavBar" runat="server"><ItemTemplate></ItemTemplate></asp:Repeater>
<asp:Repeater ID="rptTopNav" runat="server"><ItemTemplate></ItemTemplate></asp:Repeater>
