<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.List" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="Modules/Footer.ascx" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="Modules/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="Helper" Src="Modules/Helper.ascx" %>
<%@ Register TagPrefix="uc" TagName="LeftNav" Src="Modules/LeftNav.ascx" %>
<%@ Register TagPrefix="uc" TagName="BuyLimited" Src="Modules/BuyLimited.ascx" %>
<%@ Register TagPrefix="uc" TagName="TopSaleProduct" Src="Modules/TopSaleProduct.ascx" %>
<%@ Register TagPrefix="uc" TagName="UserNewlyViewProducts" Src="Modules/UserNewlyViewProducts.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title></title></head>
<body>
<form id="form1" runat="server">
<uc:Header ID="Header1" runat="server" />
<uc:LeftNav ID="LeftNav1" runat="server" />
<uc:BuyLimited ID="ListBuyLimited" runat="server" />
<h1><%= Server.HtmlEncode(name) %></h1>
<div class="position"><%= position %></div>
<div class="screening"><%= screening %></div>
<asp:Repeater ID="rptTopSale" runat="server"><ItemTemplate><a href='/<%# ShopFolder %>product-<%# Eval("ProductID") %>.<%# config.html %>'><%# Eval("ProductName") %></a> <%# Eval("MemberPrice", "{0:f2}") %><br /></ItemTemplate></asp:Repeater>
<asp:Repeater ID="rptRecent" runat="server"><ItemTemplate><a href='/<%# ShopFolder %>product-<%# Eval("ProductID") %>.<%# config.html %>'><%# Eval("ProductName") %></a> <%# Eval("MemberPrice", "{0:f2}") %><br /></ItemTemplate></asp:Repeater>
<uc:TopSaleProduct ID="CatTopSaleProduct" runat="server" />
<uc:UserNewlyViewProducts ID="UserNewlyViewProducts1" runat="server" />
<asp:Literal ID="ltrAD" runat="server" />
<asp:Repeater ID="rptHotPdt" runat="server"><ItemTemplate><a href='/<%# ShopFolder %>product-<%# Eval("ProductID") %>.<%# config.html %>'><%# Eval("ProductName") %></a> <%# Eval("MemberPrice", "{0:f2}") %><br /></ItemTemplate></asp:Repeater>
<asp:Repeater ID="rptNews" runat="server"><ItemTemplate><a href='/<%# ShopFolder %>product-<%# Eval("ProductID") %>.<%# config.html %>'><%# Eval("ProductName") %></a> <%# Eval("MemberPrice", "{0:f2}") %><br /></ItemTemplate></asp:Repeater>
<asp:Label ID="lblPdtNum" runat="server" />
<asp:Label ID="lblTopPage" runat="server" />
<asp:DataList ID="dlProducts1" runat="server" RepeatColumns="4"><ItemTemplate><div class="product"><a href='/<%# ShopFolder %>product-<%# Eval("ProductID") %>.<%# config.html %>'><img src='/<%# ShopFolder %>upload/ProductImg/<%# Eval("ImgFolder") %><%# Eval("ThumbnailImg") %>' alt="" /><br /><%# Eval("ProductName") %></a><br /><del><%# Eval("MarketPrice", "{0:f2}") %></del> <b><%# Eval("MemberPrice", "{0:f2}") %></b> <a href='/<%# ShopFolder %>ShoppingCart.aspx?pid=<%# Eval("ProductID") %>'>Buy</a></div></ItemTemplate></asp:DataList>
<asp:DataList ID="dlProducts2" runat="server" RepeatColumns="4"><ItemTemplate><div class="product"><a href='/<%# ShopFolder %>product-<%# Eval("ProductID") %>.<%# config.html %>'><img src='/<%# ShopFolder %>upload/ProductImg/<%# Eval("ImgFolder") %><%# Eval("ThumbnailImg") %>' alt="" /><br /><%# Eval("ProductName") %></a><br /><del><%# Eval("MarketPrice", "{0:f2}") %></del> <b><%# Eval("MemberPrice", "{0:f2}") %></b> <a href='/<%# ShopFolder %>ShoppingCart.aspx?pid=<%# Eval("ProductID") %>'>Buy</a></div></ItemTemplate></asp:DataList>
<asp:DataList ID="dlProducts3" runat="server" RepeatColumns="4"><ItemTemplate><div class="product"><a href='/<%# ShopFolder %>product-<%# Eval("ProductID") %>.<%# config.html %>'><img src='/<%# ShopFolder %>upload/ProductImg/<%# Eval("ImgFolder") %><%# Eval("ThumbnailImg") %>' alt="" /><br /><%# Eval("ProductName") %></a><br /><del><%# Eval("MarketPrice", "{0:f2}") %></del> <b><%# Eval("MemberPrice", "{0:f2}") %></b> <a href='/<%# ShopFolder %>ShoppingCart.aspx?pid=<%# Eval("ProductID") %>'>Buy</a></div></ItemTemplate></asp:DataList>
<asp:Panel ID="plPage" runat="server"></asp:Panel>
<asp:Label ID="lbPage" runat="server" />
<asp:Panel ID="plNoProduct" runat="server" Visible="false">No products.</asp:Panel>
<uc:Helper ID="Helper1" runat="server" />
<uc:Footer ID="Footer1" runat="server" />
</form>
</body>
</html>
