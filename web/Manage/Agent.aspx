<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.Agent" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>代理商</title>
</head>
<body>
<form id="Form1" runat="server">
<h2>代理商</h2>
<table>
  <tr><td>ddlAgentLevel</td><td><asp:DropDownList ID="ddlAgentLevel" runat="server"></asp:DropDownList></td></tr>
  <tr><td>lblAction</td><td><asp:Label ID="lblAction" runat="server" /></td></tr>
  <tr><td>ddlSearch</td><td><asp:DropDownList ID="ddlSearch" runat="server"><asp:ListItem Value="0">会员名</asp:ListItem><asp:ListItem Value="1">推广员名</asp:ListItem></asp:DropDownList></td></tr>
  <tr><td>txtKeyword</td><td><asp:TextBox ID="txtKeyword" runat="server" /></td></tr>
  <tr><td>btnSearch</td><td><asp:Button ID="btnSearch" runat="server" Text="btnSearch" OnClick="btnSearch_Click" /></td></tr>
  <tr><td>btnExcel</td><td><asp:Button ID="btnExcel" runat="server" Text="btnExcel" OnClick="btnExcel_Click" /></td></tr>
  <tr><td>btnUpdate</td><td><asp:Button ID="btnUpdate" runat="server" Text="btnUpdate" OnClick="btnUpdate_Click" /></td></tr>
  <tr><td>dgAgent</td><td><asp:DataGrid ID="dgAgent" runat="server" AutoGenerateColumns="False"><Columns><asp:TemplateColumn><ItemTemplate><%# Row(Container.DataItem) %> <a href='Agent.aspx?Action=Modify&amp;aid=<%# DataBinder.Eval(Container.DataItem, "agentID") %>'>修改</a>  </ItemTemplate></asp:TemplateColumn></Columns></asp:DataGrid></td></tr>
  <tr><td>txtMemberName</td><td><asp:TextBox ID="txtMemberName" runat="server" /></td></tr>
  <tr><td>txtAgentName</td><td><asp:TextBox ID="txtAgentName" runat="server" /></td></tr>
  <tr><td>txtAgentPhone</td><td><asp:TextBox ID="txtAgentPhone" runat="server" /></td></tr>
  <tr><td>txtAgentMobile</td><td><asp:TextBox ID="txtAgentMobile" runat="server" /></td></tr>
  <tr><td>txtAgentAddress</td><td><asp:TextBox ID="txtAgentAddress" runat="server" /></td></tr>
  <tr><td>txtAgentEmail</td><td><asp:TextBox ID="txtAgentEmail" runat="server" /></td></tr>
  <tr><td>txtJumpUrl</td><td><asp:TextBox ID="txtJumpUrl" runat="server" /></td></tr>
  <tr><td>txtAgentQQ</td><td><asp:TextBox ID="txtAgentQQ" runat="server" /></td></tr>
  <tr><td>txtAgentMSN</td><td><asp:TextBox ID="txtAgentMSN" runat="server" /></td></tr>
  <tr><td>txtPostalcode</td><td><asp:TextBox ID="txtPostalcode" runat="server" /></td></tr>
  <tr><td>txtIDCartNo</td><td><asp:TextBox ID="txtIDCartNo" runat="server" /></td></tr>
  <tr><td>txtCompanyName</td><td><asp:TextBox ID="txtCompanyName" runat="server" /></td></tr>
  <tr><td>txtSiteName</td><td><asp:TextBox ID="txtSiteName" runat="server" /></td></tr>
  <tr><td>txtSiteUrl</td><td><asp:TextBox ID="txtSiteUrl" runat="server" /></td></tr>
  <tr><td>txtSiteType</td><td><asp:TextBox ID="txtSiteType" runat="server" /></td></tr>
  <tr><td>txtSiteAbstruct</td><td><asp:TextBox ID="txtSiteAbstruct" runat="server" /></td></tr>
  <tr><td>txtAccountName</td><td><asp:TextBox ID="txtAccountName" runat="server" /></td></tr>
  <tr><td>txtBankAccount</td><td><asp:TextBox ID="txtBankAccount" runat="server" /></td></tr>
  <tr><td>txtBankName</td><td><asp:TextBox ID="txtBankName" runat="server" /></td></tr>
  <tr><td>txtAgentLink</td><td><asp:TextBox ID="txtAgentLink" runat="server" /></td></tr>
  <tr><td>rblStatus</td><td><asp:RadioButtonList ID="rblStatus" runat="server"><asp:ListItem Value="1" Selected="True">显示</asp:ListItem><asp:ListItem Value="0">隐藏</asp:ListItem></asp:RadioButtonList></td></tr>
  <tr><td>btnSave</td><td><asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" /></td></tr>
  <tr><td>btnCancel</td><td><asp:Button ID="btnCancel" runat="server" Text="btnCancel" OnClick="btnCancel_Click" /></td></tr>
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
