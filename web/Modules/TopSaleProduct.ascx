<%@ Control Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.Modules.TopSaleProduct" %>
<% BindTopSaleProductList(10, MeltaRo.Common.Utils.ReqIntParams("CatID", 0), "rptTopSaleProducts"); %>
<div class="topsale"><h3><%= Server.HtmlEncode(CategoryName ?? "") %></h3>
<asp:Repeater ID="rptTopSaleProducts" runat="server"><ItemTemplate><a href='/<%# ShopFolder %>product-<%# Eval("ProductID") %>.<%# config.html %>'><%# Eval("ProductName") %></a> <%# Eval("MemberPrice", "{0:f2}") %> (<%# Eval("SaleNum") %>)<br /></ItemTemplate></asp:Repeater></div>
