<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.NewsAdd" %>
<%@ Register TagPrefix="FTB" Namespace="FreeTextBoxControls" Assembly="FreeTextBoxControls" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>添加新闻</title>
</head>
<body>
<form id="Form1" runat="server" enctype="multipart/form-data">
<h2>添加新闻</h2>
<table>
  <tr><td>lblAction</td><td><asp:Label ID="lblAction" runat="server" /></td></tr>
  <tr><td>txtTitle</td><td><asp:TextBox ID="txtTitle" runat="server" /></td></tr>
  <tr><td>ckIsFormatRed</td><td><asp:CheckBox ID="ckIsFormatRed" runat="server" /></td></tr>
  <tr><td>txtKeys</td><td><asp:TextBox ID="txtKeys" runat="server" /></td></tr>
  <tr><td>ddlNewsCategories</td><td><asp:DropDownList ID="ddlNewsCategories" runat="server"></asp:DropDownList></td></tr>
  <tr><td>cbxIsTop</td><td><asp:CheckBox ID="cbxIsTop" runat="server" /></td></tr>
  <tr><td>cbxIsBest</td><td><asp:CheckBox ID="cbxIsBest" runat="server" /></td></tr>
  <tr><td>txtAuthor</td><td><asp:TextBox ID="txtAuthor" runat="server" /></td></tr>
  <tr><td>txtFrom</td><td><asp:TextBox ID="txtFrom" runat="server" /></td></tr>
  <tr><td>File1</td><td><input type="file" id="File1" runat="server" /></td></tr>
  <tr><td>rblPass</td><td><asp:RadioButtonList ID="rblPass" runat="server"><asp:ListItem Value="1">通过</asp:ListItem><asp:ListItem Value="2">不通过</asp:ListItem></asp:RadioButtonList></td></tr>
  <tr><td>txtDate</td><td><asp:TextBox ID="txtDate" runat="server" /></td></tr>
  <tr><td>ftbContent</td><td><FTB:FreeTextBox ID="ftbContent" runat="server" /></td></tr>
  <tr><td>btnSave</td><td><asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" /></td></tr>
  <tr><td>btnBack</td><td><asp:Button ID="btnBack" runat="server" Text="btnBack" OnClick="btnBack_Click" /></td></tr>
  <tr><td>rptRltPdts</td><td><asp:Repeater ID="rptRltPdts" runat="server"><ItemTemplate><div><%# Row(Container.DataItem) %>  </div></ItemTemplate></asp:Repeater></td></tr>
  <tr><td>RltPID_curr</td><td><input type="text" name="RltPID_curr" /></td></tr>
  <tr><td>RltPID_deleted</td><td><input type="text" name="RltPID_deleted" /></td></tr>
  <tr><td>RltPID_new</td><td><input type="text" name="RltPID_new" /></td></tr>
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
