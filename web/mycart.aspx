<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.MyCart" %>
<%@ Register TagPrefix="uc1" TagName="Header" Src="Modules/Header.ascx" %>
<%@ Register TagPrefix="uc1" TagName="Footer" Src="Modules/Footer.ascx" %>
<html>
<head><title>MyCart</title>
<script type="text/javascript">
// Quantity change: the page's own ajax action (MyCart.aspx.cs AddToCartAjax -> XpProc_Cart_Update), then the cart again.
function changeQty(pid, gid, box) {
  var x = new XMLHttpRequest();
  x.open("GET", "mycart.aspx?ajax=AddToCart&pid=" + pid + "&gid=" + gid + "&qty=" + encodeURIComponent(document.getElementById(box).value), true);
  x.onreadystatechange = function () { if (x.readyState == 4) location.href = "mycart.aspx"; };
  x.send(null);
}
</script>
</head>
<body>
<form id="form1" method="post" runat="server">
<uc1:Header id="Header1" runat="server" />
<% if (dtSupplier != null && dtPdt != null) { foreach (System.Data.DataRow s in dtSupplier.Rows) { string sid = s["SupplierID"].ToString(); %>
<table class="cart" data-sid="<%= sid %>">
<% foreach (System.Data.DataRow r in GetPdts(sid).Rows) { string box = "qty" + r["RecordID"]; %>
<tr>
<td><a href='product-<%= r["ProductID"] %>.<%= config.html %>'><%= Server.HtmlEncode(r["ProductName"].ToString()) %></a> <%= r["GoodsNo"] %></td>
<td><%= Convert.ToDecimal(r["MemberPrice"]).ToString("f2") %></td>
<td><input type="text" id="<%= box %>" value="<%= r["Quantity"] %>" size="3" /> <a href="javascript:changeQty(<%= r["ProductID"] %>,<%= r["GoodsID"] %>,'<%= box %>')">Change</a></td>
<td><%= Convert.ToDecimal(r["SubTotal"]).ToString("f2") %></td>
<td><a href='Actions.aspx?action=DeleteCartItem&GID=<%= r["GoodsID"] %>&ptype=1'><%= GetResourceString("Delete") %></a></td>
</tr>
<% } %>
</table>
<a href="Checkout.aspx?sid=<%= sid %>">Checkout</a>
<% } } %>
<div>goods <%= goodsnumber %>, items <%= totalnumber %>, total <%= totalmoney.ToString("f2") %>, score <%= totalscore %>, promotion <%= promotionprice.ToString("f2") %>, weight <%= totalweight %></div>
<% if (dtGift != null) { %><table><% foreach (System.Data.DataRow r in dtGift.Rows) { %><tr><% foreach (object v in r.ItemArray) { %><td><%= v %></td><% } %></tr><% } %></table><% } %>
<% if (dtChooseGift != null) { %><table><% foreach (System.Data.DataRow r in dtChooseGift.Rows) { %><tr><% foreach (object v in r.ItemArray) { %><td><%= v %></td><% } %></tr><% } %></table><% } %>
<% if (dtSuit != null) { %><table><% foreach (System.Data.DataRow r in dtSuit.Rows) { %><tr><% foreach (object v in r.ItemArray) { %><td><%= v %></td><% } %></tr><% } %></table><% } %>
<% if (dtSendCoupon != null) { %><table><% foreach (System.Data.DataRow r in dtSendCoupon.Rows) { %><tr><% foreach (object v in r.ItemArray) { %><td><%= v %></td><% } %></tr><% } %></table><% } %>
<uc1:Footer id="Footer1" runat="server" />
</form>
</body>
</html>
