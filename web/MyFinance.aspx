<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.MyFinance" %>
<%@ Register TagPrefix="uc1" TagName="Header" Src="Modules/Header.ascx" %>
<%@ Register TagPrefix="uc1" TagName="MemberMenu" Src="Modules/MemberMenu.ascx" %>
<%@ Register TagPrefix="uc1" TagName="Helper" Src="Modules/Helper.ascx" %>
<%@ Register TagPrefix="uc1" TagName="Footer" Src="Modules/Footer.ascx" %>
<html>
<head><title>MyFinance</title></head>
<body>
<form id="Form1" method="post" runat="server">
<uc1:Header id="Header1" runat="server" />
<uc1:MemberMenu id="MemberMenu1" runat="server" />
<uc1:Helper id="Helper1" runat="server" />
<asp:Label id="lblInfo" runat="server" />
<asp:DataGrid id="dgAgentFinanceList1" runat="server" />
<asp:DataGrid id="dgAgentFinanceList2" runat="server" />
<asp:Panel id="plPage" runat="server"><asp:Label id="lbPage" runat="server" /></asp:Panel>
<asp:Panel id="plNoProduct" runat="server" />
<%= isAgent %>
<uc1:Footer id="Footer1" runat="server" />
</form>
</body>
</html>
