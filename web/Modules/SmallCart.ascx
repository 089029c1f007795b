<%@ Control Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.Modules.SmallCart" %>
<div class="smallcart"><a href="/<%= ShopFolder %>mycart.aspx">购物车</a> <span class="qty"><%= GetTotalQuantity() %></span> 件 <span class="total"><%= GetTotal() %></span> 元</div>
