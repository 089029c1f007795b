<%@ Application Inherits="WebUI.Global" Language="C#" %>
