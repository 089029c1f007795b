<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.get_all_regions" %>
