<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.MsgList" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>站内信</title>
<script type="text/javascript" src="plainlist.js"></script>
</head>
<body>
<form id="Form1" runat="server">
<h2>站内信</h2>
<p><select id="f_SearchType"><option value="2">发件箱</option><option value="1">收件箱</option></select> 状态：<select id="f_Status"><option value="1">已读/已存</option><option value="0">未读</option><option value="3">全部(收件箱)</option></select> <input type="button" value="查询" onclick="load(1)" /></p>
<div id="list"></div>
<script type="text/javascript">
function firstVal(r) { for (var k in r) return r[k]; }
function q(names) { var s = ""; for (var i = 0; i < names.length; i++) s += "&" + names[i] + "=" + encodeURIComponent(document.getElementById("f_" + names[i]).value); return s; }
function rowActions(r) { return "<a href='MsgDetail.aspx?MID=" + firstVal(r) + "'>查看</a> <a href='javascript:void(0)' onclick='del(\"MsgList.aspx?type=ajax&Action=DeleteMessage&IDs=" + firstVal(r) + "\")'>删除</a>"; }
function del(u) { if (confirm("确定？")) plainGet(u, function (t) { alert(t); load(1); }); }
function load(p) { plainList("MsgList.aspx?type=ajax&Action=GetMsgList" + q(["SearchType","Status"]), "Message", "list", rowActions, p); }
load(1);
</script>
</form>
</body>
</html>
