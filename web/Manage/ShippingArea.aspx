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
<!-- btnSave_Click and UpdateShippingArea read these as parallel comma lists: the checked shipping methods, their 货到付款 flag (0/1) and fee -->
<input type="hidden" name="shippingIDs" id="shippingIDs" value="" />
<input type="hidden" name="isHdfks" id="isHdfks" value="" />
<input type="hidden" name="costs" id="costs" value="" />
<p id="updateBox" style="display:none"><input type="button" value="保存修改" onclick="updateArea()" /></p>
<div id="subList"></div>
<script type="text/javascript" src="plainlist.js"></script>
<script type="text/javascript">
var areaID = "<%= Server.HtmlEncode(Request.QueryString["ShippingAreaID"] ?? "") %>";
function subAreas(pid, depth) {
  plainGet("ShippingArea.aspx?Action=GetSubAreas&ParentID=" + pid + "&Depth=" + depth, function (t) {
    document.getElementById("subList").innerHTML = "<table border='1' cellspacing='0'><tr><th>ID</th><th>名称</th><th>代码</th><th>描述</th><th>运费</th><th>修改</th><th>删除</th></tr>"
      + t.replace(/<td class='modify'>(\d+)<\/td>/g, "<td><a href='ShippingArea.aspx?Action=Manage&amp;ShippingAreaID=$1'>修改</a></td>")
         .replace(/<td class='delete'>(\d+)<\/td>/g, "<td><a href='javascript:void(0)' onclick='delArea($1)'>删除</a></td>") + "</table>";
  });
}
function delArea(id) { if (confirm("删除此地区？")) plainGet("ShippingArea.aspx?Action=DeleteShippingArea&ShippingAreaID=" + id, function (t) { alert(t); location.reload(); }); }
// Fills the three hidden lists from the checked rows of the shipping methods table.
function collectShipps() {
  var ids = [], hdfks = [], costs = [], cbs = document.getElementsByName("shipID");
  for (var i = 0; i < cbs.length; i++) {
    if (!cbs[i].checked) continue;
    ids.push(cbs[i].value);
    hdfks.push(document.getElementById("hdfk_" + cbs[i].value).value);
    costs.push(document.getElementById("cost_" + cbs[i].value).value);
  }
  document.getElementById("shippingIDs").value = ids.join(",");
  document.getElementById("isHdfks").value = hdfks.join(",");
  document.getElementById("costs").value = costs.join(",");
}
document.getElementById("Form1").onsubmit = function () { collectShipps(); return true; };
function updateArea() {
  collectShipps();
  var q = "&ShippingAreaID=" + areaID, f = ["txtName", "txtCode", "ddlArea", "txtDescription", "shippingIDs", "isHdfks", "costs"];
  for (var i = 0; i < f.length; i++) q += "&" + f[i] + "=" + encodeURIComponent(document.getElementById(f[i]).value);
  plainGet("ShippingArea.aspx?Action=UpdateShippingArea" + q, function (t) { alert(t == "1" ? "成功保存配送地区" : t); location = "ShippingArea.aspx?Action=Manage"; });
}
plainGet("ShippingArea.aspx?Action=GetShippingType&ShippingAreaID=" + (areaID || "0"), function (t) {
  var h = "<table border='1' cellspacing='0'><tr><th>配送方式</th><th>货到付款</th><th>费用</th></tr>", items = t ? t.split("|") : [];
  for (var i = 0; i < items.length; i++) {
    var p = items[i].split("^");
    if (p.length < 5) continue;
    h += "<tr><td><input type='checkbox' name='shipID' value='" + p[0] + "'" + (p[1] == "1" ? " checked" : "") + " />" + p[2] + "</td>"
      + "<td><select id='hdfk_" + p[0] + "'><option value='0'>否</option><option value='1'" + (p[3] == "1" ? " selected" : "") + ">是</option></select></td>"
      + "<td><input type='text' id='cost_" + p[0] + "' value='" + p[4] + "' /></td></tr>";
  }
  document.getElementById("shipTypes").innerHTML = h + "</table>";
});
// Editing (修改) saves through Action=UpdateShippingArea, as the page's code answers it; the post-back save adds.
if (areaID) {
  document.getElementById("btnSave").style.display = "none";
  document.getElementById("updateBox").style.display = "";
  plainGet("ShippingArea.aspx?Action=GetShippingAreaInfo&ShippingAreaID=" + areaID, function (t) {
    var p = t.split("^");
    document.getElementById("txtName").value = p[0] || ""; document.getElementById("txtCode").value = p[1] || ""; document.getElementById("txtDescription").value = p[2] || "";
    plainGet("ShippingArea.aspx?Action=GetAreasForUpdate", function (o) { var d = document.getElementById("ddlArea"); d.innerHTML = o; d.value = p[3] || "0"; });
  });
}
</script>
</form>
</body>
</html>
