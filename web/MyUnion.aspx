<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.MyUnion" %>
<%@ Register TagPrefix="uc1" TagName="Header" Src="Modules/Header.ascx" %>
<%@ Register TagPrefix="uc1" TagName="MemberMenu" Src="Modules/MemberMenu.ascx" %>
<%@ Register TagPrefix="uc1" TagName="Helper" Src="Modules/Helper.ascx" %>
<%@ Register TagPrefix="uc1" TagName="Footer" Src="Modules/Footer.ascx" %>
<html>
<head><title>MyUnion</title></head>
<body>
<form id="Form1" method="post" runat="server">
<uc1:Header id="Header1" runat="server" />
<uc1:MemberMenu id="MemberMenu1" runat="server" />
<uc1:Helper id="Helper1" runat="server" />
<asp:Repeater id="rptList" runat="server" >
<ItemTemplate>
<img src='/<%# ShopFolder %>Upload/Union/<%# Eval("Image") %>' alt='<%# Eval("UnionName") %>' /> <%# Eval("UnionName") %><br />
</ItemTemplate>
</asp:Repeater>
<% if (CurrentUser != null) { %><%= GetMyAgentLink() %><% } %>
<uc1:Footer id="Footer1" runat="server" />
</form>
</body>
</html>
