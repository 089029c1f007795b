<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.ShopEval" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>店铺评价</title>
</head>
<body>
<form id="Form1" runat="server">
<h2>店铺评价</h2>
<script type="text/javascript" src="plainlist.js"></script>
<p>状态：<select id="status" onchange="load(1)"><option value="">全部</option><option value="0">未审核</option><option value="1">已审核</option></select></p>
<div id="list"></div>
<script type="text/javascript">
function rowActions(r) { return "<a href='ShopEvalDetail.aspx?seid=" + r.ShopEvalID + "'>审核</a> <a href='javascript:void(0)' onclick='del(\"ShopEval.aspx?type=ajax&Action=Delete&IDs=" + r.ShopEvalID + "\")'>删除</a>"; }
function del(u) { if (confirm("确定？")) plainGet(u, function (t) { alert(t); load(1); }); }
function load(p) { plainList("ShopEval.aspx?type=ajax&Action=GetList&Status=" + document.getElementById("status").value, "ProductReview", "list", rowActions, p); }
load(1);
</script>
</form>
</body>
</html>
