<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.mycart_fq" %>
<html>
<head><title>mycart_fq</title></head>
<body>
<form id="form1" method="post" runat="server">
<%= Total %>
<%= CartID %>
<%= NewTotal %>
<%= couponsCode %>
<%= memberID %>
<%= goodsnumber %>
<%= totalnumber %>
<%= totalmoney %>
<%= totalscore %>
<%= promotionprice %>
<%= totalweight %>
<% if (dtSupplier != null) { %><table><% foreach (System.Data.DataRow r in dtSupplier.Rows) { %><tr><% foreach (object v in r.ItemArray) { %><td><%= v %></td><% } %></tr><% } %></table><% } %>
<% if (dtPdt != null) { %><table><% foreach (System.Data.DataRow r in dtPdt.Rows) { %><tr><% foreach (object v in r.ItemArray) { %><td><%= v %></td><% } %></tr><% } %></table><% } %>
<% if (dtGift != null) { %><table><% foreach (System.Data.DataRow r in dtGift.Rows) { %><tr><% foreach (object v in r.ItemArray) { %><td><%= v %></td><% } %></tr><% } %></table><% } %>
<% if (dtChooseGift != null) { %><table><% foreach (System.Data.DataRow r in dtChooseGift.Rows) { %><tr><% foreach (object v in r.ItemArray) { %><td><%= v %></td><% } %></tr><% } %></table><% } %>
<% if (dtSendCoupon != null) { %><table><% foreach (System.Data.DataRow r in dtSendCoupon.Rows) { %><tr><% foreach (object v in r.ItemArray) { %><td><%= v %></td><% } %></tr><% } %></table><% } %>
</form>
</body>
</html>
