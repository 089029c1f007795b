<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Supplier.BankInfo" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="Modules/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="SupplierMenu" Src="Modules/SupplierMenu.ascx" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title></title></head>
<body>
<uc:Header ID="Header1" runat="server" />
<uc:SupplierMenu ID="SupplierMenu1" runat="server" />
<h3>银行信息</h3>
<% if (supplier != null) { %>
<table>
<tr><td>开户银行</td><td><%= HttpUtility.HtmlEncode(supplier.BankName) %></td></tr>
<tr><td>账户名</td><td><%= HttpUtility.HtmlEncode(supplier.BankAccount) %></td></tr>
<tr><td>银行账号</td><td><%= HttpUtility.HtmlEncode(supplier.BankNo) %></td></tr>
<tr><td>开户行地址</td><td><%= HttpUtility.HtmlEncode(supplier.BankAddress) %></td></tr>
</table>
<% } %>
</body>
</html>
