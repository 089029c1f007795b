<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.BuyRecord" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="Modules/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="Modules/Footer.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title><%= product.ProductName %></title></head>
<body>
<form id="Form1" runat="server">
<uc:Header ID="Header1" runat="server" />
<div class="position"><%= GetCurrentPosition() %></div>
<% BindList(20); %>
<asp:DataGrid ID="dgList" runat="server" AutoGenerateColumns="false">
<Columns>
<asp:TemplateColumn HeaderText="Buyer"><ItemTemplate><%# Eval("MemberName") %></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Phone"><ItemTemplate><%# CutPhone(Eval("Phone").ToString(), 4) %></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Quantity"><ItemTemplate><%# Eval("Quantity") %></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="Time"><ItemTemplate><%# Eval("BuyTime") %></ItemTemplate></asp:TemplateColumn>
</Columns>
</asp:DataGrid>
<asp:Panel ID="plPage" runat="server"><asp:Label ID="lbPage" runat="server" /> <asp:Label ID="lblTotalPage" runat="server" /> <asp:Label ID="lblPagerInfo" runat="server" /></asp:Panel>
<asp:Panel ID="plNoProduct" runat="server" Visible="false">-</asp:Panel>
<uc:Footer ID="Footer1" runat="server" />
</form>
</body>
</html>
