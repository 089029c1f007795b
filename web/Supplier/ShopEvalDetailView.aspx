<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Supplier.ShopEvalDetailView" %>
<%@ Register TagPrefix="uc" TagName="Header" Src="Modules/Header.ascx" %>
<%@ Register TagPrefix="uc" TagName="SupplierMenu" Src="Modules/SupplierMenu.ascx" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title></title></head>
<body>
<uc:Header ID="Header1" runat="server" />
<uc:SupplierMenu ID="SupplierMenu1" runat="server" />
<form id="Form1" runat="server">
<asp:Button ID="btnBack" runat="server" Text="返回" OnClick="btnBack_Click" />
<asp:Button ID="btnBack2" runat="server" Text="返回" />
<asp:Button ID="btnSubmit" runat="server" Text="提交" OnClick="btnSubmit_Click" />
<% if (shopEvalDetail.ShopEvalID > 0) { %>
<table>
<tr><td>订单号</td><td><%= shopEvalDetail.OrderNo %></td></tr>
<tr><td>会员</td><td><%= HttpUtility.HtmlEncode(shopEvalDetail.MemberName) %> <%= shopEvalDetail.AddTime %></td></tr>
<tr><td>评分</td><td><%= GetRating((int)Math.Round(shopEvalDetail.PingFen)) %> <%= shopEvalDetail.PingFen %></td></tr>
<tr><td>标题</td><td><%= HttpUtility.HtmlEncode(shopEvalDetail.Title) %></td></tr>
<tr><td>内容</td><td><%= HttpUtility.HtmlEncode(shopEvalDetail.Body) %></td></tr>
</table>
<% if (!IsCanReply(shopEvalDetail.AddTime)) { %><p>评价超过一个月，不能回复</p><% } %>
<% } %>
<br />回复: <asp:TextBox ID="txtReply" runat="server" />
<asp:Repeater ID="rptEvalReply" runat="server">
  <HeaderTemplate><h3>回复</h3></HeaderTemplate>
  <ItemTemplate><%# Eval("UserName") %> <%# Eval("ReplyTime") %>: <%# Eval("Body") %><br /></ItemTemplate>
</asp:Repeater>
<asp:Button ID="btnReset" runat="server" Text="重置" OnClick="btnReset_Click" />
</form>
</body>
</html>
