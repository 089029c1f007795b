<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.LimitTime" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="Modules/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="BuyLimited" Src="Modules/BuyLimited.ascx" %>
<%@ Register TagPrefix="uc" TagName="LeftNavBuyLimit" Src="Modules/LeftNavBuyLimit.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="Modules/Footer.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title></title></head>
<body>
<form id="form1" runat="server">
<uc:Header ID="Header1" runat="server" />
<% if (dtRule != null && dtRule.Rows.Count > 0 && dtRule.Columns.Contains("RuleName")) { %><h1><%= dtRule.Rows[0]["RuleName"] %></h1><% } %>
<ul>
<% if (dtPdt != null) { foreach (System.Data.DataRow pdt in dtPdt.Rows) { %>
<li><a href="/<%= ShopFolder %>product-<%= pdt["ProductID"] %>.<%= config.html %>"><%= pdt["ProductName"] %></a> <del><%= pdt["MemberPrice"] %></del> <b class="pmtprice"><%= pdt["PmtPrice"] %></b></li>
<% } } %>
</ul>
<uc:LeftNavBuyLimit ID="LeftNavBuyLimit1" runat="server" />
<uc:BuyLimited ID="BuyLimited1" runat="server" />
<uc:Footer ID="Footer1" runat="server" />
</form>
</body>
</html>
