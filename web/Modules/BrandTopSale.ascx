<%@ Control Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.Modules.BrandTopSale" %>
<% BindBrandTopSale(10); %>
<asp:Repeater ID="rptBrandTopSale" runat="server"><ItemTemplate><a href='/<%# MeltaRo.WebUI.WebUIBase.ShopFolder %>product-<%# Eval("ProductID") %>.<%# config.html %>'><%# CutString(Eval("ProductName").ToString(), 20) %></a> <%# Eval("MemberPrice") %><br /></ItemTemplate></asp:Repeater>
