<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.Category" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="Modules/Footer.ascx" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="Modules/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="Helper" Src="Modules/Helper.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title></title></head>
<body>
<form id="form1" runat="server">
<uc:Header ID="Header1" runat="server" />
<uc:Helper ID="Helper1" runat="server" />
<uc:Footer ID="Footer1" runat="server" />
<% BindTopCategory(); %>
<asp:Repeater ID="rptTopList" runat="server"><ItemTemplate><dl><dt><a href='/<%# ShopFolder %>Category-<%# Eval("CategoryID") %>.<%# config.html %>'><%# Eval("Name") %></a></dt>
<asp:Repeater ID="rptSubList" runat="server" DataSource='<%# GetSubCategory((int)Eval("CategoryID")) %>'><ItemTemplate><dd><a href='/<%# ShopFolder %>Category-<%# Eval("CategoryID") %>.<%# config.html %>'><%# Eval("Name") %></a></dd></ItemTemplate></asp:Repeater></dl></ItemTemplate></asp:Repeater>
</form>
</body>
</html>
