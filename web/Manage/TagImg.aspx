<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.TagImg" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>标签图片</title>
</head>
<body>
<form id="Form1" runat="server">
<h2>标签图片</h2>
<p><a href="TagImg.aspx?Action=Manage">标签图片列表</a> | <a href="TagImg.aspx?Action=Add">添加标签图片</a></p>
<% if (Request.QueryString["Action"] == "Manage") { %>
<asp:DataGrid ID="dgTagImg" runat="server" AutoGenerateColumns="False" DataKeyField="TagImgID" AllowPaging="True" PageSize="20">
  <Columns>
    <asp:BoundColumn DataField="TagImgID" HeaderText="ID" />
    <asp:TemplateColumn HeaderText="标签">
      <ItemTemplate><%# GetTagName(Eval("TagID").ToString()) %></ItemTemplate>
    </asp:TemplateColumn>
    <asp:BoundColumn DataField="Img" HeaderText="图片" />
    <asp:TemplateColumn HeaderText="调用代码">
      <ItemTemplate><%# Server.HtmlEncode(GetCallCode(Eval("TagImgID").ToString())) %></ItemTemplate>
    </asp:TemplateColumn>
    <asp:TemplateColumn HeaderText="操作">
      <ItemTemplate><a href="TagImg.aspx?TagImgID=<%# Eval("TagImgID") %>">修改</a></ItemTemplate>
    </asp:TemplateColumn>
    <asp:ButtonColumn CommandName="Delete" Text="删除" />
  </Columns>
</asp:DataGrid>
<% } else { %>
<table>
  <tr><td>标签：</td><td><asp:DropDownList ID="ddlTagID" runat="server"><asp:ListItem Value="1">特价商品</asp:ListItem><asp:ListItem Value="2">热卖商品</asp:ListItem><asp:ListItem Value="3">推荐商品</asp:ListItem><asp:ListItem Value="4">清仓商品</asp:ListItem><asp:ListItem Value="5">限时抢购</asp:ListItem><asp:ListItem Value="6">拍卖商品</asp:ListItem><asp:ListItem Value="7">团购商品</asp:ListItem></asp:DropDownList></td></tr>
  <tr><td>图片：</td><td><input type="file" id="File1" runat="server" /></td></tr>
  <tr><td></td><td><asp:Button ID="btnSave" runat="server" Text="保存" OnClick="btnSave_Click" />
    <asp:Button ID="btnCancel" runat="server" Text="取消" OnClick="btnCancel_Click" CausesValidation="False" /></td></tr>
</table>
<% } %>
</form>
</body>
</html>
