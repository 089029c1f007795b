<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.OrderDetail" %>
<%@ Register TagPrefix="uc1" TagName="Footer" Src="Modules/Footer.ascx" %>
<%@ Register TagPrefix="uc1" TagName="Header" Src="Modules/Header.ascx" %>
<%@ Register TagPrefix="uc1" TagName="Helper" Src="Modules/Helper.ascx" %>
<%@ Register TagPrefix="uc1" TagName="MemberMenu" Src="Modules/MemberMenu.ascx" %>
<html>
<head><title>OrderDetail</title></head>
<body>
<form id="Form1" method="post" runat="server">
<uc1:Header id="Header1" runat="server" />
<uc1:Helper id="Helper1" runat="server" />
<uc1:MemberMenu id="MemberMenu1" runat="server" />
<input type="text" name="cancelRemark" />
<asp:Button id="btnCancel" runat="server" Text="btnCancel" OnClick="btnCancel_Click"/>
<asp:Literal id="ltrPayment" runat="server" />
<% if (haveGift) { %>
<asp:Repeater id="rptGiftItems" runat="server" >
<ItemTemplate>
<%# Eval("ProductName") %> x <%# Eval("Quantity") %><br />
</ItemTemplate>
</asp:Repeater>
<% } %>
<h2><%= order.OrderNo %> <%= order.TotalPrice.ToString("f2") %></h2>
<% if (canCombine) { %><a href="ComCart.aspx?OrderID=<%= order.OrderID %>">合并订单</a><% } %>
<% if (havePdt) { %>
<asp:Repeater id="rptOrderItems" runat="server" >
<ItemTemplate>
<a href='product-<%# Eval("ProductID") %>.<%# config.html %>'><%# Eval("ProductName") %></a> <%# Eval("UnitPrice", "{0:f2}") %> x <%# Eval("Quantity") %><br />
</ItemTemplate>
</asp:Repeater>
<% } %>
<asp:Repeater id="rptOrderOpt" runat="server" >
<ItemTemplate>
<%# Eval("OPTime") %> <%# Eval("OPName") %> <%# Eval("OPDesc") %> <%# Eval("OPStatusInfo") %> <%# Eval("OPRemark") %><br />
</ItemTemplate>
</asp:Repeater>
<%= orderStatus %>
<%= payOnline %>
<%= tips %>
<% if (dtSendCoupon != null) { %><table><% foreach (System.Data.DataRow r in dtSendCoupon.Rows) { %><tr><% foreach (object v in r.ItemArray) { %><td><%= v %></td><% } %></tr><% } %></table><% } %>
<uc1:Footer id="Footer1" runat="server" />
</form>
</body>
</html>
