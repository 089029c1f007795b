<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.Activity" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="Modules/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="Helper" Src="Modules/Helper.ascx" %>
<%@ Register TagPrefix="uc" TagName="Activity" Src="Modules/Activity.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="Modules/Footer.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title></title></head>
<body>
<form id="form1" runat="server">
<uc:Header ID="Header1" runat="server" />
<% if (dtDetail != null && dtDetail.Rows.Count > 0) { %>
<h1><%= dtDetail.Rows[0]["Title"] %></h1>
<div class="ad"><%= dtDetail.Rows[0]["AD"] %></div>
<div class="desc"><%= dtDetail.Rows[0]["Description"] %></div>
<% } %>
<% if (dtCat != null) { foreach (System.Data.DataRow cat in dtCat.Rows) { %>
<h2><%= cat["CatName"] %></h2>
<ul>
<% if (dtPdt != null) { foreach (System.Data.DataRow pdt in dtPdt.Rows) { if (dtPdt.Columns.Contains("ActCatID") && pdt["ActCatID"].ToString() != cat["ActCatID"].ToString()) continue; %>
<li><a href="/<%= ShopFolder %>product-<%= pdt["ProductID"] %>.<%= config.html %>"><%= pdt["ProductName"] %></a> <%= pdt["MemberPrice"] %></li>
<% } } %>
</ul>
<% } } %>
<uc:Helper ID="Helper1" runat="server" />
<uc:Activity ID="Activity1" runat="server" />
<uc:Footer ID="Footer1" runat="server" />
</form>
</body>
</html>
