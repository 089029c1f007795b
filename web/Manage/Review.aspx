<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.Review" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>评论</title>
</head>
<body>
<form id="Form1" runat="server">
<h2><asp:Label ID="lbTitle" runat="server" Text="评论管理" /></h2>
<asp:DataGrid ID="dgReviews" runat="server" AutoGenerateColumns="False" DataKeyField="ReviewID" AllowPaging="True" PageSize="20">
<Columns>
<asp:TemplateColumn><ItemTemplate><asp:CheckBox ID="deleteCheckbox" runat="server" /></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="商品"><ItemTemplate><%# Server.HtmlEncode(GetProductName(Eval("ProductID").ToString())) %></ItemTemplate></asp:TemplateColumn>
<asp:TemplateColumn HeaderText="内容">
<ItemTemplate><%# Server.HtmlEncode(GetMemberName(Eval("MemberID").ToString())) %> <%# Server.HtmlEncode(Eval("UserName").ToString()) %>：<%# Server.HtmlEncode(Eval("Body").ToString()) %><%# GetScore(Eval("Score").ToString()) %><br />回复：<%# Server.HtmlEncode(Eval("Reply").ToString()) %></ItemTemplate>
<EditItemTemplate>内容：<asp:TextBox ID="txtBody" runat="server" TextMode="MultiLine" Text='<%# Eval("Body") %>' /><br />回复：<asp:TextBox ID="txtReply" runat="server" TextMode="MultiLine" Text='<%# Eval("Reply") %>' /><br /><asp:CheckBox ID="cbxActive" runat="server" Text="审核通过" /> <asp:CheckBox ID="cbxSendEmail" runat="server" Text="发送邮件" /></EditItemTemplate>
</asp:TemplateColumn>
<asp:TemplateColumn HeaderText="状态"><ItemTemplate><%# Eval("Status").ToString() == "1" ? "已审核" : "未审核" %></ItemTemplate></asp:TemplateColumn>
<asp:BoundColumn DataField="AddTime" HeaderText="时间" ReadOnly="True" />
<asp:EditCommandColumn EditText="编辑" UpdateText="更新" CancelText="取消" />
<asp:ButtonColumn CommandName="Delete" Text="删除" />
</Columns>
</asp:DataGrid>
<asp:Button ID="btnDelete" runat="server" Text="删除所选" OnClick="btnDelete_Click" />
</form>
</body>
</html>
