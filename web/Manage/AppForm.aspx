<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.AppForm" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>退换货申请</title>
<script type="text/javascript" src="plainlist.js"></script>
</head>
<body>
<form id="form1" runat="server">
<h2>退换货申请</h2>
<p><a href="AppFormAdd.aspx">添加申请</a></p><p>关键字：<input type="text" id="keyword" /> <select id="isConfirm" onchange="load(1)"><option value="0">待审核</option><option value="1">已通过</option><option value="2">未通过</option><option value="-1">全部</option></select> <input type="button" value="查询" onclick="load(1)" /></p>
<div id="list"></div>
<script type="text/javascript">
function firstVal(r) { for (var k in r) return r[k]; }
function rowActions(r) { return "<a href='AppFormModify.aspx?from=list&ano=" + (r.Ano || r.AppNo || r.AppFormNo || "") + "&aid=" + r.AID + "&type=" + r.Type + "'>处理</a>"; }
function del(u) { if (confirm("确定？")) plainGet(u, function (t) { alert(t); load(1); }); }
function load(p) {
  var k = encodeURIComponent(document.getElementById("keyword").value);
  plainList("AppForm.aspx?type=ajax&Action=GetList&keyword=" + k + "&txtKeyword=" + k + "&isConfirm=" + document.getElementById("isConfirm").value, "AppForm", "list", rowActions, p);
}
load(1);
</script>
</form>
</body>
</html>
