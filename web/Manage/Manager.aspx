<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.Manager" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>管理员管理</title>
</head>
<body>
<form id="Form1" runat="server">
<h2><asp:Label ID="lblAction" runat="server" /></h2>
<p><a href="Manager.aspx?Action=Manage">管理员列表</a> | <a href="Manager.aspx?Action=Add">添加管理员</a> | <a href="Role.aspx?Action=Manage">角色管理</a></p>
<% if (Request.QueryString["Action"] == "Manage") { %>
<asp:DataGrid ID="dgAdmin" runat="server" AutoGenerateColumns="False" DataKeyField="AdminID">
  <Columns>
    <asp:BoundColumn DataField="AdminID" HeaderText="ID" />
    <asp:BoundColumn DataField="AdminName" HeaderText="帐号" />
    <asp:BoundColumn DataField="RealName" HeaderText="姓名" />
    <asp:BoundColumn DataField="RoleName" HeaderText="角色" />
    <asp:TemplateColumn HeaderText="状态">
      <ItemTemplate><%# DataBinder.Eval(Container.DataItem, "Status").ToString() == "1" ? "正常" : "禁用" %></ItemTemplate>
    </asp:TemplateColumn>
    <asp:TemplateColumn HeaderText="修改">
      <ItemTemplate><a href="Manager.aspx?Action=Modify&amp;aid=<%# DataBinder.Eval(Container.DataItem, "AdminID") %>">修改</a></ItemTemplate>
    </asp:TemplateColumn>
    <asp:ButtonColumn CommandName="Delete" Text="删除" HeaderText="删除" />
  </Columns>
</asp:DataGrid>
<% } else { %>
<table>
  <tr><td>帐号：</td><td><asp:TextBox ID="txtAccount" runat="server" MaxLength="20" /></td></tr>
  <tr><td>姓名：</td><td><asp:TextBox ID="txtRealName" runat="server" MaxLength="20" /></td></tr>
  <tr><td>密码：</td><td><asp:TextBox ID="txtPassword" runat="server" TextMode="Password" MaxLength="32" /></td></tr>
  <tr><td>角色：</td><td><asp:DropDownList ID="ddlRole" runat="server" /></td></tr>
  <tr><td>状态：</td><td><asp:DropDownList ID="ddlStatus" runat="server">
      <asp:ListItem Value="1">正常</asp:ListItem>
      <asp:ListItem Value="0">禁用</asp:ListItem>
    </asp:DropDownList></td></tr>
  <tr><td></td><td>
    <input type="hidden" id="hdFlag" runat="server" />
    <asp:Button ID="btnSave" runat="server" Text="保存" OnClick="btnSave_Click" />
    <asp:Button ID="btnCancel" runat="server" Text="取消" OnClick="btnCancel_Click" CausesValidation="False" />
  </td></tr>
</table>
<% } %>
</form>
</body>
</html>
