<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.ShippingArea" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>ShippingArea</title>
</head>
<body>
<form id="Form1" runat="server">
<p><a href="ShippingArea.aspx?Action=Manage">配送地区列表</a> | <a href="ShippingArea.aspx?Action=Add">添加配送地区</a></p>
<table>
  <tr><td>rptList</td><td><asp:Repeater ID="rptList" runat="server">
  <HeaderTemplate><table border="1" cellspacing="0" id="areaTable"><tr><th>ID</th><th>名称</th><th>代码</th><th>描述</th><th>运费</th><th>操作</th></tr></HeaderTemplate>
  <ItemTemplate><tr><td><%# Eval("ShippingAreaID") %></td><td><%# Eval("Name") %></td><td><%# Eval("Code") %></td><td><%# Eval("Description") %></td>
    <td><a href="ShippingPrice.aspx?ShippingAreaID=<%# Eval("ShippingAreaID") %>">设定</a></td>
    <td><a href="javascript:void(0)" onclick="subAreas(<%# Eval("ShippingAreaID") %>, 2)">下级地区</a>
      <a href="ShippingArea.aspx?Action=Manage&amp;ShippingAreaID=<%# Eval("ShippingAreaID") %>">修改</a>
      <a href="javascript:void(0)" onclick="delArea(<%# Eval("ShippingAreaID") %>)">删除</a></td></tr></ItemTemplate>
  <FooterTemplate></table></FooterTemplate>
</asp:Repeater></td></tr>
  <tr><td>lblAction</td><td><asp:Label ID="lblAction" runat="server" /></td></tr>
  <tr><td>dgShippingArea</td><td><asp:DataGrid ID="dgShippingArea" runat="server" AutoGenerateColumns="True" /></td></tr>
  <tr><td>txtName</td><td><asp:TextBox ID="txtName" runat="server" /></td></tr>
  <tr><td>txtCode</td><td><asp:TextBox ID="txtCode" runat="server" /></td></tr>
  <tr><td>ddlArea</td><td><asp:DropDownList ID="ddlArea" runat="server" /></td></tr>
  <tr><td>lblNotify</td><td><asp:Label ID="lblNotify" runat="server" /></td></tr>
  <tr><td>txtDescription</td><td><asp:TextBox ID="txtDescription" runat="server" /></td></tr>
  <tr><td>btnSave</td><td><asp:Button ID="btnSave" runat="server" Text="btnSave" OnClick="btnSave_Click" /></td></tr>
  <tr><td>btnCancel</td><td><asp:Button ID="btnCancel" runat="server" Text="btnCancel" OnClick="btnCancel_Click" CausesValidation="False" /></td></tr>
</table>
<h3>配送方式及费用</h3>
<div id="shipTypes"></div>
<div id="subList"></div>
<script type="text/javascript" src="plainlist.js"></script>
<script type="text/javascript">
var areaID = "<%= Request.QueryString["ShippingAreaID"] %>";
function subAreas(pid, depth) {
  plainGet("ShippingArea.aspx?Action=GetSubAreas&ParentID=" + pid + "&Depth=" + depth, function (t) {
    document.getElementById("subList").innerHTML = "<table border='1' cellspacing='0'><tr><th>ID</th><th>名称</th><th>代码</th><th>描述</th><th>运费</th><th>修改</th><th>删除</th></tr>" + t + "</table>";
  });
}
function delArea(id) { if (confirm("删除此地区？")) plainGet("ShippingArea.aspx?Action=DeleteShippingArea&ShippingAreaID=" + id, function (t) { alert(t); location.reload(); }); }
// Each shipping method posts shippingIDs (when checked), isHdfks and costs.
plainGet("ShippingArea.aspx?Action=GetShippingType&ShippingAreaID=" + (areaID || "0"), function (t) {
  var h = "<table border='1' cellspacing='0'><tr><th>配送方式</th><th>货到付款</th><th>费用</th></tr>", items = t ? t.split("|") : [];
  for (var i = 0; i < items.length; i++) {
    var p = items[i].split("^");
    if (p.length < 5) continue;
    h += "<tr><td><input type='checkbox' name='shippingIDs' value='" + p[0] + "'" + (p[1] == "1" ? " checked" : "") + " />" + p[2] + "</td>"
      + "<td><select name='isHdfks'><option value='0'>否</option><option value='1'>是</option></select></td><td><input type='text' name='costs' value='" + p[4] + "' /></td></tr>";
  }
  document.getElementById("shipTypes").innerHTML = h + "</table>";
});
if (areaID) plainGet("ShippingArea.aspx?Action=GetShippingAreaInfo&ShippingAreaID=" + areaID, function (t) {
  var p = t.split("^");
  document.getElementById("txtName").value = p[0] || ""; document.getElementById("txtCode").value = p[1] || ""; document.getElementById("txtDescription").value = p[2] || "";
  plainGet("ShippingArea.aspx?Action=GetAreasForUpdate", function (o) { var d = document.getElementById("ddlArea"); d.innerHTML = o; d.value = p[3] || "0"; });
});
</script>
</form>
</body>
</html>
