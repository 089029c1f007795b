<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.Show" %>
<%@ Register TagPrefix="uc" TagName="LeftNav" Src="Modules/LeftNav.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title></title></head>
<body>
<form id="form1" runat="server">
<uc:LeftNav ID="LeftNav1" runat="server" />
<div class="position"><%= GetCurrentPosition() %></div>
<h1><%= Server.HtmlEncode(product.ProductName ?? "") %></h1>
<img src="/<%= ShopFolder %>upload/ProductImg/<%= product.ImgFolder %><%= product.ProductImg %>" alt="" />
<ul><%= dtRelImg != null ? BindRelatedImgs() : "" %></ul>
<div><%= product.ProductNo %> <%= Server.HtmlEncode(product.BrandName ?? "") %></div>
<div><del><%= product.MarketPrice.ToString("f2") %></del> <b><%= product.MemberPrice.ToString("f2") %></b> (<%= balance %>)</div>
<% if (dtPmtInfo != null) foreach (System.Data.DataRow r in dtPmtInfo.Rows) { %><div class="pmt"><a href="/<%= ShopFolder %>promotion.aspx?rid=<%= r["RuleID"] %>"><%= Server.HtmlEncode(r["RuleName"].ToString()) %></a> <b><%= string.Format("{0:f2}", r["PmtPrice"]) %></b></div><% } %>
<div><%= product.ShortDesc %></div>
<% if (dtProduct != null) foreach (System.Data.DataRow g in dtProduct.Rows) { %><div class="goods"><%= Server.HtmlEncode(g["GoodsName"].ToString()) %> <b><%= string.Format("{0:f2}", g["GoodsPrice"]) %></b> <a href="/<%= ShopFolder %>mycart.aspx?pid=<%= product.ProductID %>&amp;gid=<%= g["GoodsID"] %>&amp;qty=1">AddtoCart</a></div><% } %>
<a href="/<%= ShopFolder %>Actions.aspx?action=Favorite&amp;ProductID=<%= product.ProductID %>">Favorite</a>
<a href="/<%= ShopFolder %>Review-<%= product.ProductID %>-1-1.<%= config.html %>">Review</a>
<div><%= product.Description %></div>
<asp:Repeater ID="rptPrePdts" runat="server"><ItemTemplate></ItemTemplate></asp:Repeater>
<asp:Repeater ID="rptPreGifts" runat="server"><ItemTemplate></ItemTemplate></asp:Repeater>
<% BindFittings(); %>
<asp:Repeater ID="rptFittings" runat="server"><ItemTemplate><a href='/<%# ShopFolder %>product-<%# Eval("ProductID") %>.<%# config.html %>'><%# Eval("ProductName") %></a> <%# Eval("MemberPrice", "{0:f2}") %><br /></ItemTemplate></asp:Repeater>
<% BindRelatedProducts(10); %>
<asp:Repeater ID="rptRelatedProducts" runat="server"><ItemTemplate><a href='/<%# ShopFolder %>product-<%# Eval("ProductID") %>.<%# config.html %>'><%# Eval("ProductName") %></a> <%# Eval("MemberPrice", "{0:f2}") %><br /></ItemTemplate></asp:Repeater>
<% BindBuyRecored(10, "dgBuyRecord"); %>
<asp:DataGrid ID="dgBuyRecord" runat="server" AutoGenerateColumns="false"><Columns><asp:TemplateColumn><ItemTemplate><%# Eval("MemberName") %> <%# CutPhone(Eval("Phone").ToString(), 4) %> <%# Eval("Quantity") %> <%# Eval("BuyTime") %></ItemTemplate></asp:TemplateColumn></Columns></asp:DataGrid>
<asp:Literal ID="ltrAD" runat="server" />
</form>
</body>
</html>
