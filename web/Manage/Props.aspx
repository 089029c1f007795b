<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.Props" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>商品属性</title>
</head>
<body>
<form id="form1" runat="server">
<h2>商品属性</h2>
<p><a href="PropAdd.aspx">添加属性</a></p>
<asp:DataGrid ID="dgProp" runat="server" AutoGenerateColumns="False" DataKeyField="pid"
  OnEditCommand="dgProp_EditCommand" OnDeleteCommand="dgProp_DeleteCommand" OnUpdateCommand="dgProp_UpdateCommand" OnCancelCommand="dgProp_CancelCommand">
  <Columns>
    <asp:BoundColumn DataField="pid" HeaderText="ID" ReadOnly="True" />
    <asp:TemplateColumn HeaderText="属性名">
      <ItemTemplate><%# Eval("pname") %></ItemTemplate>
      <EditItemTemplate><asp:TextBox ID="pname" runat="server" Text='<%# Eval("pname") %>' /></EditItemTemplate>
    </asp:TemplateColumn>
    <asp:TemplateColumn HeaderText="别名">
      <ItemTemplate><%# Eval("alias") %></ItemTemplate>
      <EditItemTemplate><asp:TextBox ID="alias" runat="server" Text='<%# Eval("alias") %>' /></EditItemTemplate>
    </asp:TemplateColumn>
    <asp:TemplateColumn HeaderText="备注">
      <ItemTemplate><%# Eval("remark") %></ItemTemplate>
      <EditItemTemplate><asp:TextBox ID="remark" runat="server" Text='<%# Eval("remark") %>' /></EditItemTemplate>
    </asp:TemplateColumn>
    <asp:TemplateColumn HeaderText="属性值">
      <ItemTemplate><a href="PropValue.aspx?pid=<%# Eval("pid") %>">属性值</a></ItemTemplate>
    </asp:TemplateColumn>
    <asp:EditCommandColumn EditText="编辑" UpdateText="保存" CancelText="取消" />
    <asp:ButtonColumn CommandName="Delete" Text="删除" />
  </Columns>
</asp:DataGrid>
</form>
</body>
</html>
