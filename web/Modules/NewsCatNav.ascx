<%@ Control Language="C#" AutoEventWireup="false" Inherits="MeltaRo.WebUI.Modules.NewsCatNav" %>
<% BindLeftNewsNav(); %>
<asp:DataList ID="dlLeftNav" runat="server"><ItemTemplate><a href='/<%# MeltaRo.WebUI.WebUIBase.ShopFolder %>NewsCat-<%# Eval("CategoryID") %>.<%# config.html %>'><%# Eval("CategoryName") %></a></ItemTemplate></asp:DataList>
