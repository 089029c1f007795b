<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.PropValue" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>属性值</title>
</head>
<body>
<form id="form1" runat="server">
<h2>属性值</h2>
<p><a href="Props.aspx">属性列表</a></p>
<table border="1" cellspacing="0">
  <tr><th>ID</th><th>属性值</th><th>别名</th><th>备注</th><th>排序</th><th>操作</th></tr>
<% if (dtPropValue != null) foreach (System.Data.DataRow r in dtPropValue.Rows) { %>
  <tr><td><%= r["vid"] %><input type="hidden" name="vid" value="<%= r["vid"] %>" /></td><td><%= r["vname"] %></td><td><%= r["alias"] %></td><td><%= r["remark"] %></td>
    <td><input type="text" name="sort" size="4" value="<%= r["sort"] %>" /></td>
    <td><a href="javascript:void(0)" onclick="editValue('<%= r["vid"] %>','<%= r["vname"] %>','<%= r["alias"] %>','<%= r["remark"] %>')">修改</a>
      <a href="PropValue.aspx?type=ajax&amp;Action=DeleteProValue&amp;proid=<%= r["vid"] %>" onclick="return confirm('删除？')">删除</a></td></tr>
<% } %>
</table>
<p><asp:Button ID="btnUpdate" runat="server" Text="保存排序" OnClick="btnUpdate_Click" /></p>
<h3>添加/修改属性值</h3>
<input type="hidden" name="proid" id="proid" value="" />
<table>
  <tr><td>属性值：</td><td><asp:TextBox ID="tbPropName" runat="server" /></td></tr>
  <tr><td>别名：</td><td><asp:TextBox ID="tbAlias" runat="server" /></td></tr>
  <tr><td>备注：</td><td><asp:TextBox ID="tbRemark" runat="server" /></td></tr>
  <tr><td></td><td><asp:Button ID="btSave" runat="server" Text="保存" OnClick="btSave_Click" /></td></tr>
</table>
<script type="text/javascript">
function editValue(vid, name, alias, remark) {
  document.getElementById("proid").value = vid;
  document.getElementById("tbPropName").value = name;
  document.getElementById("tbAlias").value = alias;
  document.getElementById("tbRemark").value = remark;
}
</script>
</form>
</body>
</html>
