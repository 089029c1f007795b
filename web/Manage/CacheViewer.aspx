<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.CacheViewer" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>系统缓存</title>
</head>
<body>
<form id="Form1" runat="server">
<h2>系统缓存</h2>
<table>
  <tr><td>lbRemoveAll</td><td><asp:LinkButton ID="lbRemoveAll" runat="server" Text="lbRemoveAll" OnClick="lbRemoveAll_Click" /></td></tr>
  <tr><td>hlRefresh</td><td><asp:HyperLink ID="hlRefresh" runat="server" /></td></tr>
  <tr><td>litCount</td><td><asp:Literal ID="litCount" runat="server" /></td></tr>
  <tr><td>dgCachedItems</td><td><asp:DataGrid ID="dgCachedItems" runat="server" AutoGenerateColumns="False"><Columns><asp:TemplateColumn><ItemTemplate><%# Row(Container.DataItem) %> <asp:Literal ID="CacheItemName" runat="server" Text='<%# Eval("CacheKey") %>' /> <asp:Literal ID="Counter" runat="server" /> <asp:LinkButton ID="lbRemove" runat="server" CommandName="Remove" Text="移除" /> </ItemTemplate></asp:TemplateColumn></Columns></asp:DataGrid></td></tr>
  <tr><td>lbtUpdate</td><td><asp:LinkButton ID="lbtUpdate" runat="server" Text="lbtUpdate" OnClick="lbtUpdate_Click" /></td></tr>
  <tr><td>lbtUpdateList</td><td><asp:LinkButton ID="lbtUpdateList" runat="server" Text="lbtUpdateList" OnClick="lbtUpdateList_Click" /></td></tr>
  <tr><td>lbtUpdateNews</td><td><asp:LinkButton ID="lbtUpdateNews" runat="server" Text="lbtUpdateNews" OnClick="lbtUpdateNews_Click" /></td></tr>
  <tr><td>lbtUpdatePrice</td><td><asp:LinkButton ID="lbtUpdatePrice" runat="server" Text="lbtUpdatePrice" OnClick="lbtUpdatePrice_Click" /></td></tr>
  <tr><td>lbtUpdateSearch</td><td><asp:LinkButton ID="lbtUpdateSearch" runat="server" Text="lbtUpdateSearch" OnClick="lbtUpdateSearch_Click" /></td></tr>
  <tr><td>lbtUpdateTableCache</td><td><asp:LinkButton ID="lbtUpdateTableCache" runat="server" Text="lbtUpdateTableCache" OnClick="lbtUpdateTableCache_Click" /></td></tr>
</table>
</form>
<script runat="server">
// shows a bound row (DataRowView, IDataRecord or object) as name=value pairs
protected string Row(object o) {
  var sb = new System.Text.StringBuilder();
  if (o is System.Data.DataRowView) { var r = ((System.Data.DataRowView)o).Row; foreach (System.Data.DataColumn c in r.Table.Columns) sb.Append(c.ColumnName + "=" + r[c] + " | "); }
  else if (o is System.Data.IDataRecord) { var r = (System.Data.IDataRecord)o; for (int i = 0; i < r.FieldCount; i++) sb.Append(r.GetName(i) + "=" + r[i] + " | "); }
  else if (o != null) { foreach (var p in o.GetType().GetProperties()) if (p.GetIndexParameters().Length == 0) sb.Append(p.Name + "=" + p.GetValue(o, null) + " | "); }
  return HttpUtility.HtmlEncode(sb.ToString());
}
protected object Key(object o) {
  if (o is System.Data.DataRowView) return ((System.Data.DataRowView)o).Row[0];
  if (o is System.Data.IDataRecord) return ((System.Data.IDataRecord)o)[0];
  return o;
}
</script>
</body>
</html>
