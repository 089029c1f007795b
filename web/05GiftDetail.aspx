<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.GiftDetails" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="Modules/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="Helper" Src="Modules/Helper.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="Modules/Footer.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title><%= gift.GiftName %></title></head>
<body>
<form id="form1" runat="server">
<uc:Header ID="Header1" runat="server" />
<div class="position"><%= position %></div>
<ul class="thumbnail"><%= BindRelatedImgs() %></ul>
<h1><%= gift.GiftName %></h1>
<div class="info"><%= gift.ProductNo %> <%= gift.Score %> <%= gift.Storage %> <%= gift.AlreadyExchaged %> <%= gift.LimitedNumber %></div>
<a href="/<%= ShopFolder %>GiftInfo.aspx?gid=<%= gift.GiftID %>">+</a>
<asp:Literal ID="ltrAD" runat="server" />
<div class="desc"><%= gift.Description %></div>
<div class="spec"><%= gift.Spec %></div>
<div class="packing"><%= gift.PackingList %></div>
<div class="service"><%= gift.AfterService %></div>
<% BindAlreadyExchaged(); %>
<asp:Repeater ID="rptGifts" runat="server"><ItemTemplate><a href='/<%# ShopFolder %>GiftDetails-<%# Eval("GiftID") %>.<%# config.html %>'><%# Eval("GiftName") %></a><br /></ItemTemplate></asp:Repeater>
<uc:Helper ID="Helper1" runat="server" />
<uc:Footer ID="Footer1" runat="server" />
</form>
</body>
</html>
