<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.TGProducts" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="Modules/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="Helper" Src="Modules/Helper.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="Modules/Footer.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title></title></head>
<body>
<form id="form1" runat="server">
<uc:Header ID="Header1" runat="server" />
<%= GetSortMode() %> <%= GetDisplayMode() %>
<asp:Label ID="lblPdtNum" runat="server" />
<asp:Label ID="lblTopPage" runat="server" />
<% string display = Request.QueryString["display"]; if (display != "1" && display != "3") display = "2"; BindProductList("dlProducts" + display, 12); %>
<asp:DataList ID="dlProducts1" runat="server"><ItemTemplate><a href='/<%# ShopFolder %>tgproduct-<%# Eval("ID") %>.<%# config.html %>'><%# Eval("ProductName") %></a> <%# Eval("PmtPrice") %></ItemTemplate></asp:DataList>
<asp:DataList ID="dlProducts2" runat="server"><ItemTemplate><a href='/<%# ShopFolder %>tgproduct-<%# Eval("ID") %>.<%# config.html %>'><%# Eval("ProductName") %></a> <%# Eval("PmtPrice") %></ItemTemplate></asp:DataList>
<asp:DataList ID="dlProducts3" runat="server" RepeatColumns="4"><ItemTemplate><a href='/<%# ShopFolder %>tgproduct-<%# Eval("ID") %>.<%# config.html %>'><%# Eval("ProductName") %></a><br /><%# Eval("PmtPrice") %></ItemTemplate></asp:DataList>
<asp:Panel ID="plPage" runat="server"><asp:Label ID="lbPage" runat="server" /></asp:Panel>
<asp:Panel ID="plNoProduct" runat="server" Visible="false">-</asp:Panel>
<asp:Repeater ID="rptPdts1" runat="server"><ItemTemplate><a href='/<%# ShopFolder %>tgproduct-<%# Eval("ID") %>.<%# config.html %>'><%# Eval("ProductName") %></a><br /></ItemTemplate></asp:Repeater>
<asp:Repeater ID="rptPdts2" runat="server"><ItemTemplate><a href='/<%# ShopFolder %>tgproduct-<%# Eval("ID") %>.<%# config.html %>'><%# Eval("ProductName") %></a><br /></ItemTemplate></asp:Repeater>
<asp:Repeater ID="rptPdts3" runat="server"><ItemTemplate><a href='/<%# ShopFolder %>tgproduct-<%# Eval("ID") %>.<%# config.html %>'><%# Eval("ProductName") %></a><br /></ItemTemplate></asp:Repeater>
<uc:Helper ID="Helper1" runat="server" />
<uc:Footer ID="Footer1" runat="server" />
</form>
</body>
</html>
