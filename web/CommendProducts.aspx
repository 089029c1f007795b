<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.CommendProducts" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="Modules/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="NavBar" Src="Modules/NavBar.ascx" %>
<%@ Register TagPrefix="uc" TagName="SmallCart" Src="Modules/SmallCart.ascx" %>
<%@ Register TagPrefix="uc" TagName="LeftNav" Src="Modules/LeftNav.ascx" %>
<%@ Register TagPrefix="uc" TagName="Helper" Src="Modules/Helper.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="Modules/Footer.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title>推荐商品</title></head>
<body>
<form id="Form1" runat="server">
<uc:Header ID="Header1" runat="server" />
<uc:NavBar ID="NavBar1" runat="server" />
<uc:SmallCart ID="SmallCart1" runat="server" />
<uc:LeftNav ID="LeftNav1" runat="server" />
<h1>推荐商品</h1>
<%-- the list is bound by the page's BindProductList(DataList id, page size) --%>
<% BindProductList("dlProducts", 20); %>
<asp:DataList ID="dlProducts" runat="server" RepeatColumns="4"><ItemTemplate><div class="product"><a href='/<%# ShopFolder %>product-<%# Eval("ProductID") %>.<%# config.html %>'><img src='/<%# ShopFolder %>upload/ProductImg/<%# Eval("ImgFolder") %><%# Eval("ThumbnailImg") %>' alt="" /><br /><%# Eval("ProductName") %></a><br /><del><%# Eval("MarketPrice", "{0:f2}") %></del> <b><%# Eval("MemberPrice", "{0:f2}") %></b></div></ItemTemplate></asp:DataList>
<div class="pager"><asp:HyperLink ID="hplPrev" runat="server" Text="&lt;" /> <asp:Label ID="lbPage" runat="server" /> <asp:HyperLink ID="hplNext" runat="server" Text="&gt;" />
  <asp:Label ID="lblCurrentPage" runat="server" />/<asp:Label ID="lblTotalPage" runat="server" /> <asp:Label ID="lblPagerInfo" runat="server" />
  <asp:TextBox ID="txtGOPage" runat="server" Columns="3" /> <asp:Button ID="btnGo" runat="server" Text="Go" /></div>
<uc:Helper ID="Helper1" runat="server" />
<uc:Footer ID="Footer1" runat="server" />
</form>
</body>
</html>
