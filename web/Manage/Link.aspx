<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.Link" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>友情链接</title>
</head>
<body>
<form id="Form1" runat="server">
<h2>友情链接</h2>
<p><a href="Link.aspx?type=pass">已审核链接</a> | <a href="Link.aspx">待审核链接</a> | <a href="LinkAdd.aspx">添加链接</a></p>
<table>
  <tr><td>btnUpdateSort</td><td><asp:Button ID="btnUpdateSort" runat="server" Text="btnUpdateSort" OnClick="btnUpdateSort_Click" /></td></tr>
  <tr><td>dgList</td><td><asp:DataGrid ID="dgList" runat="server" AutoGenerateColumns="False" DataKeyField="LinkID"><Columns><asp:TemplateColumn><ItemTemplate><%# Row(Container.DataItem) %> <a href='LinkAdd.aspx?LinkID=<%# Eval("LinkID") %>&amp;type=<%= Server.UrlEncode(Request.QueryString["type"] ?? "") %>'>修改</a> <a href='Actions.aspx?Action=ChangeLinkInNav&amp;LinkID=<%# Eval("LinkID") %>&amp;Status=<%# Eval("Passed") %>&amp;passType=<%= Server.UrlEncode(Request.QueryString["type"] ?? "") %>'><%# Eval("Passed").ToString() == "1" ? "取消审核" : "通过审核" %></a> <a href='Actions.aspx?Action=ChangeLinkHome&amp;LinkID=<%# Eval("LinkID") %>&amp;Status=<%# Eval("Home") %>&amp;passType=<%= Server.UrlEncode(Request.QueryString["type"] ?? "") %>'><%# Eval("Home").ToString() == "1" ? "取消首页" : "首页显示" %></a></ItemTemplate></asp:TemplateColumn><asp:ButtonColumn CommandName="Delete" Text="Delete" /></Columns></asp:DataGrid></td></tr>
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
