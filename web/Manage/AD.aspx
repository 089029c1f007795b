<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.AD" %>
<%@ Register TagPrefix="FTB" Namespace="FreeTextBoxControls" Assembly="FreeTextBoxControls" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>广告</title>
</head>
<body>
<form id="Form1" runat="server">
<h2>广告</h2>
<table>
  <tr><td>dgList</td><td><asp:DataGrid ID="dgList" runat="server" AutoGenerateColumns="False"><Columns><asp:TemplateColumn><ItemTemplate><%# Row(Container.DataItem) %>  </ItemTemplate></asp:TemplateColumn></Columns></asp:DataGrid></td></tr>
  <tr><td>rptADCategory</td><td><asp:Repeater ID="rptADCategory" runat="server"><ItemTemplate><div><%# Row(Container.DataItem) %>  <a href='AD.aspx?ADID=0'>添加广告</a>
<asp:Repeater ID="rptCustomADs" runat="server" DataSource='<%# BindCustomADss(Eval("ADCategoryID").ToString()) %>'><ItemTemplate><br />[<%# Eval("ADID") %>] <%# Eval("Name") %> <a href='AD.aspx?ADID=<%# Eval("ADID") %>'>修改</a> <a href='AD.aspx?DADID=<%# Eval("ADID") %>'>删除</a></ItemTemplate></asp:Repeater></div></ItemTemplate></asp:Repeater></td></tr>
  <tr><td>ddlMeltaRoADType</td><td><asp:DropDownList ID="ddlMeltaRoADType" runat="server"></asp:DropDownList></td></tr>
  <tr><td>btnSaveType</td><td><asp:Button ID="btnSaveType" runat="server" Text="btnSaveType" OnClick="btnSaveType_Click" /></td></tr>
  <tr><td>ltrAction</td><td><asp:Literal ID="ltrAction" runat="server" /></td></tr>
  <tr><td>txtName</td><td><asp:TextBox ID="txtName" runat="server" /></td></tr>
  <tr><td>ddlAdType</td><td><asp:DropDownList ID="ddlAdType" runat="server"></asp:DropDownList></td></tr>
  <tr><td>cbOpen</td><td><asp:CheckBox ID="cbOpen" runat="server" /></td></tr>
  <tr><td>txtWidth</td><td><asp:TextBox ID="txtWidth" runat="server" /></td></tr>
  <tr><td>txtTop</td><td><asp:TextBox ID="txtTop" runat="server" /></td></tr>
  <tr><td>txtHigth</td><td><asp:TextBox ID="txtHigth" runat="server" /></td></tr>
  <tr><td>txtLeft</td><td><asp:TextBox ID="txtLeft" runat="server" /></td></tr>
  <tr><td>ftbContent</td><td><FTB:FreeTextBox ID="ftbContent" runat="server" /></td></tr>
  <tr><td>btnSave</td><td><asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" /></td></tr>
  <tr><td>btnCancel</td><td><asp:Button ID="btnCancel" runat="server" Text="btnCancel" OnClick="btnCancel_Click" /></td></tr>
  <tr><td>dgCustomADList</td><td><asp:DataGrid ID="dgCustomADList" runat="server" AutoGenerateColumns="False"><Columns><asp:TemplateColumn><ItemTemplate><%# Row(Container.DataItem) %>  </ItemTemplate></asp:TemplateColumn></Columns></asp:DataGrid></td></tr>
  <tr><td>dgLeftAdList</td><td><asp:DataGrid ID="dgLeftAdList" runat="server" AutoGenerateColumns="False"><Columns><asp:TemplateColumn><ItemTemplate><%# Row(Container.DataItem) %>  </ItemTemplate></asp:TemplateColumn></Columns></asp:DataGrid></td></tr>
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
