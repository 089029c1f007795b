<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.OrderFeedback" %>
<%@ Register TagPrefix="uc1" TagName="Header" Src="Modules/Header.ascx" %>
<%@ Register TagPrefix="uc1" TagName="NavBar" Src="Modules/NavBar.ascx" %>
<%@ Register TagPrefix="uc1" TagName="MemberMenu" Src="Modules/MemberMenu.ascx" %>
<%@ Register TagPrefix="uc1" TagName="Helper" Src="Modules/Helper.ascx" %>
<%@ Register TagPrefix="uc1" TagName="Footer" Src="Modules/Footer.ascx" %>
<html>
<head><title>OrderFeedback</title></head>
<body>
<form id="Form1" method="post" runat="server">
<uc1:Header id="Header1" runat="server" />
<uc1:NavBar id="NavBar1" runat="server" />
<uc1:MemberMenu id="MemberMenu1" runat="server" />
<uc1:Helper id="Helper1" runat="server" />
<% BindReviews(10); %>
<asp:TextBox id="txtContent" runat="server" />
<asp:Button id="btnSent" runat="server" Text="btnSent" OnClick="btnSent_Click"/>
<asp:DataList id="dlGuest" runat="server" >
<ItemTemplate>
<%# Eval("Body") %> <%# Eval("Reply") %><br />
</ItemTemplate>
</asp:DataList>
<asp:HyperLink id="hplPrev" runat="server" Text="hplPrev" />
<asp:Label id="lbPage" runat="server" />
<asp:HyperLink id="hplNext" runat="server" Text="hplNext" />
<asp:Label id="lblPagerInfo" runat="server" />
<%= GetFBType() %>
<%= GetContent() %>
<%= GetFeedback() %>
<uc1:Footer id="Footer1" runat="server" />
</form>
</body>
</html>
