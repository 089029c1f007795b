<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.CatalogueVersion" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>目录版本</title>
</head>
<body>
<form id="Form1" runat="server">
<h2><asp:Label ID="lbTitle" runat="server" /></h2>
<p><a href="Catalogue.aspx">索取列表</a> | <a href="CatalogueVersion.aspx?action=Manage">版本列表</a> | <a href="CatalogueVersion.aspx?action=Add">添加版本</a></p>
<% if (Request.QueryString["action"] != "Manage") { %>
<table>
  <tr><td>版本名称：</td><td><asp:TextBox ID="txtName" runat="server" /></td></tr>
  <tr><td>说明：</td><td><asp:TextBox ID="txtDescription" runat="server" TextMode="MultiLine" /></td></tr>
  <tr><td></td><td><asp:Button ID="btnSave" runat="server" Text="保存" OnClick="btnSave_Click" /> <asp:Button ID="btnCancel" runat="server" Text="取消" OnClick="btnCancel_Click" /></td></tr>
</table>
<% } %>
<asp:DataGrid ID="dgList" runat="server" AutoGenerateColumns="False" DataKeyField="CatalogueVersionID">
  <Columns>
    <asp:BoundColumn DataField="CatalogueVersionID" HeaderText="ID" />
    <asp:BoundColumn DataField="VersionName" HeaderText="版本名称" />
    <asp:BoundColumn DataField="Remark" HeaderText="说明" />
    <asp:TemplateColumn HeaderText="操作"><ItemTemplate><a href="CatalogueVersion.aspx?action=Modify&amp;VersionID=<%# Eval("CatalogueVersionID") %>">修改</a></ItemTemplate></asp:TemplateColumn>
    <asp:ButtonColumn CommandName="Delete" Text="删除" />
  </Columns>
</asp:DataGrid>
</form>
</body>
</html>
