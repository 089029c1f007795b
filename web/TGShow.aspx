<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.TGShow" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="Modules/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="Helper" Src="Modules/Helper.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="Modules/Footer.ascx" %>
<script runat="server">
// The group-buy product's field (first row of dtTGPdt), or "" where the row or column is missing.
string TG(string col) { return dtTGPdt != null && dtTGPdt.Rows.Count > 0 && dtTGPdt.Columns.Contains(col) ? dtTGPdt.Rows[0][col].ToString() : ""; }
</script>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title><%= TG("ProductName") %></title></head>
<body>
<form id="Form1" runat="server">
<uc:Header ID="Header1" runat="server" />
<h1><%= TG("ProductName") %></h1>
<div class="info" data-rid="<%= TG("RuleID") %>" data-pid="<%= TG("ProductID") %>" data-gid="<%= TG("GoodsID") %>"><%= TG("MarketPrice") %> <%= TG("PmtPrice") %> <%= TG("BeginTime") %> - <%= TG("EndTime") %></div>
<div class="desc"><%= TG("Description") %></div>
<asp:TextBox ID="txtQuantity" runat="server" Text="1" />
<asp:TextBox ID="txtRName" runat="server" />
<asp:TextBox ID="txtRAddress" runat="server" />
<asp:TextBox ID="txtRPostalcode" runat="server" />
<asp:TextBox ID="txtRPhone" runat="server" />
<asp:TextBox ID="txtRMobile" runat="server" />
<%= BindRecord() %>
<asp:DataGrid ID="dgList" runat="server" AutoGenerateColumns="true" />
<asp:Repeater ID="rptPdts1" runat="server"><ItemTemplate><a href='/<%# ShopFolder %>tgproduct-<%# Eval("ProductID") %>.<%# config.html %>'><%# Eval("ProductName") %></a><br /></ItemTemplate></asp:Repeater>
<asp:Repeater ID="rptPdts2" runat="server"><ItemTemplate><a href='/<%# ShopFolder %>tgproduct-<%# Eval("ProductID") %>.<%# config.html %>'><%# Eval("ProductName") %></a><br /></ItemTemplate></asp:Repeater>
<asp:Repeater ID="rptPdts3" runat="server"><ItemTemplate><a href='/<%# ShopFolder %>tgproduct-<%# Eval("ProductID") %>.<%# config.html %>'><%# Eval("ProductName") %></a><br /></ItemTemplate></asp:Repeater>
<uc:Helper ID="Helper1" runat="server" />
<uc:Footer ID="Footer1" runat="server" />
</form>
</body>
</html>
