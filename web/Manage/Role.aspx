<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.Role" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>角色管理</title>
</head>
<body>
<form id="Form1" runat="server">
<h2><asp:Label ID="lblAction" runat="server" /></h2>
<p><a href="Role.aspx?Action=Manage">角色列表</a> | <a href="Role.aspx?Action=Add">添加角色</a> | <a href="Manager.aspx?Action=Manage">管理员管理</a></p>
<% if (Request.QueryString["Action"] == "Manage") { %>
<asp:DataGrid ID="dgRole" runat="server" AutoGenerateColumns="False" DataKeyField="RoleID" OnDeleteCommand="dgRole_DeleteCommand">
  <Columns>
    <asp:BoundColumn DataField="RoleID" HeaderText="ID" />
    <asp:BoundColumn DataField="RoleName" HeaderText="角色名称" />
    <asp:BoundColumn DataField="Remark" HeaderText="备注" />
    <asp:TemplateColumn HeaderText="状态">
      <ItemTemplate><%# DataBinder.Eval(Container.DataItem, "Status").ToString() == "1" ? "启用" : "停用" %></ItemTemplate>
    </asp:TemplateColumn>
    <asp:TemplateColumn HeaderText="操作">
      <ItemTemplate><a href="Role.aspx?Action=Modify&amp;roleid=<%# DataBinder.Eval(Container.DataItem, "RoleID") %>">修改</a>
        <a href="RolePermission.aspx?roleid=<%# DataBinder.Eval(Container.DataItem, "RoleID") %>">权限设置</a></ItemTemplate>
    </asp:TemplateColumn>
    <asp:ButtonColumn CommandName="Delete" Text="删除" HeaderText="删除" />
  </Columns>
</asp:DataGrid>
<% } else { %>
<table>
  <tr><td>角色名称：</td><td><asp:TextBox ID="txtRoleName" runat="server" MaxLength="50" /></td></tr>
  <tr><td>备注：</td><td><asp:TextBox ID="txtRemark" runat="server" TextMode="MultiLine" /></td></tr>
  <tr><td>状态：</td><td><asp:DropDownList ID="ddlStatus" runat="server">
      <asp:ListItem Value="1">启用</asp:ListItem>
      <asp:ListItem Value="0">停用</asp:ListItem>
    </asp:DropDownList></td></tr>
  <tr><td></td><td>
    <asp:Button ID="btnSave" runat="server" Text="保存" OnClick="btnSave_Click" />
    <asp:Button ID="btnCancel" runat="server" Text="取消" OnClick="btnCancel_Click" CausesValidation="False" />
  </td></tr>
</table>
<% } %>
</form>
</body>
</html>
