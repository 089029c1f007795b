<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.Video" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>视频</title>
</head>
<body>
<form id="Form1" runat="server">
<h2>视频</h2>
<p><a href="VideoAdd.aspx">添加视频</a> | <a href="VideoCat.aspx">视频分类</a></p>
<p><select id="CatIDs"><%= GetCategory() %></select> <input type="text" id="Keyword" /> <input type="button" value="搜索" onclick="load()" /></p>
<table id="list"></table>
<script type="text/javascript">
function load() {
  var x = new XMLHttpRequest();
  x.open("GET", "Video.aspx?type=ajax&Action=GetList&CatIDs=" + document.getElementById("CatIDs").value + "&Keyword=" + encodeURIComponent(document.getElementById("Keyword").value) + "&t=" + new Date().getTime(), true);
  x.onload = function () {
    var d = JSON.parse(x.responseText), h = "<tr><th>ID</th><th>名称</th><th>地址</th><th>状态</th><th></th></tr>";
    for (var i = 0; i < (d.Video || []).length; i++) { var r = d.Video[i];
      h += "<tr><td>" + r.VideoID + "</td><td>" + r.VideoName + "</td><td>" + (r.SrcType == "1" ? r.Url : r.FileName) + "</td><td>" + r.Status + "</td><td><a href='VideoAdd.aspx?vid=" + r.VideoID + "'>修改</a> <a href='#' onclick='del(" + r.VideoID + ");return false;'>删除</a></td></tr>"; }
    document.getElementById("list").innerHTML = h;
  };
  x.send();
}
function del(id) { var x = new XMLHttpRequest(); x.open("GET", "Video.aspx?type=ajax&Action=Delete&ids=" + id, true); x.onload = load; x.send(); }
load();
</script>
</form>
</body>
</html>
