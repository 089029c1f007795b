<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.ADCategory" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>广告位</title>
</head>
<body>
<form id="Form1" runat="server">
<h2>广告位</h2>
<p><a href="ADCategory.aspx?Action=Manage">广告位列表</a> | <a href="ADCategory.aspx?Action=Add">添加广告位</a></p>
<table>
  <tr><td>btnDeleteUp</td><td><asp:Button ID="btnDeleteUp" runat="server" Text="btnDeleteUp" OnClick="btnDeleteUp_Click" /></td></tr>
  <tr><td>dgCategoryList</td><td><asp:DataGrid ID="dgCategoryList" runat="server" DataKeyField="ADCategoryID" AutoGenerateColumns="False"><Columns><asp:TemplateColumn><ItemTemplate><%# Row(Container.DataItem) %> <a href='ADCategory.aspx?Action=Modify&amp;ADCategoryID=<%# DataBinder.Eval(Container.DataItem, "ADCategoryID") %>'>修改</a>  </ItemTemplate></asp:TemplateColumn><asp:ButtonColumn CommandName="Delete" Text="Delete" /></Columns></asp:DataGrid></td></tr>
  <tr><td>txtCategoryName</td><td><asp:TextBox ID="txtCategoryName" runat="server" /></td></tr>
  <tr><td>ddlADType</td><td><asp:DropDownList ID="ddlADType" runat="server"><asp:ListItem Value="0">普通广告</asp:ListItem><asp:ListItem Value="1">Flash广告</asp:ListItem></asp:DropDownList></td></tr>
  <tr><td>txtCategoryDesc</td><td><asp:TextBox ID="txtCategoryDesc" runat="server" /></td></tr>
  <tr><td>btnSave</td><td><asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" /></td></tr>
  <tr><td>btnBack</td><td><asp:Button ID="btnBack" runat="server" Text="btnBack" OnClick="btnBack_Click" /></td></tr>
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
