<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.Supplier" %>
<%@ Register TagPrefix="FTB" Namespace="FreeTextBoxControls" Assembly="FreeTextBoxControls" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>供应商</title>
</head>
<body>
<form id="Form1" runat="server" enctype="multipart/form-data">
<h2>供应商</h2>
<table>
  <tr><td>lbTitle</td><td><asp:Label ID="lbTitle" runat="server" /></td></tr>
  <tr><td>dgList</td><td><asp:DataGrid ID="dgList" runat="server" DataKeyField="SupplierID" AutoGenerateColumns="False"><Columns><asp:TemplateColumn><ItemTemplate><%# Row(Container.DataItem) %> <a href='Supplier.aspx?SupplierID=<%# DataBinder.Eval(Container.DataItem, "SupplierID") %>'>修改</a>  </ItemTemplate></asp:TemplateColumn><asp:ButtonColumn CommandName="Delete" Text="Delete" /></Columns></asp:DataGrid></td></tr>
  <tr><td>txtName</td><td><asp:TextBox ID="txtName" runat="server" /></td></tr>
  <tr><td>txtPassword</td><td><asp:TextBox ID="txtPassword" runat="server" /></td></tr>
  <tr><td>txtPassword2</td><td><asp:TextBox ID="txtPassword2" runat="server" /> <asp:CompareValidator ID="cvPassword2" runat="server" ControlToValidate="txtPassword" ControlToCompare="txtPassword2" ErrorMessage="两次输入的密码不一致" /></td></tr>
  <tr><td>txtExpireTime</td><td><asp:TextBox ID="txtExpireTime" runat="server" /></td></tr>
  <tr><td>ddlCategoryNo</td><td><asp:DropDownList ID="ddlCategoryNo" runat="server" OnSelectedIndexChanged="ddlCategoryNo_SelectedIndexChanged" AutoPostBack="true"></asp:DropDownList></td></tr>
  <tr><td>txtRate</td><td><asp:TextBox ID="txtRate" runat="server" /></td></tr>
  <tr><td>txtBankName</td><td><asp:TextBox ID="txtBankName" runat="server" /></td></tr>
  <tr><td>txtBankAccount</td><td><asp:TextBox ID="txtBankAccount" runat="server" /></td></tr>
  <tr><td>txtBankNo</td><td><asp:TextBox ID="txtBankNo" runat="server" /></td></tr>
  <tr><td>txtBankAddress</td><td><asp:TextBox ID="txtBankAddress" runat="server" /></td></tr>
  <tr><td>fileBanner</td><td><input type="file" id="fileBanner" runat="server" /></td></tr>
  <tr><td>fileLogo</td><td><input type="file" id="fileLogo" runat="server" /></td></tr>
  <tr><td>ftbTopAD</td><td><FTB:FreeTextBox ID="ftbTopAD" runat="server" /></td></tr>
  <tr><td>ftbContent</td><td><FTB:FreeTextBox ID="ftbContent" runat="server" /></td></tr>
  <tr><td>ftbContact</td><td><FTB:FreeTextBox ID="ftbContact" runat="server" /></td></tr>
  <tr><td>txtAddress</td><td><asp:TextBox ID="txtAddress" runat="server" /></td></tr>
  <tr><td>txtPhone</td><td><asp:TextBox ID="txtPhone" runat="server" /></td></tr>
  <tr><td>txtContacter</td><td><asp:TextBox ID="txtContacter" runat="server" /></td></tr>
  <tr><td>txtRemark</td><td><asp:TextBox ID="txtRemark" runat="server" /></td></tr>
  <tr><td>btnSave</td><td><asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" /></td></tr>
  <tr><td>btnCancel</td><td><asp:Button ID="btnCancel" runat="server" Text="btnCancel" OnClick="btnCancel_Click" CausesValidation="False" /></td></tr>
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
