<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Supplier.NavBarManager" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title></title></head>
<body>
<form id="Form1" runat="server">
<asp:Button ID="btnAddNavBar" runat="server" Text="添加导航" OnClick="btnAddNavBar_Click" />
<asp:Button ID="btnSaveSort" runat="server" Text="保存排序" OnClick="btnSaveSort_Click" />
<asp:DataGrid ID="dgNavBar" runat="server" AutoGenerateColumns="false" DataKeyField="NavBarID" OnDeleteCommand="dgNavBar_DeleteCommand">
  <Columns>
    <asp:BoundColumn DataField="NavBarName" HeaderText="名称" />
    <asp:BoundColumn DataField="Link" HeaderText="链接" />
    <asp:TemplateColumn HeaderText="排序"><ItemTemplate><input type="text" name="sort<%# Container.ItemIndex + 1 %>" value="<%# Eval("Sort") %>" size="3" /></ItemTemplate></asp:TemplateColumn>
    <asp:HyperLinkColumn Text="编辑" DataNavigateUrlField="NavBarID" DataNavigateUrlFormatString="NavBarAdd.aspx?NavBarID={0}" />
    <asp:ButtonColumn CommandName="Delete" Text="删除" />
  </Columns>
</asp:DataGrid>
</form>
</body>
</html>
