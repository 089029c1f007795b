<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Supplier.FloorList" %>
<%@ Register TagPrefix="uc" TagName="Footer" Src="Modules/Footer.ascx" %>
<%@ Register TagPrefix="uc" TagName="Helper" Src="Modules/Helper.ascx" %>
<%@ Register TagPrefix="uc" TagName="SupplierMenu" Src="Modules/SupplierMenu.ascx" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title></title></head>
<body>
<uc:SupplierMenu ID="SupplierMenu2" runat="server" />
<form id="Form1" runat="server">
<asp:Label ID="lblTitle" runat="server" />
<asp:Label ID="lblAction" runat="server" />
<a href="FloorAdd.aspx">添加楼层</a>
<asp:DataGrid ID="dgFloor" runat="server" AutoGenerateColumns="false" DataKeyField="FloorID" OnDeleteCommand="dgFloor_DeleteCommand">
  <Columns>
    <asp:BoundColumn DataField="FloorName" HeaderText="楼层" />
    <asp:BoundColumn DataField="Sort" HeaderText="排序" />
    <asp:BoundColumn DataField="Status" HeaderText="状态" />
    <asp:HyperLinkColumn Text="编辑" DataNavigateUrlField="FloorID" DataNavigateUrlFormatString="FloorAdd.aspx?fid={0}" />
    <asp:ButtonColumn CommandName="Delete" Text="删除" />
  </Columns>
</asp:DataGrid>
<br />txtName: <asp:TextBox ID="txtName" runat="server" />
<br />txtTel: <asp:TextBox ID="txtTel" runat="server" />
<br />txtQueryUrl: <asp:TextBox ID="txtQueryUrl" runat="server" />
<br />txtSort: <asp:TextBox ID="txtSort" runat="server" />
<asp:Button ID="btnSubmit" runat="server" Text="提交" />
<asp:HiddenField ID="hideUseful" runat="server" />
<uc:Helper ID="Helper" runat="server" />
<uc:Footer ID="Footer" runat="server" />
</form>
</body>
</html>
