<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI._Default" %>
<%@ Register TagPrefix="uc" TagName="Bulletin" Src="Modules/Bulletin.ascx" %>
<%@ Register TagPrefix="uc" TagName="CatNav" Src="Modules/CatNav.ascx" %>
<%@ Register TagPrefix="uc" TagName="CommendProduct" Src="Modules/CommendProduct.ascx" %>
<%@ Register TagPrefix="uc" TagName="NewProduct" Src="Modules/NewProduct.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="Modules/Footer.ascx" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="Modules/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="Helper" Src="Modules/Helper.ascx" %>
<%@ Register TagPrefix="uc" TagName="HotProduct" Src="Modules/HotProduct.ascx" %>
<%@ Register TagPrefix="uc" TagName="LeftNav" Src="Modules/LeftNav.ascx" %>
<%@ Register TagPrefix="uc" TagName="LeftAD" Src="Modules/LeftAD.ascx" %>
<%@ Register TagPrefix="uc" TagName="Link" Src="Modules/Link.ascx" %>
<%@ Register TagPrefix="uc" TagName="LoginForm" Src="Modules/LoginForm.ascx" %>
<%@ Register TagPrefix="uc" TagName="NavBar" Src="Modules/NavBar.ascx" %>
<%@ Register TagPrefix="uc" TagName="NewsList" Src="Modules/NewsList.ascx" %>
<%@ Register TagPrefix="uc" TagName="Poll" Src="Modules/Poll.ascx" %>
<%@ Register TagPrefix="uc" TagName="SmallCart" Src="Modules/SmallCart.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title></title></head>
<body>
<form id="form1" runat="server">
<uc:Header ID="Header1" runat="server" />
<uc:NavBar ID="NavBar1" runat="server" />
<div class="flashad"><% foreach (System.Data.DataRow a in GetflashAD(0).Rows) { %><a href="<%= Server.HtmlEncode(a["FlashLink"].ToString()) %>"><img src="/<%= ShopFolder %>Upload/flashAD/<%= a["FlashImg"] %>" alt="<%= Server.HtmlEncode(a["FlashName"].ToString()) %>" /></a><% } %></div>
<uc:Bulletin ID="Bulletin1" runat="server" />
<uc:LoginForm ID="LoginForm1" runat="server" />
<uc:SmallCart ID="SmallCart1" runat="server" />
<uc:LeftNav ID="LeftNav1" runat="server" />
<uc:LeftAD ID="LeftAD1" runat="server" />
<uc:CatNav ID="CatNav1" runat="server" />
<% if (dtFloor != null) { foreach (System.Data.DataRow f in dtFloor.Rows) { %>
<div class="floor"><h2><%= Server.HtmlEncode(f["FloorName"].ToString()) %></h2>
<% foreach (System.Data.DataRow p in dtFloorPdt.Select("FloorID=" + f["FloorID"])) { %><div class="product"><a href="/<%= ShopFolder %>product-<%= p["ProductID"] %>.<%= config.html %>"><img src="/<%= ShopFolder %>upload/ProductImg/<%= p["ImgFolder"] %><%= p["ThumbnailImg"] %>" alt="" /><br /><%= Server.HtmlEncode(p["ProductName"].ToString()) %></a><br /><del><%= string.Format("{0:f2}", p["MarketPrice"]) %></del> <b><%= string.Format("{0:f2}", p["MemberPrice"]) %></b></div>
<% } %></div>
<% } } %>
<uc:NewProduct ID="NewProduct1" runat="server" />
<uc:CommendProduct ID="CommendProduct1" runat="server" />
<uc:HotProduct ID="HotProduct1" runat="server" />
<uc:NewsList ID="NewsList1" runat="server" />
<uc:Poll ID="Poll1" runat="server" />
<uc:Link ID="Link1" runat="server" />
<asp:Literal ID="ltrAD" runat="server" />
<uc:Helper ID="Helper1" runat="server" />
<uc:Footer ID="Footer1" runat="server" />
</form>
</body>
</html>
