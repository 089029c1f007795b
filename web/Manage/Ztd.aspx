<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.Ztd" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>自提点</title>
</head>
<body>
<form id="Form1" runat="server">
<h2>自提点</h2>
<p>地区：<span id="areas"><select onchange="pick(this)"><%= GetSubArea(0) %></select></span></p>
<table id="list"></table>
<table>
  <tr><td>编号：</td><td><input type="text" id="txtNo" /></td></tr>
  <tr><td>名称：</td><td><input type="text" id="txtName" /></td></tr>
  <tr><td>地址：</td><td><input type="text" id="txtAddr" /></td></tr>
  <tr><td>说明：</td><td><textarea id="ftbRemark"></textarea></td></tr>
  <tr><td></td><td><input type="button" value="添加" onclick="add()" /></td></tr>
</table>
</form>
<script type="text/javascript">
function ajax(url, body, done) {
  var x = new XMLHttpRequest();
  x.open(body == null ? "GET" : "POST", url + "&t=" + new Date().getTime(), true);
  if (body != null) x.setRequestHeader("Content-Type", "application/x-www-form-urlencoded");
  x.onload = function () { done(x.responseText); };
  x.send(body);
}
function selects() { return document.getElementById("areas").getElementsByTagName("select"); }
function areaID() { var s = selects(), id = "0"; for (var i = 0; i < s.length; i++) if (s[i].value != "0") id = s[i].value; return id; }
function parentAreaIDs() { var s = selects(), ids = []; for (var i = 0; i < s.length; i++) if (s[i].value != "0") ids.push(s[i].value); return ids.join(","); }
function pick(sel) {
  while (sel.nextSibling) sel.parentNode.removeChild(sel.nextSibling);
  var o = sel.options[sel.selectedIndex];
  if (o.getAttribute("child") == "true")
    ajax("Ztd.aspx?type=ajax&Action=GetSubArea&AreaID=" + sel.value, null, function (t) {
      var s = document.createElement("select"); s.onchange = function () { pick(s); }; s.innerHTML = t; sel.parentNode.appendChild(s); });
  load();
}
function load() {
  ajax("Ztd.aspx?type=ajax&Action=GetList&AreaID=" + areaID(), null, function (t) {
    var d = JSON.parse(t), h = "<tr><th>编号</th><th>名称</th><th>地址</th><th></th></tr>";
    for (var i = 0; i < (d.Ztd || []).length; i++) { var r = d.Ztd[i];
      h += "<tr><td>" + r.ZtdNo + "</td><td>" + r.ZtdName + "</td><td>" + r.Address + "</td><td><a href='#' onclick='del(" + r.ZtdID + ");return false;'>删除</a></td></tr>"; }
    document.getElementById("list").innerHTML = h;
  });
}
function add() {
  var f = ["txtNo", "txtName", "txtAddr", "ftbRemark"], b = [];
  for (var i = 0; i < f.length; i++) b.push(f[i] + "=" + encodeURIComponent(document.getElementById(f[i]).value));
  b.push("AreaID=" + areaID()); b.push("parentAreaIDs=" + parentAreaIDs());
  ajax("Ztd.aspx?type=ajax&Action=Add", b.join("&"), function (t) { alert(t == "1" ? "添加成功" : "添加失败：" + t); load(); });
}
function del(id) { ajax("Ztd.aspx?type=ajax&Action=Delete&ZtdID=" + id, null, load); }
load();
</script>
</body>
</html>
