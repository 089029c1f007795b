<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.Achievements" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>业绩</title>
</head>
<body>
<form id="Form1" runat="server">
<h2>业绩</h2>
<p>推广会员：<span id="memberSum"><%= GetTotalMemberSum() %></span>　订单数：<span id="orderSum"><%= GetTotalOrdersSum("") %></span>　成交金额：<span id="money"><%= GetTotalMoney("") %></span>　本月成交：<%= GetTotalMoney("ThisMonth") %>　上月成交：<%= GetTotalMoney("PreMonth") %></p>
<table>
  <tr><td>dgOrderList</td><td><asp:DataGrid ID="dgOrderList" runat="server" AutoGenerateColumns="False"><Columns><asp:TemplateColumn><ItemTemplate><%# Row(Container.DataItem) %>  </ItemTemplate></asp:TemplateColumn></Columns></asp:DataGrid></td></tr>
  <tr><td>txtDateFrom</td><td><asp:TextBox ID="txtDateFrom" runat="server" /></td></tr>
  <tr><td>txtDateTo</td><td><asp:TextBox ID="txtDateTo" runat="server" /></td></tr>
  <tr><td>btnSearch</td><td><asp:Button ID="btnSearch" runat="server" Text="btnSearch" OnClick="btnSearch_Click" /></td></tr>
  <tr><td>dgCustomField</td><td><asp:DataGrid ID="dgCustomField" runat="server" AutoGenerateColumns="False"><Columns><asp:TemplateColumn><ItemTemplate><%# Row(Container.DataItem) %>  </ItemTemplate></asp:TemplateColumn></Columns></asp:DataGrid></td></tr>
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
