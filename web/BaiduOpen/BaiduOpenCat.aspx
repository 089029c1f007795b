<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.BaiduOpen.BaiduOpenCat" %><form id="form1" runat="server" visible="false"></form>
