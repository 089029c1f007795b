<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.AdvNotify" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>预存款通知</title>
<script type="text/javascript" src="plainlist.js"></script>
</head>
<body>
<form id="form1" runat="server">
<h2>预存款通知</h2>
<p>关键字：<input type="text" id="f_keyword" /> <input type="button" value="查询" onclick="load(1)" /></p>
<div id="list"></div>
<script type="text/javascript">
function firstVal(r) { for (var k in r) return r[k]; }
function q(names) { var s = ""; for (var i = 0; i < names.length; i++) s += "&" + names[i] + "=" + encodeURIComponent(document.getElementById("f_" + names[i]).value); return s; }
function rowActions(r) { return "<a href='javascript:void(0)' onclick='del(\"AdvNotify.aspx?type=ajax&Action=ChangeStatus&Status=1&ID=" + firstVal(r) + "\")'>标记已处理</a> <a href='javascript:void(0)' onclick='del(\"AdvNotify.aspx?type=ajax&Action=Delete&IDs=" + firstVal(r) + "\")'>删除</a>"; }
function del(u) { if (confirm("确定？")) plainGet(u, function (t) { alert(t); load(1); }); }
function load(p) { plainList("AdvNotify.aspx?type=ajax&Action=GetList" + q(["keyword"]), "AdvNotify", "list", rowActions, p); }
load(1);
</script>
</form>
</body>
</html>
