<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.MySubscriptions" %>
<%@ Register TagPrefix="uc1" TagName="Header" Src="Modules/Header.ascx" %>
<%@ Register TagPrefix="uc1" TagName="MemberMenu" Src="Modules/MemberMenu.ascx" %>
<%@ Register TagPrefix="uc1" TagName="Helper" Src="Modules/Helper.ascx" %>
<%@ Register TagPrefix="uc1" TagName="Footer" Src="Modules/Footer.ascx" %>
<html>
<head><title>MySubscriptions</title></head>
<body>
<form id="Form1" method="post" runat="server">
<uc1:Header id="Header1" runat="server" />
<uc1:MemberMenu id="MemberMenu1" runat="server" />
<uc1:Helper id="Helper1" runat="server" />
<asp:Repeater id="rptSubscriptions" runat="server" >
<ItemTemplate>
<%# Eval("SubscriptionsName") %>
<asp:CheckBoxList id="chkOptions" runat="server" ClientIDMode="AutoID" />
</ItemTemplate>
</asp:Repeater>
<asp:Button id="btnSure" runat="server" Text="btnSure" OnClick="btnSure_Click"/>
<%= subscriptionsOptionsIDs %>
<uc1:Footer id="Footer1" runat="server" />
</form>
</body>
</html>
