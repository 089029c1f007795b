<%@ Control Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.Modules.DownCatNav" %>
<% BindDownCatNavTopCategory(); %>
<div class="downcatnav"><asp:Repeater ID="rptTopCategory" runat="server"><ItemTemplate><a href='SoftList.aspx?CatID=<%# Eval("CategoryID") %>'><%# Eval("CategoryName") %></a> </ItemTemplate></asp:Repeater></div>
