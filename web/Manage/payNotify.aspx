<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.PayNotify" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>收款通知</title>
<script type="text/javascript" src="plainlist.js"></script>
</head>
<body>
<form id="form1" runat="server">
<h2>收款通知</h2>
<p>关键字：<input type="text" id="keyword" /> <select id="searchType"><option value="1">订单号</option><option value="2">会员名</option></select> <input type="button" value="查询" onclick="load(1)" /></p>
<div id="list"></div>
<script type="text/javascript">
function firstVal(r) { for (var k in r) return r[k]; }
function rowActions(r) { return "<a href='javascript:void(0)' onclick='del(\"payNotify.aspx?type=ajax&Action=ChangeStatus&Status=1&ID=" + firstVal(r) + "\")'>已处理</a> <a href='javascript:void(0)' onclick='del(\"payNotify.aspx?type=ajax&Action=Delete&IDs=" + firstVal(r) + "\")'>删除</a>"; }
function del(u) { if (confirm("确定？")) plainGet(u, function (t) { alert(t); load(1); }); }
function load(p) {
  var k = encodeURIComponent(document.getElementById("keyword").value);
  plainList("payNotify.aspx?type=ajax&Action=GetList&keyword=" + k + "&txtKeyword=" + k + "&SearchType=" + document.getElementById("searchType").value, "PayNotify", "list", rowActions, p);
}
load(1);
</script>
</form>
</body>
</html>
