<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.Promotion" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="Modules/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="Modules/Footer.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title><%= rule.RuleName %></title></head>
<body>
<form id="form1" runat="server">
<uc:Header ID="Header1" runat="server" />
<h1><%= rule.RuleName %></h1>
<div class="rule_ad"><%= rule.RuleAD %></div>
<div class="rule_time"><%= rule.BeginTime %> - <%= rule.EndTime %></div>
<div class="rule_remark"><%= rule.Remark %></div>
<asp:Repeater ID="rptPdt" runat="server"><ItemTemplate><a href='/<%# ShopFolder %>product-<%# Eval("ProductID") %>.<%# config.html %>'><%# Eval("ProductName") %></a> <del><%# Eval("MemberPrice") %></del> <b class="pmtprice"><%# Eval("PmtPrice") %></b><br /></ItemTemplate></asp:Repeater>
<asp:Panel ID="plPage" runat="server"><asp:Label ID="lbPage" runat="server" /></asp:Panel>
<asp:Panel ID="plNoProduct" runat="server" Visible="false">-</asp:Panel>
<uc:Footer ID="Footer1" runat="server" />
</form>
</body>
</html>
