<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.Specs" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>规格管理</title>
</head>
<body>
<form id="Form1" runat="server">
<h2>规格管理</h2>
<p><a href="Specs.aspx?Action=Manage">规格列表</a> | <a href="Specs.aspx?Action=Add">添加规格</a></p>
<asp:DataGrid ID="dgSpec" runat="server" AutoGenerateColumns="False" DataKeyField="SpecID">
  <Columns>
    <asp:BoundColumn DataField="SpecID" HeaderText="ID" />
    <asp:BoundColumn DataField="SpecName" HeaderText="规格名称" />
    <asp:BoundColumn DataField="SpecValue" HeaderText="规格值" />
    <asp:BoundColumn DataField="IsMain" HeaderText="主规格" />
    <asp:TemplateColumn HeaderText="操作">
      <ItemTemplate><a href="Specs.aspx?Action=Modify&amp;SpecID=<%# Eval("SpecID") %>">修改</a></ItemTemplate>
    </asp:TemplateColumn>
    <asp:ButtonColumn CommandName="Delete" Text="删除" />
  </Columns>
</asp:DataGrid>
<h3>添加/修改规格</h3>
<table>
  <tr><td>规格名称：</td><td><asp:TextBox ID="txtSpecName" runat="server" /> <asp:CheckBox ID="chkIsMain" runat="server" Text="主规格" /></td></tr>
  <tr><td>规格值：</td><td><asp:TextBox ID="txtFieldValues" runat="server" TextMode="MultiLine" Rows="6" /> (每行一个值)
    <input type="hidden" name="spec_num" id="spec_num" value="0" /><span id="svFields"></span></td></tr>
  <tr><td></td><td><asp:Button ID="btnSubmit" runat="server" Text="保存" OnClick="btnSubmit_Click" OnClientClick="return buildSpecValues();" />
    <asp:Button ID="btnCancel" runat="server" Text="取消" OnClick="btnCancel_Click" CausesValidation="False" /></td></tr>
</table>
<script type="text/javascript">
// The values are posted as spec_num and sv0..svN, one per line of the text box.
(function () {
  var v = <%= string.IsNullOrEmpty(spec.SpecValue) ? "[]" : spec.SpecValue %>, t = [];
  for (var i = 0; i < v.length; i++) t.push(v[i].value);
  if (t.length) document.getElementById("<%= txtFieldValues.ClientID %>").value = t.join("\n");
})();
function buildSpecValues() {
  var lines = document.getElementById("<%= txtFieldValues.ClientID %>").value.split(/\r?\n/), n = 0, h = "";
  for (var i = 0; i < lines.length; i++) {
    var s = lines[i].replace(/^\s+|\s+$/g, "");
    if (s == "") continue;
    h += "<input type='hidden' name='sv" + n + "' value='" + s.replace(/'/g, "&#39;") + "' />"; n++;
  }
  document.getElementById("svFields").innerHTML = h;
  document.getElementById("spec_num").value = n;
  return true;
}
</script>
</form>
</body>
</html>
