<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.PackageList" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="Modules/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="SmallCart" Src="Modules/SmallCart.ascx" %>
<%@ Register TagPrefix="uc" TagName="LeftNavTop2Level" Src="Modules/LeftNavTop2Level.ascx" %>
<%@ Register TagPrefix="uc" TagName="BrandTopSale" Src="Modules/BrandTopSale.ascx" %>
<%@ Register TagPrefix="uc" TagName="Helper" Src="Modules/Helper.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="Modules/Footer.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title><%= categoryname %></title></head>
<body>
<form id="Form1" runat="server">
<uc:Header ID="Header1" runat="server" />
<uc:SmallCart ID="SmallCart1" runat="server" />
<uc:LeftNavTop2Level ID="LeftNavTop2Level1" runat="server" />
<uc:BrandTopSale ID="BrandTopSale1" runat="server" />
<asp:Literal ID="ltrAD" runat="server" />
<div class="position"><%= GetCurrentPosition() %></div>
<div class="cart"><%= GetTotalQuantity() %> / <%= GetTotal() %></div>
<asp:DataList ID="dlNavList" runat="server"><ItemTemplate></ItemTemplate></asp:DataList>
<asp:DataList ID="dlSubCatList" runat="server"><ItemTemplate></ItemTemplate></asp:DataList>
<% BindProductList(20); %>
<asp:DataList ID="dlProducts" runat="server" RepeatColumns="4"><ItemTemplate><a href='/<%# ShopFolder %>product-<%# Eval("ProductID") %>.<%# config.html %>'><%# Eval("ProductName") %></a><br /><%# Eval("MemberPrice") %></ItemTemplate></asp:DataList>
<asp:DataList ID="dlProducts1" runat="server"><ItemTemplate></ItemTemplate></asp:DataList>
<asp:DataList ID="dlProducts2" runat="server"><ItemTemplate></ItemTemplate></asp:DataList>
<asp:DataList ID="dlProducts3" runat="server"><ItemTemplate></ItemTemplate></asp:DataList>
<asp:HyperLink ID="hplPrev" runat="server">&lt;</asp:HyperLink>
<asp:Label ID="lbPage" runat="server" />
<asp:HyperLink ID="hplNext" runat="server">&gt;</asp:HyperLink>
<asp:Label ID="lblTotalPage" runat="server" />
<asp:Label ID="lblCurrentPage" runat="server" />
<asp:Label ID="lblPagerInfo" runat="server" />
<asp:TextBox ID="txtGOPage" runat="server" />
<asp:Button ID="btnGo" runat="server" Text="GO" />
<uc:Helper ID="Helper1" runat="server" />
<uc:Footer ID="Footer1" runat="server" />
</form>
</body>
</html>
