<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.BaiduOpen.BaiduOpen" %><form id="form1" runat="server" visible="false"></form>
