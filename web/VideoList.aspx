<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.VideoList" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="Modules/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="Modules/Footer.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title><%= categoryname %></title></head>
<body>
<form id="Form1" runat="server">
<uc:Header ID="Header1" runat="server" />
<div class="position"><%= GetCurrentPosition() %></div>
<% BindProductList("dlProducts", 12); %>
<asp:DataList ID="dlProducts" runat="server" RepeatColumns="4"><ItemTemplate><a href='/<%# ShopFolder %>VideoShow.aspx?vid=<%# Eval("VideoID") %>'><%# Eval("VideoName") %></a></ItemTemplate></asp:DataList>
<asp:Panel ID="plPage" runat="server"><asp:Label ID="lbPage" runat="server" /> <asp:Label ID="lblTotalPage" runat="server" /> <asp:Label ID="lblPagerInfo" runat="server" /></asp:Panel>
<asp:Panel ID="plNoProduct" runat="server" Visible="false">-</asp:Panel>
<uc:Footer ID="Footer1" runat="server" />
</form>
</body>
</html>
