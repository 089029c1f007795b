<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.ShopEval" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="Modules/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="Helper" Src="Modules/Helper.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="Modules/Footer.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title><%= supplierDetail.SupplierName %></title></head>
<body>
<form id="Form1" runat="server">
<uc:Header ID="Header1" runat="server" />
<h1><%= supplierDetail.SupplierName %></h1>
<% if (canEval) { %>
<div class="eval_form">
<asp:TextBox ID="txtTitle" runat="server" />
<asp:TextBox ID="txtContent" runat="server" TextMode="MultiLine" />
<asp:RadioButtonList ID="rblPj1" runat="server" RepeatDirection="Horizontal"><asp:ListItem Value="1">1</asp:ListItem><asp:ListItem Value="2">2</asp:ListItem><asp:ListItem Value="3">3</asp:ListItem><asp:ListItem Value="4">4</asp:ListItem><asp:ListItem Value="5" Selected="True">5</asp:ListItem></asp:RadioButtonList>
<asp:RadioButtonList ID="rblPj2" runat="server" RepeatDirection="Horizontal"><asp:ListItem Value="1">1</asp:ListItem><asp:ListItem Value="2">2</asp:ListItem><asp:ListItem Value="3">3</asp:ListItem><asp:ListItem Value="4">4</asp:ListItem><asp:ListItem Value="5" Selected="True">5</asp:ListItem></asp:RadioButtonList>
<asp:RadioButtonList ID="rblPj3" runat="server" RepeatDirection="Horizontal"><asp:ListItem Value="1">1</asp:ListItem><asp:ListItem Value="2">2</asp:ListItem><asp:ListItem Value="3">3</asp:ListItem><asp:ListItem Value="4">4</asp:ListItem><asp:ListItem Value="5" Selected="True">5</asp:ListItem></asp:RadioButtonList>
<asp:RadioButtonList ID="rblPj4" runat="server" RepeatDirection="Horizontal"><asp:ListItem Value="1">1</asp:ListItem><asp:ListItem Value="2">2</asp:ListItem><asp:ListItem Value="3">3</asp:ListItem><asp:ListItem Value="4">4</asp:ListItem><asp:ListItem Value="5" Selected="True">5</asp:ListItem></asp:RadioButtonList>
<asp:Button ID="btnSubmit" runat="server" Text="Submit" OnClick="btnSubmit_Click" />
</div>
<% } %>
<uc:Helper ID="Helper1" runat="server" />
<uc:Footer ID="Footer1" runat="server" />
</form>
</body>
</html>
