<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.PMProducts" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="Modules/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="Helper" Src="Modules/Helper.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="Modules/Footer.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title></title></head>
<body>
<form id="form1" runat="server">
<uc:Header ID="Header1" runat="server" />
<% BindNumberList(); %>
<asp:DataList ID="dlNumber" runat="server" RepeatDirection="Horizontal"><ItemTemplate><a href='/<%# ShopFolder %>auction/products-<%# Eval("NewNumberID") %>-1-2-1-0.<%# config.html %>'><%# Eval("NewNumber") %></a></ItemTemplate></asp:DataList>
<%= GetSortMode() %> <%= GetDisplayMode() %>
<% string display = Request.QueryString["display"]; if (display != "1" && display != "3") display = "2"; BindProductList("dlProducts" + display, 20); %>
<asp:DataList ID="dlProducts1" runat="server"><ItemTemplate><a href='/<%# ShopFolder %>auction/product-<%# Eval("NewProductID") %>.<%# config.html %>'><%# Eval("ProductName") %></a> <%# Eval("LowPrice") %> <%# GetRemainingTime(Eval("DateTo").ToString()) %></ItemTemplate></asp:DataList>
<asp:DataList ID="dlProducts2" runat="server"><ItemTemplate><a href='/<%# ShopFolder %>auction/product-<%# Eval("NewProductID") %>.<%# config.html %>'><%# Eval("ProductName") %></a> <%# Eval("LowPrice") %> <%# GetRemainingTime(Eval("DateTo").ToString()) %></ItemTemplate></asp:DataList>
<asp:DataList ID="dlProducts3" runat="server" RepeatColumns="4"><ItemTemplate><a href='/<%# ShopFolder %>auction/product-<%# Eval("NewProductID") %>.<%# config.html %>'><%# Eval("ProductName") %></a><br /><%# Eval("LowPrice") %></ItemTemplate></asp:DataList>
<asp:Panel ID="plPage" runat="server"><asp:Label ID="lbPage" runat="server" /> <asp:Label ID="lblPagerInfo" runat="server" /></asp:Panel>
<asp:Panel ID="plNoProduct" runat="server" Visible="false">-</asp:Panel>
<uc:Helper ID="Helper1" runat="server" />
<uc:Footer ID="Footer1" runat="server" />
</form>
</body>
</html>
