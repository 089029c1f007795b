<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Supplier.flash_ad" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title></title></head>
<body>
<form id="Form1" runat="server">
<asp:Button ID="btnSaveSort" runat="server" Text="保存排序" OnClick="btnSaveSort_Click" />
<asp:Button ID="btnAdd" runat="server" Text="添加" OnClick="btnAdd_Click" />
<asp:DataGrid ID="dgFlash" runat="server" AutoGenerateColumns="false" DataKeyField="FlashID" AllowPaging="true" PageSize="20" OnDeleteCommand="dgFlash_DeleteCommand" OnPageIndexChanged="dgFlash_PageIndexChanged">
  <Columns>
    <asp:BoundColumn DataField="FlashName" HeaderText="名称" />
    <asp:BoundColumn DataField="FlashLink" HeaderText="链接" />
    <asp:TemplateColumn HeaderText="排序"><ItemTemplate><input type="text" name="sort<%# Container.ItemIndex + 1 %>" value="<%# Eval("Sort") %>" size="3" /></ItemTemplate></asp:TemplateColumn>
    <asp:HyperLinkColumn Text="编辑" DataNavigateUrlField="FlashID" DataNavigateUrlFormatString="flash_ad_add.aspx?FlashID={0}" />
    <asp:ButtonColumn CommandName="Delete" Text="删除" />
  </Columns>
</asp:DataGrid>
</form>
</body>
</html>
