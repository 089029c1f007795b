<%@ Page Language="C#" AutoEventWireup="true" Inherits="MeltaRo.Manage.ShipInvoice" %>
<!DOCTYPE html PUBLIC "-//W3C//DTD XHTML 1.0 Transitional//EN" "http://www.w3.org/TR/xhtml1/DTD/xhtml1-transitional.dtd">
<html xmlns="http://www.w3.org/1999/xhtml">
<head>
<meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
<title>发货单</title>
<script type="text/javascript" src="plainlist.js"></script>
</head>
<body>
<form id="Form1" runat="server">
<h2>发货单</h2>
<p>关键字：<input type="text" id="keyword" /> <select id="searchType" onchange="load(1)"><option value="0">发货单</option><option value="1">退货单</option></select> <input type="button" value="查询" onclick="load(1)" /></p>
<div id="list"></div>
<script type="text/javascript">
function firstVal(r) { for (var k in r) return r[k]; }
function rowActions(r) { return "<a href='javascript:void(0)' onclick='del(\"ShipInvoice.aspx?type=ajax&Action=Delete&IDs=" + firstVal(r) + "\")'>删除</a>"; }
function del(u) { if (confirm("确定？")) plainGet(u, function (t) { alert(t); load(1); }); }
function load(p) {
  var k = encodeURIComponent(document.getElementById("keyword").value);
  plainList("ShipInvoice.aspx?type=ajax&Action=GetList&keyword=" + k + "&txtKeyword=" + k + "&SearchType=" + document.getElementById("searchType").value, "ShippingInvoice", "list", rowActions, p);
}
load(1);
</script>
</form>
</body>
</html>
