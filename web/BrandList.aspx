<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.BrandList" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="Modules/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="Modules/Footer.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title><%= name %></title></head>
<body>
<form id="form1" runat="server">
<uc:Header ID="Header1" runat="server" />
<div class="position"><%= GetCurrentPosition() %></div>
<h1><%= brand.BrandName %></h1>
<asp:Literal ID="ltrAD" runat="server" />
<div class="screening"><%= ScreeningBar() %></div>
<%= GetSortMode() %> <%= GetDisplayMode() %>
<asp:Label ID="lblPdtNum" runat="server" />
<asp:Label ID="lblTopPage" runat="server" />
<% string display = Request.QueryString["display"]; if (display != "2" && display != "3") display = "1"; BindProductList("dlProducts" + display, config.ProductPageSize > 0 ? config.ProductPageSize : 20); %>
<asp:DataList ID="dlProducts1" runat="server" RepeatColumns="4"><ItemTemplate><a href='/<%# ShopFolder %>product-<%# Eval("ProductID") %>.<%# config.html %>'><%# Eval("ProductName") %></a><br /><%# Eval("MemberPrice") %></ItemTemplate></asp:DataList>
<asp:DataList ID="dlProducts2" runat="server"><ItemTemplate><a href='/<%# ShopFolder %>product-<%# Eval("ProductID") %>.<%# config.html %>'><%# Eval("ProductName") %></a> <%# Eval("MemberPrice") %></ItemTemplate></asp:DataList>
<asp:DataList ID="dlProducts3" runat="server"><ItemTemplate><a href='/<%# ShopFolder %>product-<%# Eval("ProductID") %>.<%# config.html %>'><%# Eval("ProductName") %></a> <%# Eval("MemberPrice") %></ItemTemplate></asp:DataList>
<asp:Panel ID="plPage" runat="server"><asp:Label ID="lbPage" runat="server" /></asp:Panel>
<asp:Panel ID="plNoProduct" runat="server" Visible="false">-</asp:Panel>
<uc:Footer ID="Footer1" runat="server" />
</form>
</body>
</html>
