<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.List" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="Modules/Footer.ascx" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="Modules/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="Helper" Src="Modules/Helper.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title></title></head>
<body>
<form id="form1" runat="server">
<uc:Header ID="Header1" runat="server" />
<asp:Repeater ID="rptTopSale" runat="server"><ItemTemplate></ItemTemplate></asp:Repeater>
<asp:Repeater ID="rptRecent" runat="server"><ItemTemplate></ItemTemplate></asp:Repeater>
<asp:Literal ID="ltrAD" runat="server" />
<asp:Repeater ID="rptHotPdt" runat="server"><ItemTemplate></ItemTemplate></asp:Repeater>
<asp:Repeater ID="rptNews" runat="server"><ItemTemplate></ItemTemplate></asp:Repeater>
<asp:Label ID="lblPdtNum" runat="server" />
<asp:Label ID="lblTopPage" runat="server" />
<asp:DataList ID="dlProducts1" runat="server"><ItemTemplate></ItemTemplate></asp:DataList>
<asp:DataList ID="dlProducts2" runat="server"><ItemTemplate></ItemTemplate></asp:DataList>
<asp:DataList ID="dlProducts3" runat="server"><ItemTemplate></ItemTemplate></asp:DataList>
<asp:Panel ID="plPage" runat="server"></asp:Panel>
<asp:Label ID="lbPage" runat="server" />
<asp:Panel ID="plNoProduct" runat="server"></asp:Panel>
<uc:Helper ID="Helper1" runat="server" />
<uc:Footer ID="Footer1" runat="server" />
</form>
</body>
</html>
