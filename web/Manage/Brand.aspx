<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.Brand" %>
<%@ Register TagPrefix="FTB" Namespace="FreeTextBoxControls" Assembly="FreeTextBoxControls" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>Brand</title>
</head>
<body>
<form id="Form1" runat="server">
<p><a href="Brand.aspx?action=Manage">品牌列表</a> | <a href="Brand.aspx?action=Add">添加品牌</a></p>
<table>
  <tr><td>lbTitle</td><td><asp:Label ID="lbTitle" runat="server" /></td></tr>
  <tr><td>txtName</td><td><asp:TextBox ID="txtName" runat="server" /></td></tr>
  <tr><td>lbxCategories</td><td><asp:ListBox ID="lbxCategories" runat="server" SelectionMode="Multiple" Rows="10" /></td></tr>
  <tr><td>fileLogo</td><td><input type="file" id="fileLogo" runat="server" /></td></tr>
  <tr><td>txtDescription</td><td><asp:TextBox ID="txtDescription" runat="server" TextMode="MultiLine" /></td></tr>
  <tr><td>ftbAfterService</td><td><FTB:FreeTextBox ID="ftbAfterService" runat="server" /></td></tr>
  <tr><td>ftbAD</td><td><FTB:FreeTextBox ID="ftbAD" runat="server" /></td></tr>
  <tr><td>btnSave</td><td><asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" /></td></tr>
  <tr><td>btnCancel</td><td><asp:Button ID="btnCancel" runat="server" Text="btnCancel" OnClick="btnCancel_Click" CausesValidation="False" /></td></tr>
  <tr><td>dgList</td><td><asp:DataGrid ID="dgList" runat="server" AutoGenerateColumns="False" DataKeyField="BrandID">
  <Columns>
    <asp:BoundColumn DataField="BrandID" HeaderText="ID" />
    <asp:BoundColumn DataField="BrandName" HeaderText="品牌名称" />
    <asp:BoundColumn DataField="Logo" HeaderText="Logo" />
    <asp:BoundColumn DataField="Sort" HeaderText="排序" />
    <asp:TemplateColumn HeaderText="操作">
      <ItemTemplate><a href="Brand.aspx?action=Modify&amp;BrandID=<%# Eval("BrandID") %>">修改</a></ItemTemplate>
    </asp:TemplateColumn>
    <asp:ButtonColumn CommandName="Delete" Text="删除" />
  </Columns>
</asp:DataGrid></td></tr>
</table>
</form>
</body>
</html>
