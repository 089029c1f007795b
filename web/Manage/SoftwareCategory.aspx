<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.SoftwareCategory" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>软件分类</title>
</head>
<body>
<form id="Form1" runat="server">
<h2>软件分类</h2>
<p><a href="SoftwareCategory.aspx?Action=Manage">分类列表</a> | <a href="SoftwareCategory.aspx?Action=Add">添加分类</a></p>
<% if ((Request.QueryString["Action"] ?? "").ToLower() == "manage") { %>
<p><asp:Button ID="btnDeleteUp" runat="server" Text="删除所选" OnClick="btnDeleteUp_Click" />
<asp:Button ID="btnModifyUp" runat="server" Text="保存修改" OnClick="btnModifyUp_Click" /></p>
<% } %>
<asp:DataGrid ID="dgCategoryList" runat="server" AutoGenerateColumns="False" DataKeyField="CategoryID" OnPreRender="dgCategoryList_PreRender">
  <Columns>
    <asp:TemplateColumn>
      <HeaderTemplate><asp:CheckBox ID="chkAll" runat="server" /></HeaderTemplate>
      <ItemTemplate><asp:CheckBox ID="chkItem" runat="server" /></ItemTemplate>
    </asp:TemplateColumn>
    <asp:BoundColumn DataField="CategoryID" HeaderText="ID" />
    <asp:TemplateColumn HeaderText="分类名称">
      <ItemTemplate><asp:TextBox ID="categoryName" runat="server" Text='<%# DataBinder.Eval(Container.DataItem, "CategoryName") %>' /></ItemTemplate>
    </asp:TemplateColumn>
    <asp:TemplateColumn HeaderText="排序">
      <ItemTemplate><asp:TextBox ID="txtSort" runat="server" Width="40" Text='<%# DataBinder.Eval(Container.DataItem, "Sort") %>' /></ItemTemplate>
    </asp:TemplateColumn>
    <asp:TemplateColumn HeaderText="启用">
      <ItemTemplate><asp:CheckBox ID="isActive" runat="server" Checked='<%# (bool)DataBinder.Eval(Container.DataItem, "IsActive") %>' /></ItemTemplate>
    </asp:TemplateColumn>
    <asp:BoundColumn DataField="SoftwareNum" HeaderText="软件数" />
    <asp:TemplateColumn HeaderText="修改">
      <ItemTemplate><a href="SoftwareCategory.aspx?Action=Modify&amp;CategoryID=<%# DataBinder.Eval(Container.DataItem, "CategoryID") %>">修改</a></ItemTemplate>
    </asp:TemplateColumn>
  </Columns>
</asp:DataGrid>
<% if ((Request.QueryString["Action"] ?? "").ToLower() == "manage") { %>
<p><asp:Button ID="btnDeleteDn" runat="server" Text="删除所选" OnClick="btnDeleteDn_Click" />
<asp:Button ID="btnModifyDn" runat="server" Text="保存修改" OnClick="btnModifyDn_Click" /></p>
<% } else { %>
<table>
  <tr><td>上级分类：</td><td><asp:DropDownList ID="ddlSoftCategories" runat="server" /></td></tr>
  <tr><td>分类名称：</td><td><asp:TextBox ID="txtCategoryName" runat="server" /></td></tr>
  <tr><td>说明：</td><td><asp:TextBox ID="txtCategoryDesc" runat="server" TextMode="MultiLine" /></td></tr>
  <tr><td>启用：</td><td><asp:CheckBox ID="cbxActive" runat="server" Checked="True" /></td></tr>
  <tr><td></td><td>
    <asp:Button ID="btnSave" runat="server" Text="保存" OnClick="btnSave_Click" />
    <asp:Button ID="btnBack" runat="server" Text="返回" OnClick="btnBack_Click" CausesValidation="False" />
  </td></tr>
</table>
<% } %>
</form>
</body>
</html>
