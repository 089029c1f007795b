<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.Coupons" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>优惠券</title>
<script type="text/javascript" src="plainlist.js"></script>
</head>
<body>
<form id="Form1" runat="server">
<h2>优惠券</h2>
<p><a href="CouponAdd.aspx">添加优惠券</a> | <a href="CouponIssue.aspx">发放优惠券</a> <input type="button" value="查询" onclick="load(1)" /></p>
<div id="list"></div>
<script type="text/javascript">
function firstVal(r) { for (var k in r) return r[k]; }
function q(names) { var s = ""; for (var i = 0; i < names.length; i++) s += "&" + names[i] + "=" + encodeURIComponent(document.getElementById("f_" + names[i]).value); return s; }
function rowActions(r) { return "<a href='CouponAdd.aspx?cid=" + firstVal(r) + "'>修改</a> <a href='javascript:void(0)' onclick='del(\"Coupons.aspx?type=ajax&Action=DeleteCoupons&CouponsIDs=" + firstVal(r) + "\")'>删除</a>"; }
function del(u) { if (confirm("确定？")) plainGet(u, function (t) { alert(t); load(1); }); }
function load(p) { plainList("Coupons.aspx?type=ajax&Action=SearchCouponsAjax" + q([]), "Coupons", "list", rowActions, p); }
load(1);
</script>
</form>
</body>
</html>
