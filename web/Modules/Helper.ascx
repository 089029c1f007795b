<%@ Control Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.Modules.Helper" %>
<div class="helper"><%= GetHelp("#cccccc", "#ffffff", "#f0f0f0", "#333333", "#333333") %></div>
