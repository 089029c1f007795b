<%@ Control Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.Modules.Poll" %>
<div class="poll"><%= GetPoll(true) %></div>
