<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.LoginType" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>开放平台登录管理</title>
</head>
<body>
<form id="Form1" runat="server">
<h2><asp:Label ID="lblAction" runat="server" /></h2>
<p><a href="LoginType.aspx?Action=Manage">开放平台登录列表</a></p>
<% if (Request.QueryString["Action"] == "Manage") { %>
<asp:DataGrid ID="dgPayment" runat="server" AutoGenerateColumns="False" DataKeyField="ShlonID" OnDeleteCommand="dgPayment_DeleteCommand">
  <Columns>
    <asp:BoundColumn DataField="ShlonID" HeaderText="ID" />
    <asp:BoundColumn DataField="ShlonName" HeaderText="名称" />
    <asp:BoundColumn DataField="ShlonText" HeaderText="显示文字" />
    <asp:BoundColumn DataField="ShlonCallback" HeaderText="回调地址" />
    <asp:TemplateColumn HeaderText="操作">
      <ItemTemplate><a href="LoginType.aspx?Action=Modify&amp;ShlonID=<%# DataBinder.Eval(Container.DataItem, "ShlonID") %>">修改</a></ItemTemplate>
    </asp:TemplateColumn>
    <asp:ButtonColumn CommandName="Delete" Text="删除" HeaderText="删除" />
  </Columns>
</asp:DataGrid>
<% } else { %>
<table>
  <tr><td>开放平台名称：</td><td><asp:TextBox ID="txtName" runat="server" MaxLength="255" /></td></tr>
  <tr><td>回调地址：</td><td><asp:TextBox ID="txtUrl" runat="server" MaxLength="255" /></td></tr>
  <tr><td>apiKey：</td><td><asp:TextBox ID="txtapiKey" runat="server" MaxLength="255" /></td></tr>
  <tr><td>apiKeySecret：</td><td><asp:TextBox ID="txtapiKeySecret" runat="server" MaxLength="255" /></td></tr>
  <tr><td>显示文字：</td><td><asp:TextBox ID="txtTitle" runat="server" MaxLength="255" /></td></tr>
  <tr><td></td><td>
    <asp:Button ID="btnSave" runat="server" Text="保存" OnClick="btnSave_Click" />
    <asp:Button ID="btnCancel" runat="server" Text="取消" OnClick="btnCancel_Click" CausesValidation="False" />
  </td></tr>
</table>
<% } %>
</form>
</body>
</html>
