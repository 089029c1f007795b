<%@ Control Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.Modules.NewsList" %>
<div class="newslist"><%= GetNews(0, 10) %></div>
