<%@ Control Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.Modules.MemberMenu" %>
<div>
<%= user.Name %>
<a href="MemberCenter.aspx">MemberCenter</a>
<a href="MyInfo.aspx">MyInfo</a>
<a href="ChangePW.aspx">ChangePW</a>
<a href="MyAddresses.aspx">MyAddresses</a>
<a href="MyBuy.aspx">MyBuy</a>
<a href="MyFavorite.aspx">MyFavorite</a>
<a href="MyFavCat.aspx?Action=Manage">MyFavCat</a>
<a href="MyCouponsFavourites.aspx">MyCouponsFavourites</a>
<a href="MyGifts.aspx">MyGifts</a>
<a href="MyAdvancePayment.aspx">MyAdvancePayment</a>
<a href="MyFinanceLog.aspx">MyFinanceLog</a>
<a href="MyComplaint.aspx">MyComplaint</a>
<a href="MyRefund.aspx">MyRefund</a>
<a href="MyRepaire.aspx">MyRepaire</a>
<a href="MyStockReg.aspx">MyStockReg</a>
<a href="MySubscriptions.aspx">MySubscriptions</a>
<a href="MyAsk.aspx">MyAsk</a>
<a href="MyMessage.aspx?SearchType=1&amp;Status=3">MyMessage</a>
<a href="MsgSend.aspx">MsgSend</a>
<a href="CardReg.aspx">CardReg</a>
<% if (IsAgent()) { %>
<a href="MyAgent.aspx">MyAgent</a>
<a href="MyMember.aspx">MyMember</a>
<a href="MyFinance.aspx">MyFinance</a>
<% } %>
<a href="Logout.aspx">Logout</a>
</div>
