<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.Search" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="Modules/Footer.ascx" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="Modules/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="Helper" Src="Modules/Helper.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title></title></head>
<body>
<form id="Form1" runat="server">
<uc:Header ID="Header1" runat="server" />
<% BindProductList("dlProducts3", 20); %>
<asp:Repeater ID="rptCategory" runat="server"><ItemTemplate><a href='/<%# ShopFolder %>Search.aspx?keyword=<%# Server.UrlEncode(keyword) %>&cid=<%# Eval("CategoryID") %>'><%# Eval("Name") %></a> </ItemTemplate></asp:Repeater>
<asp:Repeater ID="rptBrand" runat="server"><ItemTemplate><a href='/<%# ShopFolder %>Search.aspx?keyword=<%# Server.UrlEncode(keyword) %>&bid=<%# Eval("BrandID") %>'><%# Eval("BrandName") %></a> </ItemTemplate></asp:Repeater>
<asp:Label ID="lblPdtNum" runat="server" />
<asp:Label ID="lblTopPage" runat="server" />
<asp:DataList ID="dlProducts1" runat="server" RepeatColumns="4"><ItemTemplate><div class="product"><a href='/<%# ShopFolder %>product-<%# Eval("ProductID") %>.<%# config.html %>'><img src='/<%# ShopFolder %>upload/ProductImg/<%# Eval("ImgFolder") %><%# Eval("ThumbnailImg") %>' alt="" /><br /><%# Eval("ProductName") %></a><br /><del><%# Eval("MarketPrice", "{0:f2}") %></del> <b><%# Eval("MemberPrice", "{0:f2}") %></b> <a href='/<%# ShopFolder %>ShoppingCart.aspx?pid=<%# Eval("ProductID") %>'>Buy</a></div></ItemTemplate></asp:DataList>
<asp:DataList ID="dlProducts2" runat="server" RepeatColumns="4"><ItemTemplate><div class="product"><a href='/<%# ShopFolder %>product-<%# Eval("ProductID") %>.<%# config.html %>'><img src='/<%# ShopFolder %>upload/ProductImg/<%# Eval("ImgFolder") %><%# Eval("ThumbnailImg") %>' alt="" /><br /><%# Eval("ProductName") %></a><br /><del><%# Eval("MarketPrice", "{0:f2}") %></del> <b><%# Eval("MemberPrice", "{0:f2}") %></b> <a href='/<%# ShopFolder %>ShoppingCart.aspx?pid=<%# Eval("ProductID") %>'>Buy</a></div></ItemTemplate></asp:DataList>
<asp:DataList ID="dlProducts3" runat="server" RepeatColumns="4"><ItemTemplate><div class="product"><a href='/<%# ShopFolder %>product-<%# Eval("ProductID") %>.<%# config.html %>'><img src='/<%# ShopFolder %>upload/ProductImg/<%# Eval("ImgFolder") %><%# Eval("ThumbnailImg") %>' alt="" /><br /><%# Eval("ProductName") %></a><br /><del><%# Eval("MarketPrice", "{0:f2}") %></del> <b><%# Eval("MemberPrice", "{0:f2}") %></b> <a href='/<%# ShopFolder %>ShoppingCart.aspx?pid=<%# Eval("ProductID") %>'>Buy</a></div></ItemTemplate></asp:DataList>
<asp:Label ID="lbPage" runat="server" />
<uc:Helper ID="Helper1" runat="server" />
<uc:Footer ID="Footer1" runat="server" />
<asp:DataList ID="dlTopNav" runat="server"><ItemTemplate></ItemTemplate></asp:DataList>
<asp:DataList ID="dlLeftNav" runat="server"><ItemTemplate></ItemTemplate></asp:DataList>
<asp:DataList ID="dlProducts" runat="server" RepeatColumns="4"><ItemTemplate><div class="product"><a href='/<%# ShopFolder %>product-<%# Eval("ProductID") %>.<%# config.html %>'><img src='/<%# ShopFolder %>upload/ProductImg/<%# Eval("ImgFolder") %><%# Eval("ThumbnailImg") %>' alt="" /><br /><%# Eval("ProductName") %></a><br /><del><%# Eval("MarketPrice", "{0:f2}") %></del> <b><%# Eval("MemberPrice", "{0:f2}") %></b> <a href='/<%# ShopFolder %>ShoppingCart.aspx?pid=<%# Eval("ProductID") %>'>Buy</a></div></ItemTemplate></asp:DataList>
<asp:DropDownList ID="ddlCategory" runat="server" />
<asp:TextBox ID="txtKeyword" runat="server" />
<asp:TextBox ID="txtHighPrice" runat="server" />
<asp:TextBox ID="txtLowPrice" runat="server" />
<asp:Panel ID="plPage" runat="server"></asp:Panel>
<asp:Panel ID="plNoProduct" runat="server" Visible="false">No products.</asp:Panel>
</form>
</body>
</html>
