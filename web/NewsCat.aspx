<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.NewsCat" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="Modules/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="NewsCatNav" Src="Modules/NewsCatNav.ascx" %>
<%@ Register TagPrefix="uc" TagName="Helper" Src="Modules/Helper.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="Modules/Footer.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title></title></head>
<body>
<form id="form1" runat="server">
<uc:Header ID="Header1" runat="server" />
<uc:NewsCatNav ID="NewsCatNav1" runat="server" />
<div class="position"><%= GetNewsCategoryName() %></div>
<% BindNewsList(20); %>
<asp:DataList ID="dlNewsList" runat="server"><ItemTemplate><a href='/<%# ShopFolder %>News-<%# Eval("ArticleID") %>.<%# config.html %>'><%# Eval("Title") %></a> <%# Eval("AddTime", "{0:yyyy-MM-dd}") %></ItemTemplate></asp:DataList>
<asp:Label ID="lblPagerInfo" runat="server" />
<asp:HyperLink ID="hplPrev" runat="server">&lt;</asp:HyperLink>
<asp:Label ID="lbPage" runat="server" />
<asp:HyperLink ID="hplNext" runat="server">&gt;</asp:HyperLink>
<asp:Label ID="lblTotalPage" runat="server" />
<asp:Label ID="lblCurrentPage" runat="server" />
<asp:TextBox ID="txtGO" runat="server" />
<asp:Button ID="btnGoPage" runat="server" Text="GO" />
<uc:Helper ID="Helper1" runat="server" />
<uc:Footer ID="Footer1" runat="server" />
</form>
</body>
</html>
