<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.Survey" %>
<%@ Register TagPrefix="FTB" Namespace="FreeTextBoxControls" Assembly="FreeTextBoxControls" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>调查</title>
</head>
<body>
<form id="Form1" runat="server">
<h2>调查</h2>
<table>
  <tr><td>lbTitle</td><td><asp:Label ID="lbTitle" runat="server" /></td></tr>
  <tr><td>txtTitle</td><td><asp:TextBox ID="txtTitle" runat="server" /></td></tr>
  <tr><td>btnSave</td><td><asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" /></td></tr>
  <tr><td>dgList</td><td><asp:DataGrid ID="dgList" runat="server" AutoGenerateColumns="False" DataKeyField="SurveyID"><Columns><asp:TemplateColumn><ItemTemplate><%# Row(Container.DataItem) %> <a href='Survey.aspx?Action=Modify&amp;ID=<%# Eval("SurveyID") %>'>修改</a> <a href='Survey.aspx?Action=ChangeStatus&amp;ID=<%# Eval("SurveyID") %>&amp;Status=<%# Eval("Status") %>'><%# Eval("Status").ToString() == "1" ? "停止" : "发布" %></a> <a href='../Survey_Show.aspx?SID=<%# Eval("SurveyID") %>' target='_blank'>查看</a> <a href='SurveyStat.aspx?SID=<%# Eval("SurveyID") %>'>统计</a></ItemTemplate></asp:TemplateColumn><asp:ButtonColumn CommandName="Delete" Text="Delete" /></Columns></asp:DataGrid></td></tr>
  <tr><td>ftbContent</td><td><FTB:FreeTextBox ID="ftbContent" runat="server" /></td></tr>
  <tr><td>rblPublish</td><td><asp:RadioButtonList ID="rblPublish" runat="server"><asp:ListItem Value="1">发布</asp:ListItem><asp:ListItem Value="0">不发布</asp:ListItem></asp:RadioButtonList></td></tr>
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
