<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.MsgDetail" %>
<%@ Register TagPrefix="uc1" TagName="Header" Src="Modules/Header.ascx" %>
<%@ Register TagPrefix="uc1" TagName="MemberMenu" Src="Modules/MemberMenu.ascx" %>
<%@ Register TagPrefix="uc1" TagName="Helper" Src="Modules/Helper.ascx" %>
<%@ Register TagPrefix="uc1" TagName="Footer" Src="Modules/Footer.ascx" %>
<html>
<head><title>MsgDetail</title></head>
<body>
<form id="form1" method="post" runat="server">
<uc1:Header id="Header1" runat="server" />
<uc1:MemberMenu id="MemberMenu1" runat="server" />
<uc1:Helper id="Helper1" runat="server" />
<div><%= GetMemberName(detail.FromMemberID) %> <%= detail.AddTime %></div>
<h3><%= Server.HtmlEncode(detail.Title ?? "") %></h3>
<div><%= detail.Body %></div>
<a href="MsgSend.aspx?MID=<%= detail.MessageID %>">Reply</a>
<uc1:Footer id="Footer1" runat="server" />
</form>
</body>
</html>
