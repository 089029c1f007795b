<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.Gifts" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="Modules/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="Helper" Src="Modules/Helper.ascx" %>
<%@ Register TagPrefix="uc" TagName="AlreadyExchaged" Src="Modules/AlreadyExchaged.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="Modules/Footer.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title></title></head>
<body>
<form id="Form1" runat="server">
<uc:Header ID="Header1" runat="server" />
<div class="position"><%= position %></div>
<asp:Repeater ID="rptGiftCat" runat="server"><ItemTemplate><a href='/<%# ShopFolder %>Gifts-<%# Eval("CatID") %>-0-0-1-1.<%# config.html %>'><%# Eval("CatName") %></a> </ItemTemplate></asp:Repeater>
<asp:Repeater ID="rptGifts" runat="server"><ItemTemplate><a href='/<%# ShopFolder %>GiftDetails-<%# Eval("GiftID") %>.<%# config.html %>'><%# Eval("GiftName") %></a> <%# Eval("Score") %><br /></ItemTemplate></asp:Repeater>
<asp:TextBox ID="txtMinScore" runat="server" /> - <asp:TextBox ID="txtMaxScore" runat="server" />
<asp:Button ID="btnSearch" runat="server" Text="Search" OnClick="btnSearch_Click" />
<%= GetSortMode() %>
<asp:Label ID="lblPdtNum" runat="server" />
<asp:Label ID="lblTopPage" runat="server" />
<asp:DataList ID="dlProducts" runat="server"><ItemTemplate></ItemTemplate></asp:DataList>
<asp:DataList ID="dlGifts" runat="server" RepeatColumns="4"><ItemTemplate><a href='/<%# ShopFolder %>GiftDetails-<%# Eval("GiftID") %>.<%# config.html %>'><%# Eval("GiftName") %></a><br /><%# Eval("Score") %> <a href='/<%# ShopFolder %>GiftInfo.aspx?gid=<%# Eval("GiftID") %>'>+</a></ItemTemplate></asp:DataList>
<asp:Panel ID="plPage" runat="server"><asp:Label ID="lbPage" runat="server" /><asp:Label ID="lblPagerInfo" runat="server" /></asp:Panel>
<asp:Panel ID="plNoProduct" runat="server" Visible="false">-</asp:Panel>
<uc:Helper ID="Helper1" runat="server" />
<uc:AlreadyExchaged ID="AlreadyExchaged1" runat="server" />
<uc:Footer ID="Footer1" runat="server" />
</form>
</body>
</html>
