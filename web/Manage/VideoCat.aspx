<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.VideoCat" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>视频分类</title>
</head>
<body>
<form id="Form1" runat="server">
<h2>视频分类</h2>
<p><a href="VideoCatAdd.aspx">添加分类</a> | <a href="Video.aspx">视频</a></p>
<table id="list"></table>
<script type="text/javascript">
function load() {
  var x = new XMLHttpRequest();
  x.open("GET", "VideoCat.aspx?type=ajax&Action=GetList&t=" + new Date().getTime(), true);
  x.onload = function () {
    var d = JSON.parse(x.responseText), h = "<tr><th>ID</th><th>名称</th><th>视频数</th><th>状态</th><th></th></tr>";
    for (var i = 0; i < (d.VideoCat || []).length; i++) { var r = d.VideoCat[i], pad = "";
      for (var j = 0; j < parseInt(r.Depth); j++) pad += "　";
      h += "<tr><td>" + r.VideoCatID + "</td><td>" + pad + r.Name + "</td><td>" + r.VideoNum + "</td><td>" + r.Status + "</td><td><a href='VideoCatAdd.aspx?CatID=" + r.VideoCatID + "'>修改</a> <a href='#' onclick='del(" + r.VideoCatID + ");return false;'>删除</a></td></tr>"; }
    document.getElementById("list").innerHTML = h;
  };
  x.send();
}
function del(id) { var x = new XMLHttpRequest(); x.open("GET", "VideoCat.aspx?type=ajax&Action=Delete&ids=" + id, true); x.onload = load; x.send(); }
load();
</script>
</form>
</body>
</html>
