<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Supplier.Template" %>
<html>
<head><meta http-equiv="Content-Type" content="text/html; charset=utf-8" /><title></title></head>
<body>
<form id="form1" runat="server">
<asp:Repeater ID="rptTemplate" runat="server">
  <ItemTemplate><%# Container.DataItem is System.Data.DataRowView ? string.Join(" | ", ((System.Data.DataRowView)Container.DataItem).Row.ItemArray) : Container.DataItem %><br /></ItemTemplate>
</asp:Repeater>
</form>
</body>
</html>
