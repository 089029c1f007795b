<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.WebUI.MemberCenter" %>
<%@ Register TagPrefix="uc1" TagName="Header" Src="Modules/Header.ascx" %>
<%@ Register TagPrefix="uc1" TagName="MemberMenu" Src="Modules/MemberMenu.ascx" %>
<%@ Register TagPrefix="uc1" TagName="Helper" Src="Modules/Helper.ascx" %>
<%@ Register TagPrefix="uc1" TagName="Footer" Src="Modules/Footer.ascx" %>
<html>
<head><title>MemberCenter</title></head>
<body>
<form id="form1" method="post" runat="server">
<uc1:Header id="Header1" runat="server" />
<uc1:MemberMenu id="MemberMenu1" runat="server" />
<uc1:Helper id="Helper1" runat="server" />
<div><%= user.Name %> score <%= user.Score %> advance payment <%= user.AdvancePayment.ToString("f2") %></div>
<% BindOrders(10); %>
<% BindNoReviewPdts(); %>
<asp:DataGrid id="dgOrderList" runat="server"><Columns><asp:HyperLinkColumn DataNavigateUrlField="OrderID" DataNavigateUrlFormatString="OrderDetail.aspx?OrderID={0}" DataTextField="OrderNo" /></Columns></asp:DataGrid>
<asp:DataGrid id="dgPdtNotReview" runat="server" AutoGenerateColumns="False"><Columns><asp:TemplateColumn><ItemTemplate><a href='ProductReview.aspx?ReviewType=1&amp;PID=<%# Eval("ProductID") %>&amp;Action=Add&amp;oid=<%# Eval("OrderID") %>&amp;opid=<%# Eval("OrderProductID") %>'><%# Eval("ProductName") %></a> <%# Eval("OrderNo") %></ItemTemplate></asp:TemplateColumn></Columns></asp:DataGrid>
<%= GetNewMessageCount() %>
<%= GetNotFinishedOrderCount() %>
<%= GetFinishedOrderCount() %>
<%= GetYearBuyTotal(1) %>
<uc1:Footer id="Footer1" runat="server" />
</form>
</body>
</html>
