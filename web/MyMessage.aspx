<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.MyMessage" %>
<%@ Register TagPrefix="uc1" TagName="Header" Src="Modules/Header.ascx" %>
<%@ Register TagPrefix="uc1" TagName="MemberMenu" Src="Modules/MemberMenu.ascx" %>
<%@ Register TagPrefix="uc1" TagName="Helper" Src="Modules/Helper.ascx" %>
<%@ Register TagPrefix="uc1" TagName="Footer" Src="Modules/Footer.ascx" %>
<html>
<head><title>MyMessage</title></head>
<body>
<form id="form1" method="post" runat="server">
<uc1:Header id="Header1" runat="server" />
<uc1:MemberMenu id="MemberMenu1" runat="server" />
<uc1:Helper id="Helper1" runat="server" />
<a href="MyMessage.aspx?SearchType=1&amp;Status=3">Inbox</a> <a href="MyMessage.aspx?SearchType=2&amp;Status=1">Sent</a> <a href="MsgSend.aspx">MsgSend</a>
<asp:DataGrid id="dgList" runat="server" AutoGenerateColumns="False">
<Columns>
<asp:HyperLinkColumn DataNavigateUrlField="MessageID" DataNavigateUrlFormatString="MsgDetail.aspx?MID={0}" DataTextField="Title" />
<asp:BoundColumn DataField="FromMember" />
<asp:BoundColumn DataField="ToMember" />
<asp:BoundColumn DataField="AddTime" />
<asp:BoundColumn DataField="ReceiverStatus" />
</Columns>
</asp:DataGrid>
<%= totalCount %>
<uc1:Footer id="Footer1" runat="server" />
</form>
</body>
</html>
