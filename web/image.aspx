<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.image" %>
