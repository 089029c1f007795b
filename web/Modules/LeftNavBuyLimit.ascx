<%@ Control Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.Modules.LeftNavBuyLimit" %>
<% BindLeftBuyLimit(10); %>
<asp:Repeater ID="rptTopCategory" runat="server"><ItemTemplate><%# Eval("Name") %> </ItemTemplate></asp:Repeater>
<asp:Repeater ID="rptBuyLimit" runat="server"><ItemTemplate><div class="buylimit"><a href='/<%# MeltaRo.WebUI.WebUIBase.ShopFolder %>product-<%# Eval("ProductID") %>.<%# config.html %>'><%# Eval("ProductName") %></a> <del><%# Eval("MemberPrice", "{0:f2}") %></del> <b><%# Eval("LimitPrice", "{0:f2}") %></b> <%# Eval("Quantity") %></div></ItemTemplate></asp:Repeater>
