<%@ Control Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.Modules.BuyLimited" %>
<% GetBuyLimitTable(0, 10); %>
<asp:Repeater ID="BuyLimit" runat="server"><ItemTemplate><div class="product"><a href='/<%# MeltaRo.WebUI.WebUIBase.ShopFolder %>product-<%# Eval("ProductID") %>.<%# config.html %>'><%# Eval("ProductName") %></a> <del><%# Eval("MemberPrice", "{0:f2}") %></del> <b><%# Eval("LimitPrice", "{0:f2}") %></b> <%# Eval("EndTime") %></div></ItemTemplate></asp:Repeater>
