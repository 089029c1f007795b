<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.ShopEvalDetail" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>店铺评价详情</title>
</head>
<body>
<form id="Form1" runat="server">
<h2>店铺评价详情</h2>
<p><%= Server.HtmlEncode(detail.Title ?? "") %></p>
<p><%= Server.HtmlEncode(detail.Body ?? "") %></p>
<table>
  <tr><td>txtRemark</td><td><asp:TextBox ID="txtRemark" runat="server" /></td></tr>
  <tr><td>rblPass</td><td><asp:RadioButtonList ID="rblPass" runat="server"><asp:ListItem Selected="True" Value="1">通过</asp:ListItem><asp:ListItem Value="2">不通过</asp:ListItem></asp:RadioButtonList></td></tr>
  <tr><td></td><td><input type="button" value="保存审核" onclick="audit()" /></td></tr>
  <tr><td>rptReply</td><td><asp:Repeater ID="rptReply" runat="server"><ItemTemplate><div><%# Row(Container.DataItem) %>  </div></ItemTemplate></asp:Repeater></td></tr>
</table>
</form>
<script type="text/javascript">
// the page's UpdateEvalStatus action: seid, status (1 passed, 2 refused), Remark
function audit() {
  var st = document.getElementById("rblPass_0").checked ? "1" : "2", x = new XMLHttpRequest();
  x.onreadystatechange = function () { if (x.readyState == 4) alert(x.responseText); };
  x.open("GET", "ShopEvalDetail.aspx?type=ajax&Action=UpdateEvalStatus&seid=<%= Request.QueryString["seid"] %>&status=" + st + "&Remark=" + encodeURIComponent(document.getElementById("txtRemark").value), true); x.send(null);
}
</script>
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
