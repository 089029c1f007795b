<%@ Control Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.Modules.Footer" %>
<div class="copyright"><%= config.Copyright %></div>
<%= config.StatsCode %>
