<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.MemberGroup" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>会员组</title>
</head>
<body>
<form id="Form1" runat="server">
<h2>会员组</h2>
<table>
  <tr><td>dgList</td><td><asp:DataGrid ID="dgList" runat="server" AutoGenerateColumns="False" DataKeyField="MemberGroupID"><Columns><asp:TemplateColumn><ItemTemplate><%# Row(Container.DataItem) %> <a href='MemberGroupAdd.aspx?GroupID=<%# DataBinder.Eval(Container.DataItem, "MemberGroupID") %>'>修改</a>  </ItemTemplate></asp:TemplateColumn><asp:ButtonColumn CommandName="Delete" Text="Delete" /></Columns></asp:DataGrid></td></tr>
  <tr><td>ddl1</td><td><asp:DropDownList ID="ddl1" runat="server" OnSelectedIndexChanged="ddl1_SelectedIndexChanged" AutoPostBack="true"></asp:DropDownList></td></tr>
  <tr><td>ddl2</td><td><asp:DropDownList ID="ddl2" runat="server" OnSelectedIndexChanged="ddl2_SelectedIndexChanged" AutoPostBack="true"></asp:DropDownList></td></tr>
  <tr><td>lb1</td><td><asp:ListBox ID="lb1" runat="server"></asp:ListBox></td></tr>
  <tr><td>Button1</td><td><asp:Button ID="Button1" runat="server" Text="Button1" OnClick="Button1_Click" /></td></tr>
  <tr><td>Button2</td><td><asp:Button ID="Button2" runat="server" Text="Button2" OnClick="Button2_Click" /></td></tr>
  <tr><td>lb2</td><td><asp:ListBox ID="lb2" runat="server"></asp:ListBox></td></tr>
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
