<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.BaiduOpen.Sitemap" %><form id="form1" runat="server" visible="false"></form>
