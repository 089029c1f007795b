<%@ Control Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.Modules.Bulletin" %>
<asp:Repeater ID="rptList" runat="server"><ItemTemplate></ItemTemplate></asp:Repeater>
