<%@ Control Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.Modules.MemberMenu" %>
<%= isAgent %>
