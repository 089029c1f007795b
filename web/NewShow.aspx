<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.NewShow" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="Modules/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="Helper" Src="Modules/Helper.ascx" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="Modules/Footer.ascx" %>
<!DOCTYPE html>
<html>
<head runat="server"><meta charset="utf-8" /><title><%= newProduct.ProductName %></title></head>
<body>
<form id="form1" runat="server">
<uc:Header ID="Header1" runat="server" />
<h1><%= newProduct.ProductName %></h1>
<div class="info"><%= newProduct.ProductNo %> <%= newProduct.LowPrice %> <%= newProduct.Range %> <%= GetTopBidPrice() %> <%= newProduct.DateFrom %> - <%= newProduct.DateTo %> <%= GetRemainingTime(newProduct.DateTo.ToString()) %></div>
<div class="groups"><%= BindMemberGroup(newProduct.MemberGroup) %></div>
<% if (state == 1) { %><a href="/<%= ShopFolder %>ChuJia.aspx?PID=<%= newProduct.NewProductID %>">+</a><% } %>
<div class="desc"><%= newProduct.Description %></div>
<%= BindRecord() %>
<asp:DataGrid ID="dgList" runat="server" AutoGenerateColumns="false">
<Columns>
<asp:BoundColumn DataField="MemberName" HeaderText="Member" />
<asp:BoundColumn DataField="BidPrice" HeaderText="Price" />
<asp:BoundColumn DataField="Times" HeaderText="Time" />
</Columns>
</asp:DataGrid>
<div class="review_form">
<asp:TextBox ID="txtTitle" runat="server" />
<asp:TextBox ID="txtContent" runat="server" TextMode="MultiLine" />
<asp:RadioButtonList ID="rblScore" runat="server" RepeatDirection="Horizontal">
<asp:ListItem Value="1">1</asp:ListItem><asp:ListItem Value="2">2</asp:ListItem><asp:ListItem Value="3">3</asp:ListItem><asp:ListItem Value="4">4</asp:ListItem><asp:ListItem Value="5" Selected="True">5</asp:ListItem>
</asp:RadioButtonList>
<asp:Button ID="btnSubmit" runat="server" Text="Submit" />
</div>
<uc:Helper ID="Helper1" runat="server" />
<uc:Footer ID="Footer1" runat="server" />
</form>
</body>
</html>
