<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.ActivityAdd" %>
<%@ Register TagPrefix="FTB" Namespace="FreeTextBoxControls" Assembly="FreeTextBoxControls" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>添加活动</title>
</head>
<body>
<form id="Form1" runat="server">
<h2>添加活动</h2>
<table>
  <tr><td>lblTitleInfo</td><td><asp:Label ID="lblTitleInfo" runat="server" /></td></tr>
  <tr><td>lbTitle</td><td><asp:Label ID="lbTitle" runat="server" /></td></tr>
  <tr><td>txtTitle</td><td><asp:TextBox ID="txtTitle" runat="server" /></td></tr>
  <tr><td>cbxPublish</td><td><asp:CheckBox ID="cbxPublish" runat="server" /></td></tr>
  <tr><td>ddlCategory</td><td><asp:DropDownList ID="ddlCategory" runat="server"></asp:DropDownList></td></tr>
  <tr><td>ftbDescription</td><td><FTB:FreeTextBox ID="ftbDescription" runat="server" /></td></tr>
  <tr><td>ftbAD</td><td><FTB:FreeTextBox ID="ftbAD" runat="server" /></td></tr>
  <tr><td>rptCategory</td><td><asp:Repeater ID="rptCategory" runat="server"><ItemTemplate><div><%# Row(Container.DataItem) %>  </div></ItemTemplate></asp:Repeater></td></tr>
  <tr><td>txtStyle</td><td><asp:TextBox ID="txtStyle" runat="server" /></td></tr>
  <tr><td>btnSave</td><td><asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" /></td></tr>
  <tr><td>btnCancel</td><td><asp:Button ID="btnCancel" runat="server" Text="btnCancel" /></td></tr>
  <tr><td>hidden_CatNum</td><td><input type="text" name="hidden_CatNum" value="0" /></td></tr>
  <tr><td>tempFolder</td><td><input type="text" name="tempFolder" /></td></tr>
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
