<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.OrderReview" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>订单评价</title>
</head>
<body>
<form id="Form1" runat="server">
<h2><asp:Label ID="lbTitle" runat="server" Text="订单评价" /></h2>
<asp:DataGrid ID="dgReviews" runat="server" AutoGenerateColumns="False" DataKeyField="OrderReviewID" AllowPaging="True" PageSize="20">
  <Columns>
    <asp:BoundColumn DataField="OrderReviewID" HeaderText="ID" ReadOnly="True" />
    <asp:TemplateColumn HeaderText="订单号">
      <ItemTemplate><%# GetOrderNo(Eval("OrderID").ToString()) %></ItemTemplate>
    </asp:TemplateColumn>
    <asp:TemplateColumn HeaderText="内容">
      <ItemTemplate><%# Eval("Body") %></ItemTemplate>
      <EditItemTemplate><asp:TextBox ID="txtBody" runat="server" TextMode="MultiLine" Text='<%# Eval("Body") %>' /></EditItemTemplate>
    </asp:TemplateColumn>
    <asp:TemplateColumn HeaderText="回复">
      <ItemTemplate><%# Eval("Reply") %></ItemTemplate>
      <EditItemTemplate><asp:TextBox ID="txtReply" runat="server" TextMode="MultiLine" Text='<%# Eval("Reply") %>' /></EditItemTemplate>
    </asp:TemplateColumn>
    <asp:BoundColumn DataField="AddTime" HeaderText="时间" ReadOnly="True" />
    <asp:EditCommandColumn EditText="回复" UpdateText="保存" CancelText="取消" />
    <asp:ButtonColumn CommandName="Delete" Text="删除" />
  </Columns>
</asp:DataGrid>
</form>
</body>
</html>
