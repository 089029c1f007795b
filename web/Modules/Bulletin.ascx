<%@ Control Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.Modules.Bulletin" %>
<div class="bulletin"><%= GetBulletin(config.BulletinSizeInIndex) %></div>
<asp:Repeater ID="rptList" runat="server"><ItemTemplate></ItemTemplate></asp:Repeater>
